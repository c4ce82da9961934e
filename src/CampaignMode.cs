/*
 * Runs the chapter-and-level campaign on top of the shared gamemode base. StartGame records the
 * active level, starts music and the LevelDirector, and caches that level's bunny count and pass
 * threshold. Catch, landing and pickup callbacks keep the HUD counters current while the level
 * plays. When the LevelDirector reports the level finished, the caught ratio picks a fail or a win
 * routine, and a win stores stars, unlocks the next level and reports achievement progress. The
 * gameEnded flag, set by either routine, makes later completion callbacks return early.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampaignMode : BaseGamemode {
	public const int maxLevelsPerChapter = 8;
	public delegate void NoAirborneBunniesHandler();
	public static event NoAirborneBunniesHandler onNoAirborneBunnies;
	
	public static CampaignMode instance;
	
	private LevelDirector levelDirector;
	private AudioSource sfxSource;
	
	public AudioClip crowdClaping;
	
	private List<string> levelSequences;
	
	private int _currentLevelIndex;
	public int currentLevelIndex {
		get {
			return _currentLevelIndex;
		}
		protected set {
			_currentLevelIndex = value;
		}
	}
	
	private int _currentChapterIndex;
	public int currentChapterIndex {
		get {
			return _currentChapterIndex;
		}
		protected set {
			_currentChapterIndex = value;
		}
	}
	
	/// <summary>
	/// Divisor for the catch ratio; starts at 1 and is replaced by the level's airborne bunny count
	/// in StartGame.
	/// </summary>
	private int numAirborneBunniesInCurrentLevel = 1;
	private float passThreshold;
	private int numBulletTimeCarrotsCollected;
	
	private bool _isNoAirborneBunnies;
	/// <summary>
	/// The setter ignores repeated values and raises onNoAirborneBunnies only on a change to true,
	/// so subscribers hear once per transition.
	/// </summary>
	public bool isNoAirborneBunnies {
		get {
			return _isNoAirborneBunnies;
		}
		protected set {
			if(value != _isNoAirborneBunnies) {
				_isNoAirborneBunnies = value;
			
				if(_isNoAirborneBunnies && onNoAirborneBunnies != null)
					onNoAirborneBunnies();
			}
		}
	}
	
	/// <summary>
	/// levelDirector is fetched in Awake, which Unity runs before OnEnable, so the subscription
	/// here has a component to attach to.
	/// </summary>
	protected override void OnEnable () {
		base.OnEnable();
		levelDirector.onLevelExecutionComplete += OnLevelExecutionComplete;
	}
	
	protected override void OnDisable () {
		base.OnDisable();
		levelDirector.onLevelExecutionComplete -= OnLevelExecutionComplete;
	}
	
	void Awake () {
		instance = this;
		
		levelDirector = gameObject.GetComponent<LevelDirector>();
		sfxSource = GameObject.Find("Audio/SFX").GetComponent<AudioSource>();
	}
	
	protected override void Start () {
		base.Start();
	}
	
	public override void DisplayHUD() {
		// Bunnies still to come is the level's spawn total minus caught and lost; e.g. 10 to
		// spawn, 3 caught and 2 lost shows 5.
		HUD.instance.UpdateLeftCounter(GetCurrentLevel().numAirborneBunniesToSpawn - (bunniesCaught + bunniesLost));
		HUD.instance.UpdateSafeCounter(bunniesCaught);
		
		HUD.instance.SetStarMarks(GetCurrentLevel().oneStarThreshold, GetCurrentLevel().twoStarThreshold, GetCurrentLevel().threeStarThreshold);
		// Bar fill is caught over the level's airborne count, the same ratio later compared with
		// passThreshold.
		HUD.instance.UpdateSuccessBar((float)bunniesCaught / numAirborneBunniesInCurrentLevel);
		
		base.DisplayHUD();
	}
	
	public void ReplayLastLevel() {
		Debug.Log("Replay level " + currentLevelIndex);
		StartGame(currentChapterIndex, currentLevelIndex);
	}
	
	public void StartGame(int chapterIndex, int levelIndex) {
		
		base.StartGame();
		
		currentChapterIndex = chapterIndex;
		currentLevelIndex = levelIndex;
		
		musicController.PlayMusic("Level 1", true);
		
		levelDirector.RunLevel(chapterIndex, levelIndex);
		
		
		// Indices are stored zero-based; analytics names and the HUD text add 1, so chapter 0,
		// level 2 appears as 1-3.
		FlurryBinding.logEvent("startedLevel-" + (chapterIndex + 1) + "-" + (levelIndex + 1), false);
		HUD.instance.ShowChapterLevelText(chapterIndex + 1, levelIndex + 1);
		
		numAirborneBunniesInCurrentLevel = levelDirector.GetNumberOfAirborneBunniesInLevel(chapterIndex, levelIndex);
		passThreshold = levelDirector.chapters[chapterIndex].levels[levelIndex].passThreshold;
		
		// Reset per attempt so the two-pickup achievement counts within a single level.
		numBulletTimeCarrotsCollected = 0;
	}
	
	public void PlayNextLevel() {
		// From a chapter's last level this moves to level 0 of the next chapter; from the last
		// level of the last chapter it starts nothing.
		if(currentLevelIndex + 1 >= levelDirector.chapters[currentChapterIndex].levels.Count) {
			if(currentChapterIndex + 1 < levelDirector.chapters.Count)
				StartGame(currentChapterIndex + 1, 0);
		} else {
			StartGame(currentChapterIndex, currentLevelIndex + 1);
		}
	}
	
	protected override void OnBunnyCaught (int bunniesCarried, bool playAudio) {
		base.OnBunnyCaught(bunniesCarried, playAudio);
		
		HUD.instance.UpdateSuccessBar((float)bunniesCaught / numAirborneBunniesInCurrentLevel);
		HUD.instance.UpdateSafeCounter(bunniesCaught);
		HUD.instance.UpdateLeftCounter(GetCurrentLevel().numAirborneBunniesToSpawn - (bunniesCaught + bunniesLost));
	}
	
	protected override void OnPlayerGotPickup(string pickupName) {
		base.OnPlayerGotPickup(pickupName);
		
		if(pickupName == "BulletTime") {
			numBulletTimeCarrotsCollected++;
			// Equality fires the achievement once, on the second BulletTime pickup of the attempt.
			if(numBulletTimeCarrotsCollected == 2)
				AchievementManager.Instance.Achievement("bt2Lvl");
		}
	}
	
	protected override void OnAirborneBodyLanded(GameObject body, bool playAudio) {
		base.OnAirborneBodyLanded(body, playAudio);
		
		if(body.tag == "AirborneBunny") {
			HUD.instance.UpdateLeftCounter(GetCurrentLevel().numAirborneBunniesToSpawn - (bunniesCaught + bunniesLost));
		}
	}
	
	private void OnLevelExecutionComplete () {
		// A routine already running, for example from EndGameIfFailed, has set gameEnded, so a
		// late completion is ignored.
		if(gameEnded)
			return;
		
		HUD.instance.Hide();
		
		playerScript.enabled = false;
		
		// e.g. 6 of 10 caught gives 0.6, which passes a 0.5 threshold but not 0.7.
		bool passed = (float)bunniesCaught / numAirborneBunniesInCurrentLevel >= passThreshold;
		
		string levelIDString = "finishedLevel-" + (currentChapterIndex + 1) + "-" + (currentLevelIndex + 1);
		
		Dictionary<string,string> levelAttempt = new Dictionary<string, string>();
		levelAttempt.Add("passed",""+passed);
		levelAttempt.Add("bunnies saved", ""+bunniesCaught);
		levelAttempt.Add("total bunnies in level",""+levelDirector.chapters[currentChapterIndex].levels[currentLevelIndex].numAirborneBunniesToSpawn);
		levelAttempt.Add("stars",""+levelDirector.chapters[currentChapterIndex].levels[currentLevelIndex].StarsForBunniesSaved(bunniesCaught));
		levelAttempt.Add("coins collected",""+coinsCollected);
		levelAttempt.Add("used fire jacket",""+usedFireJacket);
		levelAttempt.Add("used crash mats",""+usedCrashMats);
		levelAttempt.Add("used rocket fuel",""+usedRocketFuel);
		
		FlurryBinding.logEventWithParameters(levelIDString, levelAttempt, false);
		
		if(!passed) {
			StartCoroutine(LevelFailedRoutine(playerScript.transform));
			return;
		}
		
		//if this campaign is the first to be completed, unlock the arcade mode
		if(currentChapterIndex == 1 && currentLevelIndex == 7) {
			ArcadeMode.instance.UnlockArcadeMode();
		}
		
		Debug.Log("Level Complete");
		
		StartCoroutine(LevelWonRoutine(playerScript.transform));
		
		// Read before StoreLevelResults overwrites it, so the improvement check compares old and
		// new stars; a level with no prior stars never counts as improved.
		int oldStars = levelDirector.chapters[currentChapterIndex].levels[currentLevelIndex].stars;
		levelDirector.chapters[currentChapterIndex].levels[currentLevelIndex].StoreLevelResults(bunniesCaught);
		
		if(oldStars > 0 && oldStars < (levelDirector.chapters[currentChapterIndex].levels[currentLevelIndex].stars)) {
			AchievementManager.Instance.Achievement("improveLvl");
		}
		
		//unlock next level
		LevelDirector.Level nextLevel = GetNextLevel();
		if(nextLevel != null)
			nextLevel.unlocked = true;
		
		//if the chapter was just completed, record the achievement
		if(levelDirector.chapters[currentChapterIndex].passed) {
			AchievementManager.Instance.Achievement("compCh" + (currentChapterIndex + 1));
		} else {
			// Percent of levels passed in the chapter; e.g. 3 of 8 passed reports 37.5.
			float progress = (float)levelDirector.chapters[currentChapterIndex].levelsPassed / (float)levelDirector.chapters[currentChapterIndex].levels.Count * 100f;
			AchievementManager.Instance.Achievement("compCh" + (currentChapterIndex + 1), progress);
			Debug.Log(progress + "% of chapter " + (currentChapterIndex + 1) + " completed");
		}
		
		// Each level can give up to 3 stars, so 12 stars over 8 levels reports 12 / 24 = 50%.
		float starProgress = (float)levelDirector.chapters[currentChapterIndex].stars/((float)levelDirector.chapters[currentChapterIndex].levels.Count*3f)*100f;
		AchievementManager.Instance.Achievement("allStarCh" + (currentChapterIndex + 1), starProgress);
		Debug.Log(starProgress + "% of chapter " + (currentChapterIndex + 1) + " stars won");
		
		if(levelDirector.chapters[currentChapterIndex].levels[currentLevelIndex].stars == 3) {
			AchievementManager.Instance.Achievement("star3Lvl");
		}
	}
	
	protected override void GameEnded () {
		base.GameEnded();
		
		levelDirector.StopLevel();
	}
	
	IEnumerator LevelFailedRoutine(Transform focusPoint) {
		// Set before any yield so completion callbacks during the two-second pause are ignored.
		gameEnded = true;
		
		if(Random.value > 0.5f) {
			musicController.PlayMusic("Level Fail Band", false);
		} else {
			musicController.PlayMusic("Level Fail Tuba", false);
		}
		
		playerScript.GetComponent<JetBunnyAnimator>().PlayAnimation("sad");
		
		cameraController.Frame(focusPoint, 2, 1);
		
		yield return new WaitForSeconds(2);
		
		// This class's GameEnded override also stops the LevelDirector before the end-of-level
		// stats are shown.
		GameEnded();
		Menu.instance.EnterLevelEndStats(false, bunniesCaught, GetCurrentLevel().numAirborneBunniesToSpawn, levelDirector.chapters[currentChapterIndex].levels[currentLevelIndex].StarsForBunniesSaved(bunniesCaught), coinsCollected);
	}
	
	IEnumerator LevelWonRoutine(Transform focusPoint) {
		gameEnded = true;
		
		musicController.PlayMusic("FanfareWin", false);
		
		sfxSource.PlayOneShot(crowdClaping);
		
		// Polls each frame until the jetpack reports landing, so the win animation plays on the
		// ground.
		while(!jetPack.onFloor)
			yield return null;
		
		yield return new WaitForSeconds(0.25f);
		
		playerScript.StopFire();
		playerScript.GetComponent<JetBunnyAnimator>().PlayAnimation("happy_win");
		
		cameraController.Frame(focusPoint, 2, 1);
		
		yield return new WaitForSeconds(2);
		
		// The win path leaves through ExitGamePlayMode instead of GameEnded, so the StopLevel call
		// in this class's GameEnded is not made here.
		ExitGamePlayMode();
		Menu.instance.EnterLevelEndStats(true, bunniesCaught, GetCurrentLevel().numAirborneBunniesToSpawn, levelDirector.chapters[currentChapterIndex].levels[currentLevelIndex].StarsForBunniesSaved(bunniesCaught), coinsCollected);
	}
	
	public void EndGameIfFailed() {
		// Uses the catch ratio so far; when it is already below passThreshold the level is stopped
		// and the fail routine runs.
		if((float)bunniesCaught / numAirborneBunniesInCurrentLevel < passThreshold) {	//game attempt considered lost
			levelDirector.StopLevel();
			StartCoroutine(LevelFailedRoutine(playerScript.transform));
		}
	}
	
	public override void QuitMidGame() {
		base.QuitMidGame();
		
		levelDirector.StopLevel();
	}
	
	public LevelDirector.Level GetCurrentLevel() {
		return levelDirector.chapters[currentChapterIndex].levels[currentLevelIndex];
	}
	
	public LevelDirector.Level GetNextLevel() {
		// Follows the same order as PlayNextLevel but returns null after the last level of the
		// last chapter.
		if(currentLevelIndex + 1 >= levelDirector.chapters[currentChapterIndex].levels.Count) {
			if(currentChapterIndex + 1 >= levelDirector.chapters.Count)
				return null;
			return levelDirector.chapters[currentChapterIndex + 1].levels[0];
		} else {
			return levelDirector.chapters[currentChapterIndex].levels[currentLevelIndex + 1];
		}
	}
}
