/*
 * Runs the endless arcade game on top of BaseGamemode: StartGame resets the shared state, leaves
 * the menu scene and plays a music track whose callback enters gameplay and zeroes the difficulty
 * counters. From then on Update starts a new spawn sequence each time the base flag
 * canStartNewSequence is set again by a completed sequence. Each new sequence nudges the default
 * time scale up and may raise the difficulty. The event overrides turn losses, combos, landings
 * and hazards into lives, multiplier and score. Losing failsPerGame bunnies runs a slow-motion
 * game-over coroutine that ends the game and shows the stats screen.
 */
using UnityEngine;
using System.Collections;

public class ArcadeMode : BaseGamemode {
	public static ArcadeMode instance;
	public AudioClip lastBunnyKilledAudio;
	
	private bool _locked = true;
	/// <summary>
	/// Re-reads PlayerPrefs on every access and overwrites _locked, so an unlock saved anywhere is
	/// seen at once.
	/// </summary>
	public bool locked {
		get {
			_locked = !PlayerPrefs.HasKey("arcade_unlocked");
			
			return _locked;
		}
	}
	
	private int difficultyStage;
	private int a_Difficulty;
	private int b_Difficulty;
	private int sequencesRun;
	private float sequenceStart_timestamp;

	void Awake () {
		instance = this;
	}
	
	protected override void Start () {
		base.Start();
	}
	
	// Unlocking
	public void UnlockArcadeMode() {
		// Only the first unlock stores the key and shows the message; later calls find the key and
		// do nothing.
		if(locked) {
			PlayerPrefs.SetInt("arcade_unlocked", 1);
			Menu.instance.ShowMessageWindow("Congratulations! You have unlocked Arcade Mode!", false);
		}
	}

	public override void StartGame () {
		base.StartGame();
		// arcade has no level data to leave the menu's stage (the autopilot) as a level's first action does
		SceneDirector.instance.ExitMenuScene();
		
		// Enter gameplay at the end of Level 3 music
		System.Action playerAction = delegate() {
			EnterGamePlayMode();
			difficultyStage = 1;
			a_Difficulty = 1;
			b_Difficulty = 1;
			sequencesRun = 0;
            // Reset default time scale
            TimeManager.instance.defaultTimeScale = 1f;
            // Stamped on the clock that Update measures against.
            sequenceStart_timestamp = Time.timeSinceLevelLoad;
		};
		// The counters are reset inside the callback, not now. Update still starts no sequence
		// until inGamePlayMode is set, which the base routine does only after the ready-go display
		// finishes.
		musicController.PlayMusic("Level 3", true, playerAction);
	}
	
	public override void DisplayHUD() {
		// Remaining lives are failsPerGame minus losses, e.g. 5 - 2 = 3.
		HUD.instance.UpdateLivesCounter(failsPerGame - _bunniesLost);
		
		base.DisplayHUD();
	}
	
	/// <summary>
	/// Replaces the base handler rather than extending it: besides counting the loss, it drops the
	/// multiplier to 1, refreshes the lives counter and picks either the final-death clip with game
	/// over or a random loss clip.
	/// </summary>
	protected override void OnAirborneBodyLanded (GameObject body, bool playAudio) {
		if(gameEnded) return;
		if(body.tag == "AirborneBunny" && !gameEnded) {
			_bunniesLost++;
			bunniesSavedStreak = 0;
			UpdateMultiplier(1);
			HUD.instance.UpdateLivesCounter(failsPerGame - _bunniesLost);
			// The Game is Over by bunny death
			if(_bunniesLost >= failsPerGame) {
				if(playAudio) AudioRoot.instance.sfxSource.PlayOneShot(lastBunnyKilledAudio);
				StartCoroutine(GameOverRoutine(body.transform));
			}
			else {
				if(playAudio) AudioRoot.instance.sfxSource.PlayOneShot(bunnyKilledAudio[(Random.Range(0, bunnyKilledAudio.Length))]);
			}
		}
		
	}
	
	protected override void OnBunnyCaught(int bunniesCarried, bool playAudio) {
		base.OnBunnyCaught(bunniesCarried, playAudio);
		
		HUD.instance.UpdateSafeCounter(bunniesCaught);
	}
	
	protected override void OnCombo(Vector3 atPosition) {
		base.OnCombo(atPosition);
		if(inGamePlayMode) {
			UpdateMultiplier(currentMultiplier + 1);
			SpawnDirector.instance.SpawnAtWorldPosition("Multiplier", atPosition).GetComponent<Multiplier>().multiplierValue = currentMultiplier;
		}
	}
	
	protected override void OnPlayerLand(int numBunniesSaved) {
		base.OnPlayerLand (numBunniesSaved);
		if(inGamePlayMode) {
			// Points are bunnies saved times the current multiplier, e.g. 3 bunnies at x4 add 12.
			UpdateScore(score + numBunniesSaved * currentMultiplier);
		}
	}
	
	protected override void OnPlayerHitHazard() {
		base.OnPlayerHitHazard();
		if(inGamePlayMode) {
			UpdateMultiplier(1);
		}
	}
	
	protected override void GameEnded () {
		base.GameEnded();
		musicController.PlayMusic("FanfareWin", false);
		
		GameCenterBinding.reportScore(score, "arcadeChart");
        FlurryBinding.logEventWithParameters("arcadeGameOver", new System.Collections.Generic.Dictionary<string, string>() {
        { "score", "" + score },
        { "bunniesSaved", "" + bunniesCaught },
        { "coinsCollected", "" + coinsCollected}
        }, false);
	}
	
	IEnumerator GameOverRoutine(Transform focusPoint) {
		HUD.instance.Hide();
		// Set before the slow-motion wait so bunnies landing during it are ignored by the early
		// return in OnAirborneBodyLanded.
		gameEnded = true;
		musicController.StopMusic();
		TimeManager.instance.SetTimeScale(.25f);
		cameraController.Frame(focusPoint, 2, .1);
		yield return new WaitForSeconds(.5f);
		TimeManager.instance.defaultTimeScale = 1;
		GameEnded();
		Menu.instance.EnterGameOverStats(bunniesCaught, score, coinsCollected);
	}
	
	void Update() {
		if(canStartNewSequence && !gameEnded && inGamePlayMode) {
            // Update default time scale
            float delta = Time.timeSinceLevelLoad - sequenceStart_timestamp;
            // The timestamp moves on even while paused or in bullet time, so that time is dropped
            // instead of being added on the next sequence. Example: 20 s between sequences adds
            // 0.02 to the default scale.
            sequenceStart_timestamp = Time.timeSinceLevelLoad;
            if (!TimeManager.instance.isInBulletTime && !TimeManager.instance.gamePaused) {
                TimeManager.instance.defaultTimeScale += delta * .001f;
            }
            sequencesRun++;
			canStartNewSequence = false;
			// Stage n ends once more than (n+1)^2 sequences have run. With stage 1 and a = b = 1,
			// the 5th sequence makes stage 2 with a = 2, b = 1. The 10th makes stage 3 with b = 2.
			// The 17th makes stage 4 with a = 3, b = 1.
			if(sequencesRun > Mathf.Pow(difficultyStage+1, 2)) {
				difficultyStage++;
				if(b_Difficulty < a_Difficulty) {
					b_Difficulty++;
				}
				else if(b_Difficulty == a_Difficulty) {
					a_Difficulty++;
					b_Difficulty = 1;
				}
			}
			// Even-numbered sequences use the higher a level and odd ones the lower b level, so
			// the harder sequences alternate with easier ones.
			int useDifficulty = sequencesRun % 2 == 0 ? a_Difficulty : b_Difficulty;
			spawnDirector.RunRandomSequenceWithDifficulty(useDifficulty);
		}
	}
}
