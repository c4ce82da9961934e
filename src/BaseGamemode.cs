/*
 * Shared base for game modes: Start caches scene objects and disables the component. OnEnable and
 * OnDisable then subscribe and unsubscribe its handlers on the static SpawnDirector and
 * GamemodeManager events, so only an enabled mode reacts to gameplay. StartGame resets counters
 * and the scene and consumes the static equipped-item list filled by Equip. EnterGamePlayMode
 * shows the HUD, waits for the ready-go display, then enables the player and raises
 * onEnterGamePlayMode. GameEnded and QuitMidGame mark the game over, leave gameplay and stop the
 * running sequence.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BaseGamemode : MonoBehaviour {
	protected const int maxMultiplier = 99;
	
	public AudioClip[] bunnyCaughtAudio;
	public AudioClip[] bunnyKilledAudio;
	protected SpawnDirector spawnDirector;
	protected PlayerScript playerScript;
	protected JetPack jetPack;
	protected Bank bank;
	protected MusicController musicController;
	protected CameraController cameraController;
	
	// Gamemode scoring
	protected int _bunniesLost;
	public int bunniesLost {
		get {
			return _bunniesLost;
		}
		protected set {
			_bunniesLost = value;
		}
	}
	protected int _bunniesCaught;
	public int bunniesCaught {
		get {
			return _bunniesCaught;
		}
		protected set {
			_bunniesCaught = value;
		}
	}
	// Used to store equiped items during gameplay
	private static List<Bank.Item> itemsToUse;
	protected int failsPerGame = 5; // the player will lose the game with 5 fails
	protected int score;
	protected int currentMultiplier = 1;
	protected int coinsCollected;
	protected int bulletTimesCollected;
	protected int bunniesSavedStreak;
	protected bool gameEnded;
	/// <summary>
	/// Static, so it is shared by every mode. StartGame and OnSequenceComplete set it, and a
	/// subclass clears it when it launches a sequence.
	/// </summary>
	protected static bool canStartNewSequence;
	
	protected bool usedFireJacket;
	protected bool usedCrashMats;
	protected bool usedRocketFuel;
	
	protected bool inGamePlayMode;
	public bool isInGamePlayMode {
		get {
			return inGamePlayMode;
		}
	}
	
	public static event Action onEnterGamePlayMode;
	public static event Action Reset;
	
	// GAMEMODE INITIALIZAITON ROUTINES
	protected virtual void Start () {
		spawnDirector = GameObject.Find("SpawnDirector").GetComponent<SpawnDirector>();
		playerScript = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
		jetPack = playerScript.GetComponent<JetPack>();
		bank = GameObject.Find("Setup").GetComponent<Bank>();
		musicController = GameObject.Find("Audio/MusicController").GetComponent<MusicController>();
		cameraController = Camera.main.GetComponent<CameraController>();
		// Disabling fires OnDisable, which leaves the handlers unsubscribed until GamemodeManager
		// enables this mode.
		enabled = false;
		itemsToUse = new List<Bank.Item>();
	}
	
	protected virtual void OnEnable() {
		SpawnDirector.onSequenceComplete += OnSequenceComplete;
		GamemodeManager.onAirborneBodyLanded += OnAirborneBodyLanded;
		GamemodeManager.onBunnyCaught += OnBunnyCaught;
		GamemodeManager.onCombo += OnCombo;
		GamemodeManager.onPlayerLand += OnPlayerLand;
		GamemodeManager.onBunniesSaved += OnBunniesSaved;
		GamemodeManager.onPlayerHitHazard += OnPlayerHitHazard;
		GamemodeManager.onPlayerGotPickup += OnPlayerGotPickup;
	}
	
	protected virtual void OnDisable() {
		SpawnDirector.onSequenceComplete -= OnSequenceComplete;
		GamemodeManager.onAirborneBodyLanded -= OnAirborneBodyLanded;
		GamemodeManager.onBunnyCaught -= OnBunnyCaught;
		GamemodeManager.onCombo -= OnCombo;
		GamemodeManager.onPlayerLand -= OnPlayerLand;
		GamemodeManager.onBunniesSaved -= OnBunniesSaved;
		GamemodeManager.onPlayerHitHazard -= OnPlayerHitHazard;
		GamemodeManager.onPlayerGotPickup -= OnPlayerGotPickup;
	}
	
	/// <summary>
	/// Expects the list allocated in Start. Entries are not de-duplicated, so an item equipped
	/// twice is applied and charged twice.
	/// </summary>
	public static void Equip(Bank.Item item) {
		itemsToUse.Add(item);
	}
	
	public static void Unequip(Bank.Item item) {
		itemsToUse.Remove(item);
	}
	
	public static void UnequipAll() {
		itemsToUse.Clear();
	}
	
	// STANDARD GAMEPLAY ROUTINES
	public virtual void StartGame() {
		// Reset Gamemode variables
		gameEnded = false;
		// True at start so the first sequence can launch as soon as gameplay begins.
		canStartNewSequence = true;
		_bunniesLost = 0;
		_bunniesCaught = 0;
		score = 0;
		currentMultiplier = 1;
		coinsCollected = 0;
		bulletTimesCollected = 0;
		bunniesSavedStreak = 0;
		
		// Destroy/Dispose of any lingering objects
		spawnDirector.PoolAll();
		LevelDirector.instance.DestroyAllNonPersistentSubjects();
		
		// Reset Player Position
		playerScript.Reset();
		
		// Prepare characters for entrance
		LevelDirector.instance.HidePersistentCharacters();
		
		// Reset Time Manager
		TimeManager.instance.Reset();
		if(Reset != null) Reset();
		
		usedFireJacket = false;
		usedCrashMats = false;
		usedRocketFuel = false;
		// Apply equipped items
		UseEquipedItems();
		
		// Show cannons
		SceneDirector.instance.ShowCannons();
		
		// Reset Camera Position
		cameraController.SetPositionAndZoom("default", 1);
	}
	// EQUIPED ITEM LOGIC
	public virtual void UseEquipedItems() {
		// Items with no quantity left are skipped. Each other entry applies its effect once and
		// spends one unit; a doubled Rocket Fuel entry would double flySpeed twice, giving 4x.
		foreach(Bank.Item curItem in itemsToUse) {
			if(curItem.quantity <= 0) continue;
			
			switch(curItem.name) {
			case "Crash Mats":
				usedCrashMats = true;
				spawnDirector.SpawnOnSpawnLine("stageSpawn", "CrashMatSet", .5);
                FlurryBinding.logEvent("usedCrashMats", false);
                AchievementManager.Instance.Achievement("useCrashMat");
				break;
			case "Fire Jacket":
				usedFireJacket = true;
				playerScript.CreateShield();
                FlurryBinding.logEvent("usedFireJacket", false);
                AchievementManager.Instance.Achievement("useFireJacket");
				break;
			case "Rocket Fuel":
				usedRocketFuel = true;
				jetPack.flySpeed *= 2f;
				jetPack.SetFlame(1);
                FlurryBinding.logEvent("usedRocketFuel", false);
                AchievementManager.Instance.Achievement("useRockFuel");
				break;
			default:
				Debug.LogError("No case for item: " + curItem.name);
				break;
			}
			// Also runs for an unknown name, so an unmatched item still loses a unit.
			curItem.quantity--;
		}
		// Emptied so the equipment applies to this one game only and must be equipped again.
		itemsToUse.Clear();
	}
	// GENERAL GAMEPLAY ROUTINES
	public virtual void EnterGamePlayMode() {
		Debug.Log ("ENTERING GAMEPLAY MODE");
		DisplayHUD();
		MusicController.instance.standardVolume = 0.6f;
		this.DoNextFrame(delegate() {
			HUD.instance.ShowReadyGo();
			// Started by name because ExitGamePlayMode stops it with the string form of
			// StopCoroutine.
			StartCoroutine("EnterGamePlayModeRoutine");
			});
	}
	// finalize entering gameplay mode
	IEnumerator EnterGamePlayModeRoutine() {
		// The player is enabled and onEnterGamePlayMode is raised only after the ready-go display
		// ends.
		while(HUD.instance.isInReadyGoRoutine) {
			yield return null;
		}
		playerScript.enabled = inGamePlayMode = true;
		if(onEnterGamePlayMode != null) onEnterGamePlayMode();
	}
	
	public virtual void ExitGamePlayMode() {
		Debug.Log ("EXITING GAMEPLAY MODE");
		MusicController.instance.standardVolume = 1f;
		playerScript.enabled = inGamePlayMode = false;
		HUD.instance.Hide();
		// Stops a routine still waiting on ready-go, so a quit in that window cannot enable the
		// player afterwards.
		StopCoroutine("EnterGamePlayModeRoutine");
	}
	
	public virtual void DisplayHUD() {
		HUD.instance.Show();
	}
	
	protected virtual void UpdateScore(int newScore) {
		score = newScore;
		HUD.instance.UpdateScoreCounter(score);
	}
	protected virtual void UpdateMultiplier(int newMultiplier) {
		// Keeps the multiplier within 1..99, e.g. 100 becomes 99 and 0 becomes 1.
		currentMultiplier = Mathf.Clamp(newMultiplier, 1, maxMultiplier);
	}
	
	protected virtual void OnSequenceComplete () {
		canStartNewSequence = true;
	}
	
	protected virtual void OnAirborneBodyLanded(GameObject body, bool playAudio) {
		if(body.tag == "AirborneBunny" && !gameEnded) {
			_bunniesLost++;
			bunniesSavedStreak = 0;
            AchievementManager.Instance.LogEvent("kill", 1);
			if(playAudio) AudioRoot.instance.sfxSource.PlayOneShot(bunnyKilledAudio[(UnityEngine.Random.Range(0, bunnyKilledAudio.Length))]);
		}
	}
	
	protected virtual void OnBunnyCaught(int bunniesCarried, bool playAudio) {
		if(playAudio) AudioRoot.instance.sfxSource.PlayOneShot(bunnyCaughtAudio[(UnityEngine.Random.Range(0, bunnyCaughtAudio.Length))]);
		// The catch sound plays even after the game ends, but counts and the streak change only
		// while it runs.
		if(!gameEnded) {
			_bunniesCaught++;
			bunniesSavedStreak++;
            // Exact matches, so each award fires once as the streak passes 20 and 30. A loss
            // resets the streak.
            if (bunniesSavedStreak == 20) {
                AchievementManager.Instance.Achievement("save20streak");
            } else if (bunniesSavedStreak == 30) {
                AchievementManager.Instance.Achievement("save30streak");
            }

			HUD.instance.UpdateCapacityMeter(bunniesCarried);
		}
	}

	/// <summary>
	/// Places the coin one player-collider height above the combo point.
	/// </summary>
	protected virtual void OnCombo(Vector3 atPosition) {
		// Spawn COIN
		spawnDirector.SpawnAtWorldPosition("Coin", atPosition + Vector3.up * playerScript.collider.bounds.size.y);
	}

	protected virtual void OnPlayerLand(int numBunniesSaved) {
		// Update Capacity meter to 0 on Player Land
		HUD.instance.UpdateCapacityMeter(0);
	}

	protected virtual void OnBunniesSaved(int numBunniesSaved) {

	}

	protected virtual void OnPlayerHitHazard() {

	}

	protected virtual void OnPlayerGotPickup(string pickupName) {
		if(pickupName == "Coin") {
			coinsCollected += CoinPickup.coinValue;
            AchievementManager.Instance.LogEvent("coin", CoinPickup.coinValue);
		}
        if (pickupName == "BulletTime") {
            bulletTimesCollected++;
            // Fires when the count reaches exactly 2 in a game, because StartGame zeroes it.
            if (bulletTimesCollected == 2) {
                AchievementManager.Instance.Achievement("bt2Lvl");
            }
        }
	}
	
	protected virtual void GameEnded() {
		// Set first so handlers reached during shutdown see the game as over.
		gameEnded = true;
		ExitGamePlayMode();
		HUD.instance.Hide();
		spawnDirector.StopSequence();
		Debug.Log("Game Over");
		Debug.Log("New coin total: " + bank.currency.quantity);
	}
	
	/// <summary>
	/// Skips the GameEnded path, so a quit gets no end-of-game music, score report or extra HUD
	/// hiding.
	/// </summary>
	public virtual void QuitMidGame() {
		// Cleanup
		gameEnded = true;
		ExitGamePlayMode();
		spawnDirector.StopSequence();
	}
	
	public virtual int GetCoinsCollected() {
		return coinsCollected;
	}

	public int GetCurrentScore() {
		return score;
	}
}
