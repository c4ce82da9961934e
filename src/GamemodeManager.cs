/*
 * Central hub for game modes: it records the active mode as an enum and holds the two mode
 * components found on its own GameObject. It routes start, replay, stop and quit calls to
 * whichever mode is active. It also raises the static gameplay events those modes subscribe to
 * when enabled. Only one mode may run at a time; ExitGamemode disables both and returns to none so
 * another can start.
 */
using UnityEngine;

public class GamemodeManager : MonoBehaviour {
	public static GamemodeManager instance;
	
	/// <summary>
	/// Static so the static quit, stop and query methods can read it without the instance.
	/// </summary>
	private static Gamemode _currentGamemode;
	public static Gamemode currentGamemode {
		get {
			return _currentGamemode;
		}
		set {
			_currentGamemode = value;
		}
	}
	/// <summary>
	/// Filled in Start from components on this same GameObject.
	/// </summary>
	private static ArcadeMode arcadeMode;
	private static CampaignMode campaignMode;
	// the gamemode, chapter and level waiting to start (StartWithEquip's flow)
	private static Gamemode pendingGamemode;
	private static int pendingChapterIndex, pendingLevelIndex;
	
	// EVENTS
	public delegate void AirborneBodyLandedHandler(GameObject body, bool playAudio);
	public delegate void BunnyCaughtHandler(int bunniesCarried, bool playAudio);
	public delegate void ComboHandler(Vector3 atPosition);
	public delegate void PlayerFlyHandler();
	public delegate void PlayerLandHandler(int numBunniesSaved);
	public delegate void BunniesSavedHandler(int numBunniesSaved);
	public delegate void PlayerHitHazardHandler();
	public delegate void PlayerGotPickupHandler(string pickupName);
	public delegate void ActorTalkCompleteHandler(Actor actor);
	public static event AirborneBodyLandedHandler onAirborneBodyLanded;
	public static event BunnyCaughtHandler onBunnyCaught;
	public static event ComboHandler onCombo;
	public static event PlayerFlyHandler onPlayerFly;
	public static event PlayerLandHandler onPlayerLand;
	public static event BunniesSavedHandler onBunniesSaved;
	public static event PlayerHitHazardHandler onPlayerHitHazard;
	public static event PlayerGotPickupHandler onPlayerGotPickup;
	public static event ActorTalkCompleteHandler onActorTalkComplete;
	
	void Awake () {
		instance = this;
	}
	
	void Start () {
		arcadeMode = gameObject.GetComponent<ArcadeMode>();
		campaignMode = gameObject.GetComponent<CampaignMode>();
	}
	
	// Gamemode Interface
	public void InitiateGamemode(Gamemode _gamemode) {
		// Starts at chapter 0, level 0; arcade ignores the indexes.
		InitiateGamemode(_gamemode, 0, 0);
	}
	public void InitiateGamemode(Gamemode _gamemode, int chapterIndex, int levelIndex) {
		
		// A second start is refused until ExitGamemode resets the mode to none.
		if(_currentGamemode != Gamemode.none) {
			Debug.LogError("Initiating a gamemode whilst one is currently active is forbidden");
			return;
		}
		
		_currentGamemode = _gamemode;
		if(_gamemode == Gamemode.arcadeMode) {
			// Enabled before StartGame so the mode's OnEnable subscribes it to the events the game
			// will raise.
			arcadeMode.enabled = true;
			campaignMode.enabled = false;
			arcadeMode.StartGame();
		}
		else if(_gamemode == Gamemode.campaignMode) {			
			campaignMode.enabled = true;
			arcadeMode.enabled = false;
			campaignMode.StartGame(chapterIndex, levelIndex);
		}
	}
	// Replay is the same as InitiateGamemode, except it doesn't require any level or chapter indexes
	public void ReplayGamemode() {
		// Uses the remembered mode; does nothing when it is none.
		if(_currentGamemode == Gamemode.campaignMode) {
			campaignMode.ReplayLastLevel();
		}
		else if(_currentGamemode == Gamemode.arcadeMode) {
			arcadeMode.StartGame();
		}
	}
	// Exit removes the gamemode from memory
	public static void ExitGamemode() {
		// Disabling both unsubscribes their handlers, so later events reach no mode.
		arcadeMode.enabled = campaignMode.enabled = false;
		_currentGamemode = Gamemode.none;
	}
	public static bool IsInGameplayMode() {
		if(_currentGamemode == Gamemode.arcadeMode) {
			return arcadeMode.isInGamePlayMode;
		}
		// Returns false when no mode is active.
		return _currentGamemode == Gamemode.campaignMode && campaignMode.isInGamePlayMode;
	}
	public LevelDirector.Level GetPendingLevel() {
		// Only a pending campaign has a level, taken from the stored chapter and level indexes.
		if(pendingGamemode != Gamemode.campaignMode) {
			return null;
		}
		return LevelDirector.instance.chapters[pendingChapterIndex].levels[pendingLevelIndex];
	}
	public void InitiatePendingGamemode() {
		InitiateGamemode(pendingGamemode, pendingChapterIndex, pendingLevelIndex);
	}
	// Quit causes the mid game effect of a main menu transition
	public static void QuitMidGame() {
		if(_currentGamemode == Gamemode.campaignMode) {
			campaignMode.QuitMidGame();
		}
		else if(_currentGamemode == Gamemode.arcadeMode) {
			arcadeMode.QuitMidGame();
		}
		
		ExitGamemode();
	}
	/// <summary>
	/// Unlike QuitMidGame, leaves the mode set and enabled, so a later replay or restart still
	/// finds it.
	/// </summary>
	public static void StopMidGame() {
		if(_currentGamemode == Gamemode.campaignMode) {
			campaignMode.QuitMidGame();
		}
		else if(_currentGamemode == Gamemode.arcadeMode) {
			arcadeMode.QuitMidGame();
		}
	}
	public static void RestartMidGame() {
		if(_currentGamemode == Gamemode.campaignMode) {
			campaignMode.ReplayLastLevel();
		}
		else if(_currentGamemode == Gamemode.arcadeMode) {
			arcadeMode.StartGame();
		}
	}
	
	// EVENT TRIGGERS
	// Trigger Airborne Body Landed
	public void AirborneBodyLanded(GameObject body, bool playAudio) {
		// With no subscribers the event is null, so every trigger checks before invoking.
		if(onAirborneBodyLanded != null) {
			onAirborneBodyLanded(body, playAudio);
		}
	}
	public void BunnyCaught(int bunniesCarried, bool playAudio) {
		if(onBunnyCaught != null) {
			onBunnyCaught(bunniesCarried, playAudio);
		}
	}
	public void Combo(Vector3 atPosition) {
		if(onCombo != null) {
			onCombo(atPosition);
		}
	}
	public void PlayerFly() {
		if(onPlayerFly != null) {
			onPlayerFly();
		}
	}
	public void PlayerLand(int numBunniesSaved) {
		if(onPlayerLand != null) {
			onPlayerLand(numBunniesSaved);
		}
	}
	public void BunniesSaved(int numBunniesSaved) {
		if(onBunniesSaved != null) {
			onBunniesSaved(numBunniesSaved);
		}
	}
	public void PlayerHitHazard() {
		if(onPlayerHitHazard != null) {
			onPlayerHitHazard();
		}
	}
	public void PlayerGotPickup(string pickupName) {
		if(onPlayerGotPickup != null) {
			onPlayerGotPickup(pickupName);
		}
	}
	public void ActorTalkComplete(Actor actor) {
		if(onActorTalkComplete != null) {
			onActorTalkComplete(actor);
		}
	}
}
