/*
 * Runs the game's front-end menus as a single state machine. SwitchState plays the exit clip of
 * the current State and keeps its length, then activates the new State's objects and delays that
 * state's enter clip by the same length, so the outgoing and incoming panels never animate at
 * once. The UI button handlers receive string or int parameters and turn them into state changes
 * or gameplay launches. Most launches go through FadeToBlackAndBack, so the scene swap happens
 * while the screen is black. Equip-first flows park their launch in onConfirmEquip until the
 * "confirmEquip" button runs it. Message and confirmation windows share one panel and keep their
 * callbacks until Confirm or Cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks up clips by name on its own legacy Animation component (EnterMainMenu, ExitStore,
/// EnterBackdrop and so on), so every enter and exit step needs a matching clip there.
/// </summary>
public class Menu : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts can reach it from their own Start; a second Menu in the scene
	/// would replace it.
	/// </summary>
	public static Menu instance; // singleton reference
	
	/// <summary>
	/// none means no menu is shown: entering it hides the curtains and leaving it shows them. pause
	/// has no enter or exit work in SwitchState, because EnterPausedMenu and ExitPausedMenu drive
	/// the pause panel directly.
	/// </summary>
	public enum State
	{
		none,
		main,
		options,
		chapterSelect,
		levelSelect,
		store,
		equip,
		more,
		share,
		pause,
		endLevelStats
	}
	
	/// <summary>
	/// Raised by SwitchState each time the equip state is entered, after equipObject is activated
	/// and before its enter animation is scheduled, so listeners find the panel already active.
	/// </summary>
	public static event Action onEnterEquipMenu;
	
	public GameObject mainObject; // the gameobject containing all menu components relating to the main menu
	public GameObject optionsObject; // the gameobject containing all menu components relating to the options menu
	public GameObject chapterSelectObject; // the gameobject containing all menu components relating to the chapter select menu
	public GameObject levelSelectObject; // the gameobject containing all menu components relating to the level select menu
	public GameObject storeObject; // the gameobject containing all menu components relating to the store menu
	public GameObject equipObject; // the gameobject containing all menu components relating to the equip menu
	public GameObject moreObject; // the gameobject containing all menu components relating to the more menu
	public GameObject shareObject; // the gameobject containing all menu components relating to the share menu
	public GameObject pauseObject; // the gameobject containing all menu components relating to the paused game components
	public GameObject creditsObject; // the gameobject containing the credits panel
	
	public UIPanel endStatsPanel; // a reference to components relating to the level end stats
	
	/// <summary>
	/// Enabled only while the store is shown: the store enter step turns it on and the ExitStore
	/// completion callback turns it off.
	/// </summary>
	public UIPanel underlayPanel; // a reference to the panel containing sprites which are drawn behind mini menus such as the store
	/// <summary>
	/// Disabled at full black whenever a gamemode is launched from the menus, and left to
	/// EnterBackdropThenMainMenu's backdrop object to bring the menu scene back.
	/// </summary>
	public UIPanel backdropPanel; // a reference to the underlay panel components which are only drawn behind all menus and the pause menu
	
	public UIPanel chapterMenuPanel; // a reference to components relating to the chapter menu
	public UISwipePages chapterMenuSwipe; // a reference to the chapter menu components used for detecting swipes
	public UILabel[] chapterStarRatings; // References to the labels displaying total chapter star ratings
	
	public UIPanel levelMenuPanel; // a reference to thecomponents relating to the level menu
	public Transform levelGrid; // a reference to the grid containing the menu level buttons
	
	/// <summary>
	/// Zero-based: OnSelectChapter stores chapterNumber minus one, so chapter button 1 gives index
	/// 0. OnSelectLevel reads it, so a chapter must be chosen before a level.
	/// </summary>
	private int selectedChapter; // the chapter chosen in the chapter select menu, used when a level is selected
	
	public AudioSource sfxSource; // a reference to the audio source for playing overlapping sounds
	public AudioSource musicSource; // a reference to the audio source for playing one piece of music at a time
	
	/// <summary>
	/// Start seeds these from the sound and music controllers; the "sound" and "music" buttons flip
	/// them and write the new value back to the controller.
	/// </summary>
	private bool soundOff = false; // local boolean describing the state of the volume sound bar
	private bool musicOff = false; // local boolean describing the state of the volume music bar
	
	public UILabel soundStatusLabel; // label which says the current status of the sound volume bar
	public UILabel musicStatusLabel; // label which says the current status of the music volume bar
	
	/// <summary>
	/// Filled once in Start with one entry per level slot; index 0 holds the child named "Level 1".
	/// OnSelectChapter rewrites each entry's sprites and collider for the chosen chapter.
	/// </summary>
	private LevelButton[] levelButtons; // reference to the level previews for each level, used to draw stars and padlocks
	
	public GameObject storeHeaderObject; // the gameobject containing all compnents for the store header section
	public GameObject coinsDisplayObject; // the gameobject containing all compnents for the sum of coins display section
	public UILabel coinsLabel; // a reference to the label displaying the number of coins
	
	public UISprite arcadeModePadlock; // a reference to the padlock icon for arcade mode (under the buttonSprite)
	public UISpriteAnimation arcadeModeButtonAnimation; // a reference to the animation which makes the arcade mode buttonSprite appear looping
	public UISprite arcadeModeSprite; // a reference to the arcade mode button sprite
	
	/// <summary>
	/// Assigned by whichever flow switched to the equip state (arcade, level select, retry, next
	/// level, mid-game store) and run by the "confirmEquip" button. Each flow replaces the previous
	/// action rather than adding to it.
	/// </summary>
	Action onConfirmEquip; // the delegate for buttons confirming that you want to equip inventory items before proceeding somewhere
	
	public GameObject scoresButtonObject; // a reference to the gameobject containing the buttonSprite to show high scores via GameCenter
	public GameObject achievementsButtonObject; // a reference to the gameobject containing the buttonSprite to acces achievements via GameCenter
	public GameObject giftButtonObject; // a reference to the gameobject containing the buttonSprite for the future gift feature to tell other people about what you're playing
	
	public AudioClip buttonPositiveSound; // the sound played when a positive action button is released
	public AudioClip buttonNegativeSound; // the sound played when a negative action button is released
	
	/// <summary>
	/// Lets the rate-this-app check run only on the first entry into main during this Menu's
	/// lifetime, not on every return from a level.
	/// </summary>
	bool hasEnteredMenuYet = false; // used to know if the player has entered the menu screen yet
	
	/// <summary>
	/// currentState starts as none, the enum's default. previousState lets the store's back button
	/// return to whatever state opened the store; EnterStoreMidGame forces it to equip.
	/// </summary>
	State previousState, currentState; // variables to keep track of the state of our state machine
	
	/// <summary>
	/// Starts true, so the first SwitchState away from none closes the curtains. ShowCurtains and
	/// HideCurtains act only when this flag differs from their goal, so repeated calls don't
	/// restart the tweens.
	/// </summary>
	bool curtainsHidden = true; // allows us to only enter or leave one when the other is done
	public UISprite chapterHeadingSprite; // allows us to set the sprite which depicts the chapter in the level list menu
	public GameObject curtainLeft, curtainRight; // allows us to control the position of the curtains (done with code instead of the timeline as hiding them needs to be asynchronous with the title screen)
	public GameObject backDropObject; // reference so that we can enable and disable the backdrop gameobject
	public new UISpriteAnimationExtended jetBunnyFlightAnimation; // reference to the jetBunnyFlightAnimation so that it can be disabled when not required
	public UISprite jetBunnySprite; // reference to the jetBunny sprite so that it can be disabled when not required
	public UISprite wiseBunnySprite; // reference to the wiseBunny sprite so that it can be disabled when not required
	public UISprite foxSprite; // reference to the fox sprite so that it can be disabled when not required
	
	public Transform pausedMenuPanelTransform; // reference to the transform of the panel containing the pause menu so that it can slide in from the right
	public Transform exitButtonTransform; // used for animating the popping up of the exit button in the level stats
	public Transform retryButtonTransform; // used for animating the popping up of the retry button in the level stats
	public Transform shopButtonTransform; // used for animating the popping up of the shop button in the level stats
	public Transform continueButtonTransform; // used for animating the popping up of the next level button in the level stats
	public Transform levelHopButtonTransform; // used for animating the popping up of the level hop button in the level stats
	public UIPanel levelEndStatsPanel; // panel for end-level stats which can be hidden when not in use
	public UISprite levelEndBanner; // the sprite which shows complete or failed at the end of a level
	public UILabel bunniesSavedStat; // a reference to the bunnies saved stat
	public GameObject starRatingObject; // gameobject containing the star ratings panel visualizaton for completing campaign mode levels
	public UISprite[] starRatingSprites; // a reference to all of the star rating UISprites
	public UILabel coinsStat; // a reference to the coins saved stat
	public ParticleEmitter starBurstParticleEffect; // the particle effect which occurs when a star is awarded
	public AudioClip[] starAwardedSounds; // the sounds which play when one of three stars is awarded
	public GameObject scoreObject; // gameobject containing the score panel visualization for arcade mode game over panel
	public UILabel scoreStat; // a reference to the label that displays the players current score
	public Transform skipButton; // a reference to the transform of the skip button on the HUD so that it can be toggled active or inactive
	
	public UISlicedSprite blackOverlay; // a reference to the fade to black overlay, handy to have around for fade outs
	
	public UIPanel messagePanel; // a reference to the entire message panel so it can be toggled between active and inactive
	public UILabel messageLabel; // a reference to the text label on the message panel
	public UISlicedSprite messageWindowSprite; // a reference to the background graphic for the window so that we can resize it appropriately to fit the label text
	public Transform messageOkButtonTransform; // a reference to the button for ok which can slide between two locations
	public Transform messageOkButtonLocationTransform; // a reference to the position of the OK button when no cancel button exists, so it can slide back here from that set of screen locations
	bool windowPausedTheGame = false; // tracks whether or not the last window opened paused the game, so it knows if it has to unpause it when closed
	public Transform confirmButtonTransform; // a reference to the button for cancel which can slide between two locations
	public Transform cancelButtonTransform; // a reference to the button for confirm which can slide between two locations
	public UILabel confirmLabel; // a reference to the label for the confirm button, so it can be set to custom strings
	public UILabel cancelLabel; // a reference to the label for the cancel button, so it can be set to custom strings
	Action onConfirm; // the delegate for what you call when you've confirmed the message
	Action onCancel; // the delegate for what you call when you've cancelled the message
	
	public GameObject rateThisAppPopup; // the gameobject containing the rateThisApp popup with all the buttonSprites
	
	const string prefKey_neverAskToRate = "neverAskToRate"; // the key used by PlayerPrefs.GetInt

	/// <summary>
	/// Counts first main-menu entries between prompts; ShowRateThisAppPopup resets it to zero each
	/// time it shows the popup.
	/// </summary>
	const string prefKey_rateAppLaunchCounter = "rateAppLaunchCounter"; // the key used by PlayerPrefs.GetInt

	/// <summary>
	/// The mail share joins this string, shareLinkNameString and shareLinkString with spaces; the
	/// Facebook post takes the three separately, and RateNow opens shareLinkString.
	/// </summary>
	const string shareMessageString = "Hey - I'm playing Stunt Bunnies Circus on my Android."; // A string used when sharing on social networks
	const string shareLinkString = "https://play.google.com/store/apps/details?id=com.dornerex.stuntbunniescircus"; // the string URL used when sharing on social networks
	const string shareLinkNameString = "Check it out, it's great!"; // the string used when sharing on social networks
	
	/// <summary>
	/// Awake runs before any Start, so instance is in place before other objects query it.
	/// </summary>
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Expects children named "Level 1" up to "Level N" under levelGrid, each with "Button" and
		// "Stars" children. FindChild returns null for a missing name, so the grid hierarchy has
		// to match maxLevelsPerChapter or the following lookups throw.
		levelButtons = new LevelButton[CampaignMode.maxLevelsPerChapter]; // make enough previews for 8 levels per chapter
		for(int i=1; i<=CampaignMode.maxLevelsPerChapter; i++) // as generic as possible there, but could be a super long navigation sequence
		{
			Transform currentLevelPreview = levelGrid.FindChild("Level "+i); // store the reference while we mess with it
			LevelButton currentLevelButton = new LevelButton(); // create a new structure to store components for the current level
			
			Transform currentLevelPreviewButton = currentLevelPreview.FindChild("Button"); // reference the button
			currentLevelButton.buttonSprite = currentLevelPreviewButton.GetComponent<UISprite>(); // reference the button sprite (button graphic and padlock)
			currentLevelButton.buttonCollider = currentLevelPreviewButton.collider; // reference the button collider (to disable level preview buttons that are locked)
			currentLevelButton.starsSprite = currentLevelPreview.FindChild("Stars").GetComponent<UISprite>(); // draw the stars on each level preview (level complete)
			
			levelButtons[i-1] = currentLevelButton; // store the structure in the array so that we can loop through for each chapter and reset sprites and stars and locks
		}
		
		// The assignment inside the condition both seeds the local flag and picks the label text,
		// so at startup the labels show the controllers' current mute state.
		soundStatusLabel.text = (soundOff = SoundController.instance.mute) ? "Off" : "On"; // refresh local variable and UIlabel text for sound bar
		musicStatusLabel.text = (musicOff = MusicController.instance.mute) ? "Off" : "On"; // do it again for musc
		
		Destroy(scoresButtonObject); // don't get the std ios gamecenter binding, just do it manually yourself later when you need to
		Destroy(achievementsButtonObject); // don't get the std ios gamecenter binding, just do it manually yourself later when you need to
		Destroy(giftButtonObject); // there's no sharing option implemented in this version, delete the field from the panel
	}
	
	/// <summary>
	/// Runs the exit work for currentState, then the enter work for newState, and only then records
	/// both states. outAnimationDuration carries the exit clip's length into the enter step.
	/// Example: going from main to options activates optionsObject at once but blends
	/// EnterOptionsMenu only after the ExitMainMenu length. Leaving none or pause keeps the delay
	/// at 0.
	/// </summary>
	public void SwitchState(State newState) // this is how we do it, we have a basic setup for doing state machines that just works well
	{
		// Asking for the current state does nothing, so repeated SwitchState(State.none) calls
		// don't restart curtains or animations.
		if (currentState != newState) // don't do all this there if we're just reentering the same state, waits can just have SwitchState(State.none) whenever
		{
			Debug.Log("Switching menu state to "+newState.ToString());
			float outAnimationDuration = 0f; // a variable which we can allocate the correct time for disabling the current menu after executing the animation for exiting if there is one
			switch(currentState) // state ExitX()
			{
				// Leaving none means a menu is about to appear, so the curtains close in first.
				case State.none:
				{
					ShowCurtains();
					break;
				}
				case State.main:
				{
					// The object is deactivated only after the clip's length, so it stays visible
					// while it animates out.
					animation.Play("ExitMainMenu");
					outAnimationDuration = animation["ExitMainMenu"].length;
					StartCoroutine(SetActiveAfterSeconds(mainObject, false, outAnimationDuration));
					HideBackdropCharacters();
					break;
				}
				case State.options:
				{
					animation.Play("ExitOptionsMenu");
					outAnimationDuration = animation["ExitOptionsMenu"].length;
					StartCoroutine(SetActiveAfterSeconds(optionsObject, false, outAnimationDuration));
					break;
				}
				case State.chapterSelect:
				{
					animation.Play("ExitChapterMenu");
					outAnimationDuration = animation["ExitChapterMenu"].length;
					StartCoroutine(SetActiveAfterSeconds(chapterSelectObject, false, outAnimationDuration));
					break;
				}
				case State.levelSelect:
				{
					animation.Play("ExitLevelMenu");
					outAnimationDuration = animation["ExitLevelMenu"].length;
					StartCoroutine(SetActiveAfterSeconds(levelSelectObject, false, outAnimationDuration));
					break;
				}
				case State.store:
				{
					// The store deactivates its pieces from the callback passed to this Play
					// overload instead of through a timed SetActiveAfterSeconds: coins display,
					// header, store panel and underlay all switch off together.
					StartCoroutine(animation.Play("ExitStore", false, () => {
						coinsDisplayObject.SetActiveRecursively(false);
						storeHeaderObject.SetActiveRecursively(false);
						storeObject.SetActiveRecursively(false);
						underlayPanel.enabled = false;
					}));
					// The length is still read so that the entering state waits for the store to
					// finish leaving.
					outAnimationDuration = animation["ExitStore"].length;
					break;
				}
				case State.equip:
				{
					StartCoroutine(animation.Play("ExitEquipMenu", false, null));
					outAnimationDuration = animation["ExitEquipMenu"].length;
					StartCoroutine(SetActiveAfterSeconds(equipObject, false, outAnimationDuration));
					break;
				}
				case State.more:
				{
					animation.Play("ExitMoreMenu");
					outAnimationDuration = animation["ExitMoreMenu"].length;
					StartCoroutine(SetActiveAfterSeconds(moreObject, false, outAnimationDuration));
					break;
				}
				case State.share:
				{
					animation.Play("ExitShareMenu");
					outAnimationDuration = animation["ExitShareMenu"].length;
					StartCoroutine(SetActiveAfterSeconds(shareObject, false, outAnimationDuration));
					break;
				}
				// No exit work here; the pause panel is hidden by ExitPausedMenu, not by state
				// changes.
				case State.pause:
				{
					break;
				}
				case State.endLevelStats:
				{
					animation.Play("ExitLevelEndStats");
					outAnimationDuration = animation["ExitLevelEndStats"].length;
					// Only the panel component is disabled after the clip, whereas the other menus
					// deactivate whole GameObjects.
					this.DoAfterSeconds(outAnimationDuration, () => endStatsPanel.enabled = false, true);
					break;
				}
			}
			switch(newState) // state EnterX()
			{
				case State.none:
				{
					// Entering none hides the curtains so the gameplay behind them shows; the exit
					// step above has already started the old menu's exit clip.
					HideCurtains();
					break;
				}
				case State.main:
				{
					mainObject.SetActiveRecursively(true);
					// The arcade button reflects the lock on every entry into main: when locked
					// the padlock shows and the button is gray; when unlocked the looping
					// animation runs and the tint is white.
					arcadeModePadlock.enabled = ArcadeMode.instance.locked;
					arcadeModeButtonAnimation.enabled = !ArcadeMode.instance.locked;
					arcadeModeSprite.color = ArcadeMode.instance.locked ? Color.gray : Color.white;
					// The enter blend, the backdrop characters and the one-time rate prompt all
					// wait for the previous menu's exit clip to end.
					StartCoroutine(UsefulRoutines.DoAfterSeconds(outAnimationDuration, () => {
						animation.Blend("EnterMainMenu");
						ShowBackdropCharacters();
						if(!hasEnteredMenuYet)
						{
							hasEnteredMenuYet = true;
							ShowRateThisAppPopup();
						}
					}));
					break;
				}
				case State.options:
				{
					optionsObject.SetActiveRecursively(true);
					StartCoroutine(UsefulRoutines.DoAfterSeconds(outAnimationDuration, () => animation.Blend("EnterOptionsMenu")));
					break;
				}
				case State.chapterSelect:
				{
					chapterSelectObject.SetActiveRecursively(true);
					StartCoroutine(UsefulRoutines.DoAfterSeconds(outAnimationDuration, () => animation.Blend("EnterChapterMenu")));
					// Pads each chapter's star total to two digits, e.g. 7 becomes "07" and 15
					// stays "15". There must be at least as many chapters in LevelDirector as
					// there are labels.
					for(int i=0; i<chapterStarRatings.Length; i++)
					{
						int starCount = LevelDirector.instance.chapters[i].stars;
						chapterStarRatings[i].text = (starCount < 10) ? "0"+starCount : string.Empty+starCount;
					}
					break;
				}
				case State.levelSelect:
				{
					levelSelectObject.SetActiveRecursively(true);
					StartCoroutine(UsefulRoutines.DoAfterSeconds(outAnimationDuration, () => animation.Blend("EnterLevelMenu")));
					break;
				}
				case State.store:
				{
					// The store's objects are activated only after the exit delay, together with
					// the underlay. The coin label is refreshed from the bank at that moment, and
					// every entry reports the visitShop achievement.
					this.DoAfterSeconds(outAnimationDuration, () => {
						underlayPanel.enabled = true;
						StartCoroutine(animation.Play("EnterStore", false, null));
						coinsDisplayObject.SetActiveRecursively(true);
						storeHeaderObject.SetActiveRecursively(true);
						storeObject.SetActiveRecursively(true);
						coinsLabel.text = string.Empty+Bank.instance.currency.quantity;
						AchievementManager.Instance.Achievement("visitShop");
					}, true);
					break;
				}
				case State.equip:
				{
					equipObject.SetActiveRecursively(true);
					// Listeners run after equipObject is active and before the enter clip is
					// scheduled.
					if(onEnterEquipMenu != null) onEnterEquipMenu();
					this.DoAfterSeconds(outAnimationDuration, () => StartCoroutine(animation.Play("EnterEquipMenu", false, null)), true);
					break;
				}
				case State.more:
				{
					moreObject.SetActiveRecursively(true);
					StartCoroutine(UsefulRoutines.DoAfterSeconds(outAnimationDuration, () => animation.Blend("EnterMoreMenu")));
					break;
				}
				case State.share:
				{
					shareObject.SetActiveRecursively(true);
					StartCoroutine(UsefulRoutines.DoAfterSeconds(outAnimationDuration, () => animation.Blend("EnterShareMenu")));
					break;
				}
				case State.pause:
				{
					break;
				}
				case State.endLevelStats:
				{
					// Only enables the panel: EnterLevelEndStats or EnterGameOverStats has already
					// chosen which buttons and sub-panels the stats screen shows.
					endStatsPanel.enabled = true;
					StartCoroutine(UsefulRoutines.DoAfterSeconds(outAnimationDuration, () => animation.Blend("EnterLevelEndStats")));
					break;
				}
			}
			// Updated after both steps so the exit step always sees the state being left; the
			// store's back button reads previousState.
			previousState = currentState;
			currentState = newState;
		}
	}
	
	/// <summary>
	/// Switches a whole hierarchy on or off after a delay. WaitForSeconds follows Time.timeScale,
	/// so the change is held back while the time scale is zero.
	/// </summary>
	IEnumerator SetActiveAfterSeconds(GameObject _object, bool state, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		
		_object.SetActiveRecursively(state);
	}
	
	// below are the string surrogates for enum, as unity UI cannot call enum states into the delegates
	// call these on button release and it will pass the string param to the below function and trigger all that you need to as a fake polymorphism
	void OnButtonReleased(string param)
	{
		// Every forward button plays the positive sound first, even when it then only shows a
		// locked message or does nothing. A param with no matching case is ignored.
		AudioRoot.instance.sfxSource.PlayOneShot(buttonPositiveSound);
		switch(param)
		{
			case "story":
			{
				SwitchState(State.chapterSelect); // MAIN MENU > CHAPTER SELECT
				break;
			}
			case "arcade":
			{
				// A locked arcade only shows a message that doesn't pause the game; the menu state
				// stays the same.
				if(ArcadeMode.instance.locked)
				{
					ShowMessageWindow("Arcade Mode is locked. Finish Chapter 2 of Story Mode to unlock it.", false); // (arcade mode passworded remote-locked) ARCADE MODE BUTTON (LOCKED)
				}
				else
				{
					// Switches to equip first and defers the launch. On confirm, the stored action
					// returns to none and, at full black, hides the backdrop and starts arcade
					// mode.
					SwitchState(State.equip); // MAIN MENU > EQUIP MENU > ARCADE MODE
					onConfirmEquip = () => {
						SwitchState(State.none);
						StartCoroutine(FadeToBlackAndBack(()=> {
							backdropPanel.enabled = false;
							backDropObject.SetActiveRecursively(false);
							GamemodeManager.instance.InitiateGamemode(Gamemode.arcadeMode);
						}));
					};
				}
				break;
			}
			case "nextLevel":
			{
				// A null next level means there is nothing further to play, so the game exits to
				// the backdrop and main menu behind a fade.
				LevelDirector.Level nextLevel = CampaignMode.instance.GetNextLevel(); // necessary if null handling if returning a chapter and level going to be lockedW
				if(nextLevel == null)
				{
					SwitchState(State.none);
					StartCoroutine(FadeToBlackAndBack(()=> {
						GamemodeManager.ExitGamemode();
						EnterBackdropThenMainMenu();
					}));
				}
				else
				{
					if(!nextLevel.chapter.unlocked)
					{
						// A locked next chapter offers a purchase. The product id is the current
						// chapter index plus two, e.g. index 0 (shown to the player as Chapter 1)
						// requests "chapt2".
						ShowConfirmationWindow("Congratulations!\nYou have completed Chapter "+(CampaignMode.instance.currentChapterIndex+1)+". Would you like to buy the next chapter?", "NO", "YES",
						() => {
							Shop.instance.PurchaseProduct("chapt"+(CampaignMode.instance.currentChapterIndex+2));
						});
					}
					else
					{
						// Levels that allow inventory go through the equip menu with
						// BuyNextLevelEvent stored for confirm; other levels fade straight into
						// play.
						if(nextLevel.canUseInventory)
						{
							SwitchState(State.equip); // MAIN MENU > LEVEL SELECT > EQUIP MENU > LEVEL
							onConfirmEquip = BuyNextLevelEvent;
						}
						else
						{
							SwitchState(State.none);
							StartCoroutine(FadeToBlackAndBack(()=> {
								CampaignMode.instance.PlayNextLevel();
							}));
						}
					}
				}
				break;
			}
			case "levelHop":
			{
				// The price in this text is fixed; BuyLevelHopEvent charges whatever the bank's
				// "Level Hop" item costs.
				ShowConfirmationWindow("You can hop into the next level for 250 coins", "No", "Yes", BuyLevelHopEvent);
				break;
			}
			case "confirmEquip":
			{
				// Runs the launch action stored by the last flow that entered the equip state.
				onConfirmEquip();
				break;
			}
			case "retry":
			{
				// MID GAME > LEVEL RETRY (RELEASE)
				if(GamemodeManager.currentGamemode == Gamemode.campaignMode)
				{
					// In campaign mode the current level's canUseInventory decides between the
					// equip menu and a direct replay. Arcade retries always pass through equip,
					// and any other gamemode does nothing.
					if(CampaignMode.instance.GetCurrentLevel().canUseInventory)
					{
						SwitchState(State.equip); // PAUSED > EQUIP MENU > LEVEL
						onConfirmEquip = BuyRetryEvent;
					}
					else
					{
						SwitchState(State.none);
						StartCoroutine(FadeToBlackAndBack(()=> {
							CampaignMode.instance.ReplayLastLevel();
						}));
					}
				}
				else if(GamemodeManager.currentGamemode == Gamemode.arcadeMode)
				{
					SwitchState(State.equip); // PAUSED > EQUIP MENU > LEVEL
					onConfirmEquip = BuyRetryArcadeEvent;
				}
				break;
			}
			case "exit":
			{
				// MID GAME > EXIT (RELEASE)
				SwitchState(State.none);
				// ExitGamemode and EnterBackdropThenMainMenu run at full black, so tearing the
				// level down isn't visible.
				StartCoroutine(FadeToBlackAndBack(()=> {
					GamemodeManager.ExitGamemode();
					EnterBackdropThenMainMenu();
				}));
				break;
			}
			case "skip":
			{
				// MID GAME > SKIP DIALOGUE (RELEASE)
				HideSkipOption();
				// HideSkipOption animates the button away, then LevelDirector skips the cutscene.
				LevelDirector.instance.SkipCutscene();
				break;
			}
			case "options":
			{
				SwitchState(State.options); // MAIN MENU > OPTIONS
				break;
			}
			case "sound":
			{
				// The chained assignment flips the local flag and pushes it to the controller in
				// one step; the label then shows the new value, e.g. On becomes Off.
				SoundController.instance.mute = soundOff = !soundOff;
				soundStatusLabel.text = (soundOff ? "Off" : "On");
				break;
			}
			case "music":
			{
				MusicController.instance.mute = musicOff = !musicOff;
				musicStatusLabel.text = (musicOff ? "Off" : "On");
				break;
			}
			case "delete":
			{
				// Progress is deleted only if the player presses the confirm button; the cancel
				// button only closes the window.
				ShowConfirmationWindow("Are you sure you want to delete your progress in Story mode?", "Cancel", "Delete", ()=> {
					LevelDirector.instance.DeleteProgress();
				});
				break;
			}
			
			case "more":
			{
				SwitchState(State.more); // MAIN MENU > MORE MENU
				break;
			}
			case "gift":
			{
				break;
			}
			case "more_games":
			{
				Application.OpenURL("https://play.google.com/store/apps/developer?id=dornerex"); // MORE MENU > MORE GAMES
				break;
			}
			case "facebook":
			{
				Application.OpenURL("http://www.facebook.com/dornerexgames"); // MORE MENU > FACEBOOK
				break;
			}
			case "twitter":
			{
				Application.OpenURL("https://twitter.com/#!/dornerexgames"); // MORE MENU > TWITTER
				break;
			}
			case "share":
			{
				SwitchState(State.share); // MORE MENU > SHARE
				break;
			}
			case "share_mail":
			{
				// Opens the platform email composer with an empty recipient, a fixed subject, and
				// the three share strings as the body.
				EtceteraAndroid.showEmailComposer("", "Stunt Bunnies Circus", shareMessageString+" "+shareLinkNameString+" "+shareLinkString, false); // SHARE MENU > MAIL
				break;
			}
			case "share_facebook":
			{
				ShareGameOnFacebook(); // SHARE MENU > FACEBOOK
				break;
			}
			case "share_twitter":
			{
				ShareGameOnTwitter(""); // SHARE MENU > TWITTER
				break;
			}
			case "store":
			{
				// Opened from the pause or level-end screens; the store's back button returns to
				// the state that was current before.
				SwitchState(State.store); // PAUSED > SHOP
				break;
			}
			case "achievements":
			{
				// [SOCIAL NETWORK] (release)
				GameCenterBinding.showAchievements();
				break;
			}
			case "scores":
			{
				// [SOCIAL NETWORK] (release)
				GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, "arcadeChart");
				break;
			}
		}
	}
	
	/// <summary>
	/// Plays the negative sound, then moves up one level of the menu tree. For "store" it returns
	/// to previousState, which EnterStoreMidGame sets to equip so that leaving a mid-game store
	/// lands on the equip menu.
	/// </summary>
	public void OnBackButtonReleased(string param)
	{
		AudioRoot.instance.sfxSource.PlayOneShot(buttonNegativeSound);
		switch(param)
		{
			case "chapter":
			{
				SwitchState(State.main); // MAIN MENU > CHAPTER SELECT (BACK)
				break;
			}
			case "level":
			{
				SwitchState(State.chapterSelect); // MAIN MENU > LEVEL SELECT (BACK)
				break;
			}
			case "options":
			{
				SwitchState(State.main); // MAIN MENU > OPTIONS (BACK)
				break;
			}
			case "more":
			{
				SwitchState(State.main); // MAIN MENU > MORE (BACK)
				break;
			}
			case "share":
			{
				SwitchState(State.more);
				break;
			}
			case "store":
			{
				SwitchState(previousState); // CAMPAIN MODE > MENU > STORE > MENU > MIDGAME > STORE
				break;
			}
		}
	}
	
	/// <summary>
	/// chapterNumber is one-based, as sent by the chapter buttons: 2 gives sprite "chapter_02" and
	/// selectedChapter 1. The state switch comes first, so the level grid is filled while
	/// levelSelectObject is already active.
	/// </summary>
	void OnSelectChapter(int chapterNumber)
	{
		SwitchState(State.levelSelect); // MAIN MENU > CHAPTER SELECT > LEVEL SELECT (RELEASE)
		
		chapterHeadingSprite.spriteName = "chapter_0"+(chapterNumber);
		
		selectedChapter = chapterNumber-1; //store the chapter we're on so that we know what chapter to start when you select a level
		Debug.Log("selectedChapter = "+selectedChapter);
		// A slot's collider is enabled only for an unlocked level, so locked previews can't be
		// tapped. The stars sprite name takes the saved count, e.g. 3 stars gives "level_stars_3".
		// The chapter needs at least levelButtons.Length levels.
		for(int i=0; i<levelButtons.Length; i++) // here we just loop through all the levels and set locks and star types
		{
			bool previewUnlocked = LevelDirector.instance.chapters[selectedChapter].levels[i].unlocked;
			levelButtons[i].buttonCollider.enabled = previewUnlocked; // set whether or not you can click that level to load it
			levelButtons[i].buttonSprite.spriteName = previewUnlocked ? "button_level_on" : "button_level_off"; // set the buttonSprite to have a padlock or not
			int stars = LevelDirector.instance.chapters[selectedChapter].levels[i].stars; // get the level preview star count
			levelButtons[i].starsSprite.spriteName = "level_stars_"+stars; // set the star count sprite
		}
	}
	
	/// <summary>
	/// Turns the one-based button string into a zero-based index, e.g. "4" becomes 3, and pairs it
	/// with selectedChapter from OnSelectChapter. int.Parse throws on text that isn't a number.
	/// </summary>
	void OnSelectLevel(String levelNumberStr)
	{
		int levelNumber = int.Parse(levelNumberStr)-1; // parse to correct level number
		Debug.Log("levelNumber = "+levelNumber);
		// Both branches start the same campaign level behind a fade; the inventory branch only
		// puts the equip menu first by parking the launch in onConfirmEquip.
		if(LevelDirector.instance.chapters[selectedChapter].levels[levelNumber].canUseInventory)
		{
			SwitchState(State.equip); // MAIN MENU > LEVEL SELECT > EQUIP MENU > LEVEL
			onConfirmEquip = ()=>
			{
				SwitchState(State.none);
				StartCoroutine(FadeToBlackAndBack(()=> {
					backdropPanel.enabled = false;
					backDropObject.SetActiveRecursively(false);
					
					GamemodeManager.instance.InitiateGamemode(Gamemode.campaignMode, selectedChapter, levelNumber);
				}));
			};
		}
		else
		{
			SwitchState(State.none);
			StartCoroutine(FadeToBlackAndBack(()=> {
				backdropPanel.enabled = false;
				backDropObject.SetActiveRecursively(false);
				
				GamemodeManager.instance.InitiateGamemode(Gamemode.campaignMode, selectedChapter, levelNumber);
			}));
		}
	}
	
	/// <summary>
	/// Stops any running hide tween by name, then slides both curtains to their local origin over
	/// 1.5 s. ignoretimescale lets the tween run while the game is paused.
	/// </summary>
	void ShowCurtains()
	{
		if(curtainsHidden)
		{
			curtainsHidden = false; // no toggle twice
			iTween.StopByName("hideCurtains");
			iTween.MoveTo(curtainLeft, iTween.Hash("position", Vector3.zero, "time", 1.5f, "islocal", true, "ignoretimescale", true, "name", "showCurtains"));
			iTween.MoveTo(curtainRight, iTween.Hash("position", Vector3.zero, "time", 1.5f, "islocal", true, "ignoretimescale", true, "name", "showCurtains"));
		}
	}
	
	void HideCurtains()
	{
		if(!curtainsHidden)
		{
			curtainsHidden = true; // no toggle twice
			iTween.StopByName("showCurtains");
			// Each curtain moves away by its own local x scale, the left one leftwards and the
			// right one rightwards; e.g. a scale of 480 ends at x = -480 for the left curtain.
			iTween.MoveTo(curtainLeft, iTween.Hash("position", Vector3.left*curtainLeft.transform.localScale.x, "time", 1.5f, "islocal", true, "ignoretimescale", true, "name", "hideCurtains"));
			iTween.MoveTo(curtainRight, iTween.Hash("position", Vector3.right*curtainRight.transform.localScale.x, "time", 1.5f, "islocal", true, "ignoretimescale", true, "name", "hideCurtains"));
		}
	}
	
	/// <summary>
	/// Returns from gameplay to the menus: starts the menu music, pools spawned objects, fades in
	/// from black over 1 s, shows the backdrop, and switches to main once the EnterBackdrop clip
	/// has played. Callers usually run it from a FadeToBlackAndBack black callback.
	/// </summary>
	public void EnterBackdropThenMainMenu()
	{
		MusicController.instance.PlayMusic("Menu", true);
		
		// clean up from previous levels or sessions, since we're finished with them
		SpawnDirector.instance.PoolAll();
		
		StartCoroutine(FadeInRoutine(1f));
		
		backDropObject.SetActiveRecursively(true);
		animation.Play("EnterBackdrop");
		StartCoroutine(UsefulRoutines.DoAfterSeconds(animation["EnterBackdrop"].length, () => {SwitchState(State.main);}));
	}
	
	public void ShowBackdropCharacters()
	{
		// Layer -1 puts both character clips below the default layer 0 that the menu clips play
		// on.
		animation["ShowBackdropCharacters"].layer = -1;
		animation["HideBackdropCharacters"].layer = -1;
		
		jetBunnyFlightAnimation.GetComponent<ColorChanger>().color.a = 1f;
		jetBunnyFlightAnimation.playing = true;
		
		// The jet bunny sprite is re-enabled and made opaque 0.2 s after its flight animation
		// restarts, and only then does the show clip play.
		StartCoroutine(UsefulRoutines.DoAfterSeconds(0.2f, ()=> {
			jetBunnySprite.enabled = true;
			jetBunnySprite.GetComponent<ColorChanger>().color.a = 1f;
			animation.Play("ShowBackdropCharacters");
		}));
	}
	
	public void HideBackdropCharacters()
	{
		animation.Play("HideBackdropCharacters");
	}
	
	/// <summary>
	/// Pauses the game but keeps the music, opens the store, then makes equip the store's back
	/// target. The stored confirm action applies the equipped items to the running gamemode,
	/// unpauses and returns to none.
	/// </summary>
	public void EnterStoreMidGame()
	{
		TimeManager.instance.gamePausedWithMusic = true;
		SwitchState(State.store); // PAUSED > STORE
		// This must come after SwitchState, which sets previousState to the state being left.
		previousState = Menu.State.equip;
		onConfirmEquip = ()=> {
			if(GamemodeManager.currentGamemode == Gamemode.arcadeMode)
			{
				ArcadeMode.instance.UseEquipedItems();
			}
			else
			{
				CampaignMode.instance.UseEquipedItems();
			}
			TimeManager.instance.gamePausedWithMusic = false;
			SwitchState(State.none);
		};
	}
	
	void TogglePaused()
	{
		Debug.Log("Toggle Paused");
		// The assignment flips the pause flag, and its new value picks the branch: becoming paused
		// shows the panel, unpausing hides it.
		if(TimeManager.instance.gamePaused = !TimeManager.instance.gamePaused) // set paused state, start a timer incrementing every second, call with this to track play time
		{
			EnterPausedMenu();
		}
		else
		{
			ExitPausedMenu();
		}
	}
	
	public void EnterPausedMenu()
	{
		pauseObject.SetActiveRecursively(true);
		// Slides the pause panel to its local origin in 0.5 s, ignoring time scale so it moves
		// while paused.
		Hashtable args = iTween.Hash("position", Vector3.zero, "time", 0.5f, "islocal",true, "ignoretimescale",true);
		iTween.MoveTo(pausedMenuPanelTransform.gameObject, args);
	}
	
	public void ExitPausedMenu()
	{
		// Deactivates the pause objects at once and sends the panel 960 units left of its local
		// origin; EnterPausedMenu brings it back to the origin.
		pauseObject.SetActiveRecursively(false);
		Hashtable args = iTween.Hash("position", Vector3.left*960f, "time", 0.5f, "islocal",true, "ignoretimescale", true);
		iTween.MoveTo(pausedMenuPanelTransform.gameObject, args);
	}
	
	void QuitFromPaused()
	{
		// Clears the pause flag and hides the pause panel before stopping the music, quitting the
		// gamemode and returning to the backdrop; EnterBackdropThenMainMenu supplies its own
		// fade-in.
		TimeManager.instance.gamePaused = false;
		ExitPausedMenu();
		MusicController.instance.StopMusic();
		GamemodeManager.QuitMidGame();
		EnterBackdropThenMainMenu();
	}
	
	void RestartFromPaused()
	{
		// Stops the game and snaps the overlay to black. After 0.5 s it starts a 1 s fade-in and
		// restarts the level, so the restart happens behind the overlay. The analytics event is
		// logged right away.
		TimeManager.instance.gamePaused = false;
		ExitPausedMenu();
		GamemodeManager.StopMidGame();
		BlackOut();
		StartCoroutine(UsefulRoutines.DoAfterSeconds(0.5f, ()=> {
			FadeIn(1f);
			GamemodeManager.RestartMidGame();
		}));
		FlurryBinding.logEvent("restartButtonPressed", false);
	}
	
	public void EnterLevelEndStats(bool wasLevelComplete, float bunniesSaved, float totalBunnies, int starRating, float coinsCollected)
	{
		// Sets up the campaign results before switching state. All five buttons start at scale
		// zero so AnimateCampaignStats can pop them in, the banner follows the outcome, and only
		// the star panel shows. The shop button appears only if the level allows inventory, and
		// continue only on completion.
		shopButtonTransform.gameObject.SetActiveRecursively(CampaignMode.instance.GetCurrentLevel().canUseInventory);
		
		exitButtonTransform.localScale = Vector3.zero;
		retryButtonTransform.localScale = Vector3.zero;
		shopButtonTransform.localScale = Vector3.zero;
		continueButtonTransform.localScale = Vector3.zero;
		levelHopButtonTransform.localScale = Vector3.zero;
		
		levelEndBanner.spriteName = wasLevelComplete ? "level_complete" : "level_failed";
		levelEndBanner.MakePixelPerfect();
		
		starRatingObject.SetActiveRecursively(true);
		scoreObject.SetActiveRecursively(false);
		
		continueButtonTransform.gameObject.SetActiveRecursively(wasLevelComplete);
		
		// Level hop is offered only after a failure, only on a skippable level, and only when the
		// next level is the first still-locked one; e.g. failing a level whose successor is
		// already unlocked hides it.
		bool mayShowLevelHopButton = (!wasLevelComplete) && (CampaignMode.instance.GetCurrentLevel().canBeSkipped) && (CampaignMode.instance.GetNextLevel() == LevelDirector.instance.GetNextLockedLevel());
		levelHopButtonTransform.gameObject.SetActiveRecursively(mayShowLevelHopButton);
		
		SwitchState(State.endLevelStats);
		StartCoroutine(AnimateCampaignStats(bunniesSaved, totalBunnies, starRating, coinsCollected));
	}
	
	/// <summary>
	/// Resets the counters and waits out the EnterLevelEndStats clip. It then runs three one-second
	/// steps in order: bunnies saved count up, stars light one by one, coins count from the
	/// pre-level balance to the current one. The buttons scale in 0.25 s later.
	/// </summary>
	IEnumerator AnimateCampaignStats(float bunniesSaved, float totalBunnies, int starRating, float coinsCollected)
	{
		bunniesSavedStat.text = "0";
		
		for(int i=0; i<starRatingSprites.Length; i++) starRatingSprites[i].spriteName = "stat_star_off";
		
		// The bank already holds the collected coins, so subtracting them shows the balance before
		// the level; e.g. 120 banked with 20 collected starts the label at 100 and later counts up
		// to 120.
		coinsStat.text = string.Empty+(Bank.instance.currency.quantity-coinsCollected); // tally up what they had before, we add it again after we collect the coins
		
		yield return new WaitForSeconds(animation["EnterLevelEndStats"].length);
		
		float eachStatAnimDuration = 1f;
		
		// The suffix shows the total with "of" wrapped in a colour markup tag, giving text such as
		// "7 of 10".
		yield return StartCoroutine(AnimateStat(bunniesSavedStat, string.Empty, " [ca934d]of[-] "+totalBunnies, 0, bunniesSaved, eachStatAnimDuration));
		
		// Each awarded star plays its own sound, so starRating must not exceed starAwardedSounds
		// or starRatingSprites. With 3 sprites the stars are spaced 1/3 s apart.
		for(int i=0; i<starRating; i++)
		{
			AudioRoot.instance.sfxSource.PlayOneShot(starAwardedSounds[i]);
			starRatingSprites[i].spriteName = "stat_star_on";
			// Moves the burst to the star's x and y but keeps the emitter's own z depth.
			starBurstParticleEffect.transform.position = new Vector3(starRatingSprites[i].transform.position.x, starRatingSprites[i].transform.position.y, starBurstParticleEffect.transform.position.z);
			starBurstParticleEffect.Emit(25);
			
			yield return new WaitForSeconds(eachStatAnimDuration/starRatingSprites.Length);
		}
		
		yield return StartCoroutine(AnimateStat(coinsStat, string.Empty, string.Empty, (Bank.instance.currency.quantity-coinsCollected), (Bank.instance.currency.quantity), eachStatAnimDuration));
		
		yield return new WaitForSeconds(0.25f);
		
		float buttonAnimDuration = 0.5f; // pop and slide look nicer when they match amirite
		
		iTween.ScaleTo(exitButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
		iTween.ScaleTo(retryButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
		iTween.ScaleTo(shopButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
		iTween.ScaleTo(continueButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
		iTween.ScaleTo(levelHopButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
	}
	
	/// <summary>
	/// Arcade counterpart of EnterLevelEndStats: a game-over banner, the score panel instead of
	/// stars, and level hop hidden. Exit, retry, shop and continue start at scale zero, and
	/// AnimateGameOverStats scales only exit and retry back up.
	/// </summary>
	public void EnterGameOverStats(float bunniesSaved, float score, float coinsCollected)
	{
		exitButtonTransform.localScale = Vector3.zero;
		retryButtonTransform.localScale = Vector3.zero;
		shopButtonTransform.localScale = Vector3.zero;
		continueButtonTransform.localScale = Vector3.zero;
		
		levelEndBanner.spriteName = "game_over";
		levelEndBanner.MakePixelPerfect();
		
		scoreObject.SetActiveRecursively(true);
		levelHopButtonTransform.gameObject.SetActiveRecursively(false);
		starRatingObject.SetActiveRecursively(false);
		
		SwitchState(State.endLevelStats);
		StartCoroutine(AnimateGameOverStats(bunniesSaved, score, coinsCollected));
	}
	
	/// <summary>
	/// Follows the campaign order with the score in place of the stars: bunnies, then score, then
	/// coins, each counting for one second after the enter clip.
	/// </summary>
	IEnumerator AnimateGameOverStats(float bunniesSaved, float score, float coinsCollected)
	{
		bunniesSavedStat.text = "0";
		
		scoreStat.text = "0";
		
		coinsStat.text = string.Empty+(Bank.instance.currency.quantity-coinsCollected); // tally up what they had before, we add it again after we collect the coins
		
		yield return new WaitForSeconds(animation["EnterLevelEndStats"].length);
		
		float eachStatAnimDuration = 1f;
		
		yield return StartCoroutine(AnimateStat(bunniesSavedStat, string.Empty, string.Empty, 0, bunniesSaved, eachStatAnimDuration));

		yield return StartCoroutine(AnimateStat(scoreStat, string.Empty, string.Empty, 0, score, eachStatAnimDuration));
		
		yield return StartCoroutine(AnimateStat(coinsStat, string.Empty, string.Empty, (Bank.instance.currency.quantity-coinsCollected), (Bank.instance.currency.quantity), eachStatAnimDuration));

		yield return new WaitForSeconds(0.25f);

		float buttonAnimDuration = 0.5f; // pop and slide look nicer when they match amirite

		iTween.ScaleTo(exitButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
		iTween.ScaleTo(retryButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
	}
	
	/// <summary>
	/// Advances t by frame time over duration and writes the rounded lerp every frame; e.g. 0 to 10
	/// over 1 s shows whole numbers climbing. Mathf.Lerp clamps t, so the last frame shows exactly
	/// toValue even when t overshoots. It uses scaled deltaTime, so it stalls while the time scale
	/// is zero.
	/// </summary>
	IEnumerator AnimateStat(UILabel statLabel, string prefix, string sufix, float fromValue, float toValue, float duration)
	{
		float t = 0;
		float currentValue = fromValue;
		
		while(t < 1)
		{
			t += Time.deltaTime/duration;
			currentValue = Mathf.Lerp(fromValue, toValue, t);
			statLabel.text = prefix+Mathf.Round(currentValue)+sufix;
			yield return new WaitForEndOfFrame();
		}
	}
	
	public void ShowSkipOption()
	{
		// The button is activated before its show clip plays; HideSkipOption reverses this,
		// deactivating only after its clip.
		skipButton.gameObject.SetActiveRecursively(true);
		StartCoroutine(animation.Play("ShowSkipButton", false, null));
	}
	
	public void HideSkipOption()
	{
		StartCoroutine(animation.Play("HideSkipButton", false, ()=>{skipButton.gameObject.SetActiveRecursively(false);})); // when complete, hide it, otherwise we see clicks of it resetting from animation end
	}
	
	// this is a sample fade routine which makes the screen go to black and back again, taking only the delegate you want to call when it's at black to do things like exit the menus cleanly and re-enter the backdrop fluidly
	IEnumerator FadeToBlackAndBack(Action onBlack)
	{
		// Fades the overlay up over about one second of scaled time, calls onBlack once at full
		// black, then fades back down at the same rate. Alpha is set straight from t, so each half
		// lasts one second whatever the frame rate.
		blackOverlay.alpha = 0;
		blackOverlay.enabled = true;
		float t = 0;
		while(t < 1)
		{
			t += Time.deltaTime;
			blackOverlay.alpha = t;
			yield return null;
		}
		
		// Work done here, such as swapping gamemodes, can't be seen because the overlay is opaque.
		onBlack();
		
		while(t > 0)
		{
			t -= Time.deltaTime;
			blackOverlay.alpha = t;
			yield return null;
		}
		blackOverlay.enabled = false;
	}
	
	public void BlackOut()
	{
		// Snaps to black with no coroutine; pair it with FadeIn to reveal the scene again, as
		// RestartFromPaused does.
		blackOverlay.enabled = true;
		blackOverlay.alpha = 1;
	}
	
	public void FadeIn(float duration = 1f)
	{
		StartCoroutine(FadeInRoutine(duration));
	}
	
	/// <summary>
	/// Counts t down from duration, so alpha falls from 1 to 0. With duration 2 and 0.5 s frames,
	/// alpha steps 0.75, 0.5, 0.25, then the overlay is disabled.
	/// </summary>
	IEnumerator FadeInRoutine(float duration)
	{
		blackOverlay.alpha = 1;
		blackOverlay.enabled = true;
		float t = duration;
		
		while(t > 0)
		{
			t -= Time.deltaTime;
			blackOverlay.alpha = t/duration;
			yield return null;
		}
		
		blackOverlay.enabled = false;
	}
	
	public void FadeOut(float duration=1f)
	{
		StartCoroutine(FadeOutRoutine(duration));
	}
	
	/// <summary>
	/// Mirrors FadeInRoutine upwards: alpha rises to 1 over duration, and the overlay is left
	/// enabled at black.
	/// </summary>
	IEnumerator FadeOutRoutine(float duration)
	{
		blackOverlay.alpha = 0;
		blackOverlay.enabled =true;
		float t = 0;
		
		while(t < duration)
		{
			t += Time.deltaTime;
			blackOverlay.alpha = t/duration;
			yield return null;
		}
	}
	
	/// <summary>
	/// Sizes the window sprite to the label's rendered height plus 100 units and keeps its width
	/// and depth; e.g. a label 40 tall at scale 2 gives 180. Only the OK button is shown, at its
	/// single-button spot.
	/// </summary>
	public void ShowMessageWindow(string message, bool pauseGame)
	{
		messageLabel.text = message;
		messageWindowSprite.transform.localScale = new Vector3(messageWindowSprite.transform.localScale.x, (messageLabel.relativeSize.y*messageLabel.transform.localScale.y)+100, messageWindowSprite.transform.localScale.z);
		
		messageOkButtonTransform.position = messageOkButtonLocationTransform.position;
		
		messagePanel.gameObject.SetActiveRecursively(true);
		
		messageOkButtonTransform.gameObject.SetActiveRecursively(true);
		confirmButtonTransform.gameObject.SetActiveRecursively(false);
		cancelButtonTransform.gameObject.SetActiveRecursively(false);
		
		// The assignment records whether this window paused the game, so HideMessageWindow
		// unpauses only in that case.
		if(windowPausedTheGame = pauseGame)
		{
			TimeManager.instance.gamePausedWithMusic = true;
		}
		
		// The HUD pause button stays disabled while the message window is open; HideMessageWindow
		// turns it back on.
		HUD.instance.pauseEnabled = false;
	}
	
	public void HideMessageWindow()
	{
		messageLabel.text = string.Empty;
		
		messagePanel.gameObject.SetActiveRecursively(false);
		
		if(windowPausedTheGame)
		{
			TimeManager.instance.gamePausedWithMusic = false;
		}
		
		HUD.instance.pauseEnabled = true;
	}
	
	/// <summary>
	/// Overload with no cancel action; pressing cancel then only closes the window.
	/// </summary>
	public void ShowConfirmationWindow(string message, string cancelString, string confirmString, Action confirmationAction)
	{
		ShowConfirmationWindow(message, cancelString, null, confirmString, confirmationAction);
	}
	
	/// <summary>
	/// Sizes the window as ShowMessageWindow does. Both buttons take the OK button's y so they sit
	/// on one row while keeping their own x. The callbacks replace any earlier ones and run from
	/// Cancel or Confirm.
	/// </summary>
	public void ShowConfirmationWindow(string message, string cancelString, Action cancelAction, string confirmString, Action confirmationAction)
	{
		cancelLabel.text = cancelString;
		confirmLabel.text = confirmString;
		
		messageLabel.text = message;
		messageWindowSprite.transform.localScale = new Vector3(messageWindowSprite.transform.localScale.x, (messageLabel.relativeSize.y*messageLabel.transform.localScale.y)+100, messageWindowSprite.transform.localScale.z);
		
		confirmButtonTransform.position = new Vector3(confirmButtonTransform.position.x, messageOkButtonLocationTransform.position.y, confirmButtonTransform.position.z); // just have to make them have the same y pos regardless of which is active
		cancelButtonTransform.position = new Vector3(cancelButtonTransform.position.x, messageOkButtonLocationTransform.position.y, cancelButtonTransform.position.z);
		
		messagePanel.gameObject.SetActiveRecursively(true);
		
		messageOkButtonTransform.gameObject.SetActiveRecursively(false);
		confirmButtonTransform.gameObject.SetActiveRecursively(true);
		cancelButtonTransform.gameObject.SetActiveRecursively(true);
		
		onCancel = cancelAction;
		onConfirm = confirmationAction;
	}

	/// <summary>
	/// Unlike HideMessageWindow, this leaves the pause flag and the HUD pause button unchanged.
	/// </summary>
	public void HideConfirmationWindow()
	{
		messageLabel.text = string.Empty;
		
		messagePanel.gameObject.SetActiveRecursively(false);
	}
	
	public void Cancel()
	{
		// Hides before the callback, so a cancel action can open another window without it being
		// closed right away.
		HideConfirmationWindow();
		if(onCancel != null) onCancel();
	}
	
	public void Confirm()
	{
		// Same order as Cancel, which lets a confirm action such as BuyLevelHopEvent show a
		// follow-up window.
		HideConfirmationWindow();
		onConfirm();
	}
	
	/// <summary>
	/// Runs on the first main-menu entry of each Menu lifetime. The counter is read, incremented
	/// and saved; at 3 the popup shows and the counter resets, e.g. entries store 1, then 2, then
	/// show the popup and store 0. Once the opt-out flag is set nothing happens.
	/// </summary>
	public void ShowRateThisAppPopup()
	{
		// if they don't want to rate ever, stop now
		if(PlayerPrefs.GetInt(prefKey_neverAskToRate, 0) == 1) return;
		
		int currentLaunchCount = PlayerPrefs.GetInt(prefKey_rateAppLaunchCounter, 0)+1;
		
		if(currentLaunchCount >= 3) // if they have launched independly 3 times, then really ask them for real...
		{
			rateThisAppPopup.SetActiveRecursively(true);
			currentLaunchCount = 0;
		}
		
		PlayerPrefs.SetInt(prefKey_rateAppLaunchCounter, currentLaunchCount);
	}
	
	void RateNow()
	{
		// Sets the never-ask flag after opening the page, so ShowRateThisAppPopup returns early
		// from then on.
		Application.OpenURL(shareLinkString); // open the market
		
		rateThisAppPopup.SetActiveRecursively(false);
		
		PlayerPrefs.SetInt(prefKey_neverAskToRate, 1);
	}
	
	void RateLater()
	{
		// Only closes the popup; the counter was reset when it appeared, so it returns after three
		// more counted entries.
		rateThisAppPopup.SetActiveRecursively(false);
	}
	
	void RateNever()
	{
		rateThisAppPopup.SetActiveRecursively(false);
		
		PlayerPrefs.SetInt(prefKey_neverAskToRate, 1);
	}
	
	void LoginToFacebook()
	{
		FacebookAndroid.init("YOUR_FACEBOOK_APP_ID");
		FacebookAndroid.login();
	}
	
	/// <summary>
	/// With no valid session it subscribes itself to the login-success event and starts login, so
	/// it runs again once login succeeds. On the valid path it unsubscribes first, so later logins
	/// don't post again, then awards socialPost and posts the share strings with a success alert in
	/// the callback.
	/// </summary>
	void ShareGameOnFacebook()
	{
		if(!FacebookAndroid.isSessionValid()) // if they're not logged in, then log them in and then call this fn again to perform the action of sharing
		{
			FacebookManager.loginSucceededEvent += ShareGameOnFacebook;
			LoginToFacebook();
		}
		else
		{
			FacebookManager.loginSucceededEvent -= ShareGameOnFacebook;
			AchievementManager.Instance.Achievement ("socialPost");
			Action<string, object> callback = (error, obj) => {
				EtceteraAndroid.showAlert("Success", "You have shared this game via Facebook. Thank you for spreading the word! :)", "Ok");
			};
			
			Facebook.instance.postMessageWithLink(shareMessageString, shareLinkString, shareLinkNameString, callback);
		}
	}
	
	void LoginToTwitter()
	{
		TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		TwitterAndroid.showLoginDialog(); // fn which will fire textInput then launch a browser window. on return, check success by calling if(TwitterAndroid.isLoggedIn()) { do stuff; }
	}
	
	/// <summary>
	/// The string parameter lets this method subscribe to loginDidSucceedEvent and re-enter after
	/// login. The logged-in branch unsubscribes before posting, so only one post follows each
	/// login.
	/// </summary>
	void ShareGameOnTwitter(string twitterUsername)
	{
		if(!TwitterAndroid.isLoggedIn()) // if they're not logged in, then log them in and then call this fn again to perform the action of sharing
		{
			// assign the event handler
			TwitterAndroidManager.loginDidSucceedEvent += ShareGameOnTwitter;
			LoginToTwitter();
		}
		else
		{
			// if we are officially logged in, feel free to remove event handler
			TwitterAndroidManager.loginDidSucceedEvent -= ShareGameOnTwitter;
			AchievementManager.Instance.Achievement ("socialPost");
			TwitterBinding.postStatusUpdate("Hey - I'm playing Stunt Bunnies Circus on my Android. https://play.google.com/store/apps/details?id=com.dornerex.stuntbunniescircus");
			EtceteraAndroid.showAlert("Success", "You have shared this game via Twitter. Thank you for spreading the word! :)", "Ok");
		}
	}
	
	public void ShowCredits()
	{
		creditsObject.SetActiveRecursively(true);
	}
	
	public void HideCredits()
	{
		creditsObject.SetActiveRecursively(false);
	}
	
	#region private func call boxes
	void BuyNextArcadeEvent()
	{
		// Same launch as the arcade button's stored lambda: return to none, then hide the backdrop
		// and start arcade mode at full black.
		SwitchState(State.none);
		StartCoroutine(FadeToBlackAndBack(()=> {
			backdropPanel.enabled = false;
			backDropObject.SetActiveRecursively(false);
			GamemodeManager.instance.InitiateGamemode(Gamemode.arcadeMode);
		}));
	}
	
	void ExitArcadeEvent()
	{
		GamemodeManager.ExitGamemode();
		EnterBackdropThenMainMenu();
	}
	
	static void BuyUnlockChapter2Event()
	{
		// The product id is the current chapter index plus two, matching the purchase offered in
		// the "nextLevel" case.
		Shop.instance.PurchaseProduct("chapt"+(CampaignMode.instance.currentChapterIndex+2));
	}
	
	void BuyNextLevelEvent()
	{
		// Stored as onConfirmEquip by the "nextLevel" button; it leaves the menus and starts the
		// next level at full black.
		SwitchState(State.none);
		StartCoroutine(FadeToBlackAndBack(()=> {
			CampaignMode.instance.PlayNextLevel();
		}));
	}

	static void SkipToNextLevelEvent()
	{
		CampaignMode.instance.PlayNextLevel();
	}
	
	void BuyLevelHopEvent()
	{
		// Runs as the confirm action of the "levelHop" prompt. If nothing is locked it only tells
		// the player. Otherwise it buys one "Level Hop" item with currency. On success it spends
		// the item, unlocks the next locked level, fades into it, and logs analytics and an
		// achievement. On failure it offers the shop.
		LevelDirector.Level locked = LevelDirector.instance.GetNextLockedLevel();
		if(locked==null)
		{
			instance.ShowMessageWindow("You've already unlocked all the levels", false);
		}
		else
		{
			Bank.Item levelHopItem = Bank.instance.GetItem("Level Hop");
			if(Bank.instance.BuyWithCurrency(levelHopItem, 1))
			{
				levelHopItem.quantity--; // sell it as we make
				// The unlock happens before the fade starts, so the level is already unlocked when
				// PlayNextLevel runs at full black.
				locked.unlocked = true;
				
				instance.SwitchState(Menu.State.none);
				StartCoroutine(FadeToBlackAndBack(()=> {
					CampaignMode.instance.PlayNextLevel();
				}));
				
				FlurryBinding.logEventWithParameters("shopItemBought", new Dictionary<string, string>(){ {"item", levelHopItem.name} }, false);
				AchievementManager.Instance.Achievement ("useLevelHop");
			}
			else
			{
				// Accepting switches to the store; its back button then returns through
				// previousState to the state that was current here.
				instance.ShowConfirmationWindow("You don't have enough coins. Do you want to visit the shop where you can purchase coins?", "No", "Yes",
				()=>{
					instance.SwitchState(Menu.State.store);
				});
			}
		}
	}
	
	void BuyRetryEvent()
	{
		// Stored as onConfirmEquip by a campaign retry on a level that allows inventory; it
		// replays the last level at full black.
		SwitchState(State.none);
		StartCoroutine(FadeToBlackAndBack(()=> {
			CampaignMode.instance.ReplayLastLevel();
		}));
	}
	
	static void SkipToRetryEvent()
	{
		CampaignMode.instance.ReplayLastLevel();
	}
	
	void BuyRetryArcadeEvent()
	{
		// Arcade retry counterpart, stored by the "retry" button when the arcade gamemode is
		// running.
		SwitchState(State.none);
		StartCoroutine(FadeToBlackAndBack(()=> {
			GamemodeManager.instance.ReplayGamemode();
		}));
	}
	
	void ExitCampaignEvent()
	{
		GamemodeManager.ExitGamemode();
		EnterBackdropThenMainMenu();
	}
	
	static void DeleteCampaignEvent()
	{
		LevelDirector.instance.DeleteProgress();
	}
	#endregion
	
	#region vsa version
	/// <summary>
	/// These static variants call the gamemode directly, with no state change and no fade.
	/// </summary>
	static void BuyNextLevelEvent_vsa()
	{
		
		CampaignMode.instance.PlayNextLevel();
	}
	
	static void SkipToNextLevelEvent_vsa()
	{
		
		CampaignMode.instance.PlayNextLevel();
	}
	
	static void BuyUnlockChapter2Event_vsa()
	{
		instance.SwitchState(Menu.State.store);
	}
	
	static void BuyRetryEvent_vsa()
	{
		
		CampaignMode.instance.ReplayLastLevel();
	}
	
	static void BuyRetryArcadeEvent_vsa()
	{
		
		GamemodeManager.instance.ReplayGamemode();
	}
	#endregion

	#region Nested type: LevelButton

	/// <summary>
	/// Holds the three components Start finds under each "Level N" child, so OnSelectChapter can
	/// update a slot without searching the hierarchy again.
	/// </summary>
	public class LevelButton
	{
		public UISprite buttonSprite; // a reference to the button graphic which we occasionaly set to different sprites
		/// <summary>
		/// OnSelectChapter sets it to "level_stars_" followed by that level's saved star count.
		/// </summary>
		public UISprite starsSprite; // a reference to the chapter star count graphic which we set per number that we're on
		public Collider buttonCollider; // used to disable the button from being interacted with if the level is locked
	}

	#endregion
}
