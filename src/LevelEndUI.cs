/*
 * Drives the end-of-level stats screen through a static singleton reference. EnterLevelEndStats
 * handles a campaign result and EnterGameOverStats a game-over summary. Each hides the buttons by
 * zeroing their scale, sets the banner and the stat blocks that should show, and switches the
 * in-game UI state. It then starts a coroutine that counts up bunnies, then stars or score, then
 * coins, and finally scales the buttons back in. Enter and Exit play the panel animations, while
 * NextLevel, LevelHop, Retry, QuitToMenu and Store route the player onward, mostly by switching UI
 * state and fading through black.
 */
using UnityEngine;
using System.Collections;

public class LevelEndUI : MonoBehaviour {
		
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so callers never reach a destroyed screen through it
	/// after the scene unloads.
	/// </summary>
	public static LevelEndUI instance;
	
	public UIPanel endStatsPanel;
	
	public Transform exitButtonTransform;
	public Transform retryButtonTransform;
	public Transform shopButtonTransform;
	public Transform continueButtonTransform;
	public Transform levelHopButtonTransform;
	
	public UISprite levelEndBanner;
	
	public UILabel bunniesSavedStat;
	
	public GameObject starRatingObject;
	public UISprite[] starRatingSprites;
	
	public UILabel coinsStat;
	
	public ParticleEmitter starBurstParticleEffect;
	public AudioClip[] starAwardedSounds;
	
	public GameObject scoreObject;
	public UILabel scoreStat;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	void OnDestroy() {
		instance = null;
	}
	
	/// <summary>
	/// The panel and ad banner are disabled only after the exit clip's full length, so the panel
	/// stays drawn while it animates out.
	/// </summary>
	void Exit() {
		animation.Play("ExitLevelEndStats");
		this.DoAfterSeconds(animation["ExitLevelEndStats"].length,
			() => {
				endStatsPanel.enabled = false;
				AndroidAdMobBanner.instance.enabled = false;	
			}
		);
	}
	
	/// <summary>
	/// The ad banner is turned on only while the chapter at index 1 is still locked.
	/// </summary>
	void Enter() {
		endStatsPanel.enabled = true;
		
		if (!LevelDirector.instance.chapters[1].unlocked) {
			AndroidAdMobBanner.instance.enabled = true;
		}
		
		animation.Play("EnterLevelEndStats");
	}
	
	/// <summary>
	/// Buttons start at zero scale so they stay invisible until AnimateCampaignStats scales them to
	/// one. The shop button exists only on levels that allow inventory.
	/// </summary>
	public void EnterLevelEndStats(bool wasLevelComplete, int bunniesSaved, int totalBunnies, int starRating, int coinsCollected) {		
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
		
		// The hop offer appears only after a failure on a skippable level, and only when the level
		// after this one is the first still-locked level.
		bool showLevelHopButton = !wasLevelComplete
				&& CampaignMode.instance.GetCurrentLevel().canBeSkipped
				&& CampaignMode.instance.GetNextLevel() == LevelDirector.instance.GetNextLockedLevel();		
		
		levelHopButtonTransform.gameObject.SetActiveRecursively(showLevelHopButton);
				
		InGameUIManager.instance.SwitchState("Level End Stats");
		
		StartCoroutine(AnimateCampaignStats(bunniesSaved, totalBunnies, starRating, coinsCollected));
	}
	
	/// <summary>
	/// Counts are taken as floats because AnimateStat interpolates floats. The int arguments from
	/// EnterLevelEndStats convert implicitly.
	/// </summary>
	IEnumerator AnimateCampaignStats(float bunniesSaved, float totalBunnies, int starRating, float coinsCollected) {

		bunniesSavedStat.text = "0";
		
		for (int i=0; i<starRatingSprites.Length; ++i) {
			starRatingSprites[i].spriteName = "stat_star_off";
		}
		
		//queue coins	
		float startingCoins = Bank.instance.currency.quantity - coinsCollected;
		// The bank already holds the collected coins at this point, so the display starts from the
		// earlier total. For example, with a bank of 300 and 50 collected, it shows 250 and later
		// counts up to 300.
		coinsStat.text = "" + startingCoins;
		
		//animate stats: bunnies saved first, stars awarded second, coins last
		yield return new WaitForSeconds(animation["EnterLevelEndStats"].length);
		float eachStatAnimDuration = 1.0f;
		// The suffix appends a colour-tagged "of" and the total, so the label ends as, for
		// example, "7 of 10".
		yield return StartCoroutine(AnimateStat(bunniesSavedStat, "", " [ca934d]of[-] " + totalBunnies, 0, bunniesSaved, eachStatAnimDuration));
		
		// starRating must not exceed the length of starAwardedSounds or starRatingSprites, or
		// indexing fails. Each star takes the stat duration divided by the sprite count, e.g. 1s /
		// 3 sprites ≈ 0.33s per star.
		for (int i=0; i<starRating; ++i) {
			AudioRoot.instance.sfxSource.PlayOneShot(starAwardedSounds[i]);
			starRatingSprites[i].spriteName = "stat_star_on";
			// The emitter moves onto the star's x and y but keeps its own z, so the burst keeps
			// its depth.
			starBurstParticleEffect.transform.position = new Vector3(starRatingSprites[i].transform.position.x, 
				starRatingSprites[i].transform.position.y, starBurstParticleEffect.transform.position.z);
			starBurstParticleEffect.Emit(25);
			yield return new WaitForSeconds(eachStatAnimDuration/starRatingSprites.Length);
		}
		
		// The coin count runs from the pre-level total up to the current bank quantity.
		yield return StartCoroutine(AnimateStat(coinsStat, "", "", Bank.instance.currency.quantity - coinsCollected, Bank.instance.currency.quantity, eachStatAnimDuration));
		
		//slide buttons in
		yield return new WaitForSeconds(0.25f);
		
		float buttonAnimDuration = 0.5f;
		// All five buttons grow together over 0.5s. The ones deactivated earlier stay hidden.
		iTween.ScaleTo(exitButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
		iTween.ScaleTo(retryButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
		iTween.ScaleTo(shopButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
		iTween.ScaleTo(continueButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
		iTween.ScaleTo(levelHopButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
	}
	
	
	/// <summary>
	/// Shop and continue are zeroed here but never scaled back, so only exit and retry appear on
	/// this screen.
	/// </summary>
	public void EnterGameOverStats(int bunniesSaved, int score, int coinsCollected) {
			
		exitButtonTransform.localScale = Vector3.zero;
		retryButtonTransform.localScale = Vector3.zero;
		shopButtonTransform.localScale = Vector3.zero;
		continueButtonTransform.localScale = Vector3.zero;
		
		levelEndBanner.spriteName = "game_over";
		levelEndBanner.MakePixelPerfect();
		
		scoreObject.SetActiveRecursively(true);
		levelHopButtonTransform.gameObject.SetActiveRecursively(false);
		starRatingObject.SetActiveRecursively(false);
		
		InGameUIManager.instance.SwitchState("Level End Stats");
				
		StartCoroutine(AnimateGameOverStats(bunniesSaved, score, coinsCollected));
		
	}
	
	/// <summary>
	/// Follows the same sequence as the campaign coroutine, with score in place of stars and every
	/// count starting from zero except coins.
	/// </summary>
	IEnumerator AnimateGameOverStats(float bunniesSaved, float score, float coinsCollected) {
		
		bunniesSavedStat.text = "0";
		scoreStat.text = "0";
		
		//queue coins	
		float startingCoins = Bank.instance.currency.quantity - coinsCollected;
		coinsStat.text = "" + startingCoins;
		
		yield return new WaitForSeconds(animation["EnterLevelEndStats"].length);
		
		//animate stats: bunnies saved first, score second, coins last
		float eachStatAnimDuration = 1.0f;
		yield return StartCoroutine(AnimateStat(bunniesSavedStat, "", "", 0, bunniesSaved, eachStatAnimDuration));
		
		yield return StartCoroutine(AnimateStat(scoreStat, "", "", 0, score, eachStatAnimDuration));
		
		yield return StartCoroutine(AnimateStat(coinsStat, "", "", Bank.instance.currency.quantity - coinsCollected, Bank.instance.currency.quantity, eachStatAnimDuration));
		
		//slide buttons in
		yield return new WaitForSeconds(0.25f);
		
		float buttonAnimDuration = 0.5f;
		iTween.ScaleTo(exitButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
		iTween.ScaleTo(retryButtonTransform.gameObject, Vector3.one, buttonAnimDuration);
	}
	
	/// <summary>
	/// t is normalised progress that advances by frame time over duration. Lerp clamps t, so the
	/// last frame shows exactly toValue. At 60 fps a 1s count takes about 60 frames. A zero
	/// duration makes t infinite on the first frame, which jumps straight to toValue.
	/// </summary>
	IEnumerator AnimateStat(UILabel statLabel, string prefix, string sufix, float fromValue, float toValue, float duration) {
	
		float t = 0.0f;
		float currentValue = fromValue;
		
		while (t < 1.0f) {
			t += Time.deltaTime/duration;
			currentValue = Mathf.Lerp(fromValue, toValue, t);
			statLabel.text = prefix + Mathf.Round(currentValue) + sufix;
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Takes one of four branches: with no next level it returns to the menu scene, a locked
	/// chapter triggers a purchase offer, an inventory level goes through the Equip screen first,
	/// and otherwise the next level plays after a fade.
	/// </summary>
	void NextLevel() {
		
		LevelDirector.Level nextLevel = CampaignMode.instance.GetNextLevel();
		
		if (nextLevel == null) {
			InGameUIManager.instance.SwitchState("");
			BlackOverlay.instance.FadeToBlackAndBack(
				() => {
					GamemodeManager.ExitGamemode();
					Application.LoadLevel("Menu");
				}			
			);
		}	
		else if (!nextLevel.chapter.unlocked) {
			// currentChapterIndex is zero-based, so +1 names the finished chapter and +2 forms the
			// product id of the following one. For example, index 0 gives "Chapter 1" and
			// "chapt2".
			PopUpMessage.instance.ShowConfirmationWindow("Congratulations!\n" + 
					"You have completed Chapter " + (CampaignMode.instance.currentChapterIndex+1) +
					". Would you like to buy the next chapter?", "NO", "YES",
				() => {
					//go to in-app purchase
					Shop.instance.PurchaseProduct("chapt" + (CampaignMode.instance.currentChapterIndex + 2));
				}
			);
		}
		else if (nextLevel.canUseInventory) {
			InGameUIManager.instance.SwitchState("Equip");
				// Stored in a static field, this callback runs when the player confirms on the
				// Equip screen, and it replaces any earlier callback.
				EquipUI.onConfirmEquip = () => {
					InGameUIManager.instance.SwitchState("");
					BlackOverlay.instance.FadeToBlackAndBack(
						() => {
							CampaignMode.instance.PlayNextLevel();
						}			
					);
				};
		}
		else {
			InGameUIManager.instance.SwitchState("");
			BlackOverlay.instance.FadeToBlackAndBack(
				() => {
					CampaignMode.instance.PlayNextLevel();
				}			
			);
		}
	}
	
	void LevelHop() {
		// On yes, it finds the first locked level. If none exists it only shows a message;
		// otherwise it tries a coin purchase. A successful purchase consumes the item at once,
		// unlocks the level, plays it after a fade, and records an analytics event and an
		// achievement. A failed purchase offers the store instead.
		PopUpMessage.instance.ShowConfirmationWindow("You can hop into the next level for 250 coins", "No", "Yes",
			() => {

				LevelDirector.Level levelToHopTo = LevelDirector.instance.GetNextLockedLevel();

				if (levelToHopTo == null) {
					PopUpMessage.instance.ShowMessageWindow("You've already unlocked all the levels", false);
					return;
				}
				
				Bank.Item levelHopItem = Bank.instance.GetItem("Level Hop");
				
				//attempt to purchase level hop using coins
				if (Bank.instance.BuyWithCurrency(levelHopItem, 1)) {
					//consume items
					levelHopItem.quantity--;
									
					//hop into level
					levelToHopTo.unlocked = true;
					InGameUIManager.instance.SwitchState("");
					BlackOverlay.instance.FadeToBlackAndBack(
						() => {
							CampaignMode.instance.PlayNextLevel();
						}			
					);
					
					FlurryBinding.logEventWithParameters("shopItemBought", new System.Collections.Generic.Dictionary<string,string>{{"item", levelHopItem.name}}, false);
					AchievementManager.Instance.Achievement("useLevelHop");
				}
				//ask player to buy coins
				else {
					PopUpMessage.instance.ShowConfirmationWindow("You don't have enough coins. Do you want to visit the shop where you can purchase coins?", "No", "Yes",
						() => {
							InGameUIManager.instance.SwitchState("Store");	
						}
					);  
				}
			}
		);
	}
	
	void Retry() {
		// Campaign levels with inventory and every arcade retry pass through Equip first. Campaign
		// levels without inventory replay directly. Any other mode does nothing.
		if (GamemodeManager.currentGamemode == Gamemode.campaignMode) {
			if (CampaignMode.instance.GetCurrentLevel().canUseInventory) {
				InGameUIManager.instance.SwitchState("Equip");
				EquipUI.onConfirmEquip = () => {
					InGameUIManager.instance.SwitchState("");
					BlackOverlay.instance.FadeToBlackAndBack(
						() => {
							CampaignMode.instance.ReplayLastLevel();
						}			
					);
				};
			}
			else {
				InGameUIManager.instance.SwitchState("");
				BlackOverlay.instance.FadeToBlackAndBack(
					() => {
						CampaignMode.instance.ReplayLastLevel();
					}			
				);
			}
		}
		else if (GamemodeManager.currentGamemode == Gamemode.arcadeMode) {
			InGameUIManager.instance.SwitchState("Equip");
			EquipUI.onConfirmEquip = () => {
				InGameUIManager.instance.SwitchState("");
				BlackOverlay.instance.FadeToBlackAndBack(
					() => {
						GamemodeManager.instance.ReplayGamemode();
					}			
				);
			};
		}
	}
	
	void QuitToMenu() {
		InGameUIManager.instance.SwitchState("");
		// Fades out over 1s and only then leaves the gamemode and loads the Menu scene, so the
		// scene change stays hidden behind black.
		BlackOverlay.instance.FadeOut(1.0f,
			() => {
				GamemodeManager.ExitGamemode();
				Application.LoadLevel("Menu");
			}		
		);
	}
	
	void Store() {
		InGameUIManager.instance.SwitchState("Store");
	}

}
