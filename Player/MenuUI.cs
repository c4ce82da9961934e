// The host's part (not the game): the NGUI side of scene 1, built in code: the HUD (counters, success
// bar, capacity meter "Icon 1".."Icon 5", texts, tap marker, arrow, speech bubble, pause button) and
// the Menu with every panel and widget its fields name (main, options, credits, chapters with their
// ChapterPanels, the level grid "Level 1".."Level 8", store and equip rows, more, share, pause, level end
// stats, skip button, black overlay, message and confirmation window, rate popup). Each button is an
// object with a collider that sends the message its NGUI button sent (Button.cs). Panels that the Menu
// switches on with SetActiveRecursively start inactive.
using UnityEngine;

/// <summary>
/// Builds the HUD and the Menu under the given roots; returns the Menu's object.
/// </summary>
public static class MenuUI
{
	/// <summary>
	/// Build fills this with one ChapterPanel per chapter, and index i - 1 holds chapter i. It
	/// stays null until Build has run, and a second Build replaces the array with the new panels.
	/// </summary>
	public static ChapterPanel[] chapterPanels;

	/// <summary>
	/// Each panel is created, given its children, and only then switched off with
	/// SetActiveRecursively, which reaches every child made so far. A widget added to a panel after
	/// that call would not be switched off by it. Every button meant for the Menu takes menuObject
	/// as its target, so the Menu component added below receives their messages. That same object
	/// is the result.
	/// </summary>
	public static GameObject Build(GameObject hudObject, GameObject menuObject, AudioRoot audioRoot)
	{
		// The HUD is built first and given menuObject because its pause button sends TogglePaused
		// there, even though the Menu component is only added on the next line.
		BuildHUD(hudObject, menuObject);

		Menu menu = menuObject.AddComponent<Menu>();
		// All the panel transitions share the 0.5 argument; only EnterBackdrop, on the next line,
		// gets 1.
		Make.Clips(menuObject, 0.5f, "ExitMainMenu", "EnterMainMenu", "ExitOptionsMenu", "EnterOptionsMenu",
			"ExitChapterMenu", "EnterChapterMenu", "ExitLevelMenu", "EnterLevelMenu", "ExitStore", "EnterStore",
			"ExitEquipMenu", "EnterEquipMenu", "ExitMoreMenu", "EnterMoreMenu", "ExitShareMenu", "EnterShareMenu",
			"ExitLevelEndStats", "EnterLevelEndStats", "ShowBackdropCharacters", "HideBackdropCharacters",
			"ShowSkipButton", "HideSkipButton");
		Make.Clips(menuObject, 1f, "EnterBackdrop");
		// The Menu plays through the AudioRoot's existing sources instead of owning sources of its
		// own.
		menu.sfxSource = audioRoot.sfxSource;
		menu.musicSource = audioRoot.musicSource;
		menu.buttonPositiveSound = Make.Sound("Button Positive", 0.2f);
		menu.buttonNegativeSound = Make.Sound("Button Negative", 0.2f);
		// Three clips, one for each of the three star sprites made for the level end stats below.
		menu.starAwardedSounds = Make.Sounds("Star Awarded", 3);

		// backdrop, drawn behind the menus
		GameObject backdrop = Make.Obj("Backdrop", menuObject);
		menu.backDropObject = backdrop;
		menu.backdropPanel = backdrop.AddComponent<UIPanel>();
		// The flight sprite and the still JetBunny sprite both carry a ColorChanger; only the
		// flight sprite gets the extended sprite animation.
		GameObject flight = Make.Sprite("JetBunnyFlight", backdrop, "jet_bunny_flight").gameObject;
		menu.jetBunnyFlightAnimation = flight.AddComponent<UISpriteAnimationExtended>();
		flight.AddComponent<ColorChanger>();
		menu.jetBunnySprite = Make.Sprite("JetBunny", backdrop, "jet_bunny");
		menu.jetBunnySprite.gameObject.AddComponent<ColorChanger>();
		menu.wiseBunnySprite = Make.Sprite("WiseBunnySprite", backdrop, "wise_bunny");
		menu.foxSprite = Make.Sprite("FoxSprite", backdrop, "fox");
		// Deactivating the backdrop after its sprites exist switches them all off too. The
		// underlay below is hidden differently, by disabling its UIPanel while its object stays
		// active.
		backdrop.SetActiveRecursively(false);

		GameObject underlay = Make.Obj("Underlay", menuObject);
		menu.underlayPanel = underlay.AddComponent<UIPanel>();
		menu.underlayPanel.enabled = false;

		// the curtains start drawn back (Menu's curtainsHidden starts true)
		GameObject curtains = Make.Obj("Curtains", menuObject);
		menu.curtainLeft = Make.Sprite("CurtainLeft", curtains, "curtain").gameObject;
		menu.curtainLeft.transform.localScale = new Vector3(480, 640, 1);
		// CurtainRight repeats these values with the opposite sign, so a change to the size or
		// offset has to be made on both.
		menu.curtainLeft.transform.localPosition = Vector3.left * 480;
		menu.curtainRight = Make.Sprite("CurtainRight", curtains, "curtain").gameObject;
		menu.curtainRight.transform.localScale = new Vector3(480, 640, 1);
		menu.curtainRight.transform.localPosition = Vector3.right * 480;

		// main menu
		GameObject main = Make.Obj("Main", menuObject);
		menu.mainObject = main;
		// The main menu buttons all send OnButtonReleased with a string naming the action, so the
		// Menu gets that string rather than the button's name. The same strings, such as "store"
		// and "options", recur on other screens.
		Make.Button("Story", main, menuObject, "OnButtonReleased", "story");
		GameObject arcade = Make.Button("Arcade", main, menuObject, "OnButtonReleased", "arcade");
		// The sprite and the sprite animation go on the Arcade button's own object, and its
		// padlock is a child, so hiding the button object hides the padlock with it.
		menu.arcadeModeSprite = arcade.AddComponent<UISprite>();
		menu.arcadeModeSprite.spriteName = "button_arcade";
		menu.arcadeModeButtonAnimation = arcade.AddComponent<UISpriteAnimation>();
		menu.arcadeModePadlock = Make.Sprite("Padlock", arcade, "padlock");
		Make.Button("Options", main, menuObject, "OnButtonReleased", "options");
		Make.Button("More", main, menuObject, "OnButtonReleased", "more");
		Make.Button("Store", main, menuObject, "OnButtonReleased", "store");
		// Only these three main buttons are kept in fields; the others are reached only through
		// the messages they send.
		menu.scoresButtonObject = Make.Button("Scores", main, menuObject, "OnButtonReleased", "scores");
		menu.achievementsButtonObject = Make.Button("Achievements", main, menuObject, "OnButtonReleased", "achievements");
		menu.giftButtonObject = Make.Button("Gift", main, menuObject, "OnButtonReleased", "gift");
		main.SetActiveRecursively(false);

		// options and credits
		GameObject options = Make.Obj("Options", menuObject);
		menu.optionsObject = options;
		// The status label becomes a child of the Sound button that Make.Button returns and starts
		// as "On". The Music row repeats the pattern.
		menu.soundStatusLabel = Make.Label("Status", Make.Button("Sound", options, menuObject, "OnButtonReleased", "sound"), "On");
		menu.musicStatusLabel = Make.Label("Status", Make.Button("Music", options, menuObject, "OnButtonReleased", "music"), "On");
		Make.Button("Delete", options, menuObject, "OnButtonReleased", "delete");
		Make.Button("Credits", options, menuObject, "ShowCredits");
		// Back buttons send OnBackButtonReleased with the name of the screen being left: "options"
		// here, then "chapter", "level", "store", "more" and "share".
		Make.Button("Back", options, menuObject, "OnBackButtonReleased", "options");
		options.SetActiveRecursively(false);

		GameObject credits = Make.Obj("Credits", menuObject);
		menu.creditsObject = credits;
		Make.Label("Text", credits, "Credits");
		Make.Button("Close", credits, menuObject, "HideCredits");
		credits.SetActiveRecursively(false);

		// chapter select: five chapter panels that answer their own clicks
		GameObject chapters = Make.Obj("Chapters", menuObject);
		menu.chapterSelectObject = chapters;
		menu.chapterMenuPanel = chapters.AddComponent<UIPanel>();
		menu.chapterMenuSwipe = chapters.AddComponent<UISwipePages>();
		// Both arrays have five slots to match the loop from 1 to 5, so chapter i lands at index i
		// - 1. Adding a chapter means changing the sizes and the loop bound together.
		chapterPanels = new ChapterPanel[5];
		menu.chapterStarRatings = new UILabel[5];
		for(int i = 1; i <= 5; i++)
		{
			GameObject chapter = Make.Obj("Chapter " + i, chapters);
			// The collider makes the object clickable. The Button on it targets the chapter itself
			// with OnClick, so the ChapterPanel there handles the click, not the Menu.
			chapter.AddComponent<BoxCollider>();
			Button button = chapter.AddComponent<Button>();
			button.target = chapter;
			button.message = "OnClick";
			chapterPanels[i - 1] = chapter.AddComponent<ChapterPanel>();
			chapterPanels[i - 1].chapterNumber = i;
			chapterPanels[i - 1].padlock = Make.Sprite("Padlock", chapter, "padlock");
			// Each chapter's star count starts as the placeholder "00".
			menu.chapterStarRatings[i - 1] = Make.Label("Stars", chapter, "00");
		}
		Make.Button("Back", chapters, menuObject, "OnBackButtonReleased", "chapter");
		chapters.SetActiveRecursively(false);

		// level select: the grid of "Level 1".."Level 8", each with its "Button" and "Stars"
		GameObject levels = Make.Obj("Levels", menuObject);
		menu.levelSelectObject = levels;
		menu.levelMenuPanel = levels.AddComponent<UIPanel>();
		menu.chapterHeadingSprite = Make.Sprite("Heading", levels, "chapter_01");
		GameObject grid = Make.Obj("Grid", levels);
		// No field holds the eight level rows; only the grid's transform is kept, so the object
		// names made in the loop below are the only link to them.
		menu.levelGrid = grid.transform;
		for(int i = 1; i <= 8; i++)
		{
			GameObject level = Make.Obj("Level " + i, grid);
			// The argument is the level number as a string, for example "3" for the third row. The
			// button's sprite starts as "button_level_off".
			Make.Button("Button", level, menuObject, "OnSelectLevel", "" + i).AddComponent<UISprite>().spriteName = "button_level_off";
			Make.Sprite("Stars", level, "level_stars_0");
		}
		Make.Button("Back", levels, menuObject, "OnBackButtonReleased", "level");
		levels.SetActiveRecursively(false);

		// store: a row for each item the equip menu offers, with its header and the coins display
		GameObject store = Make.Obj("Store", menuObject);
		menu.storeObject = store;
		// The store rows use the same item names as the equip rows below, so a renamed item has to
		// be renamed in both lists.
		StoreRow(store, "Crash Mats");
		StoreRow(store, "Fire Jacket");
		StoreRow(store, "Rocket Fuel");
		Make.Button("Back", store, menuObject, "OnBackButtonReleased", "store");
		store.SetActiveRecursively(false);
		// The store header and the coins display hang from menuObject, not from the store panel,
		// so switching the store panel does not switch them. Each starts off on its own.
		menu.storeHeaderObject = Make.Sprite("StoreHeader", menuObject, "store_header").gameObject;
		menu.storeHeaderObject.SetActiveRecursively(false);
		menu.coinsDisplayObject = Make.Obj("Coins", menuObject);
		menu.coinsLabel = Make.Label("Label", menu.coinsDisplayObject, "0");
		menu.coinsDisplayObject.SetActiveRecursively(false);

		// equip: a row for each item the modes apply
		GameObject equip = Make.Obj("Equip", menuObject);
		menu.equipObject = equip;
		EquipRow(equip, "Crash Mats");
		EquipRow(equip, "Fire Jacket");
		EquipRow(equip, "Rocket Fuel");
		// Go sends "confirmEquip"; the Store button here sends the same "store" argument as the
		// main menu's Store button.
		Make.Button("Go", equip, menuObject, "OnButtonReleased", "confirmEquip");
		Make.Button("Store", equip, menuObject, "OnButtonReleased", "store");
		equip.SetActiveRecursively(false);

		// more, and share
		GameObject more = Make.Obj("More", menuObject);
		menu.moreObject = more;
		Make.Button("More Games", more, menuObject, "OnButtonReleased", "more_games");
		Make.Button("Facebook", more, menuObject, "OnButtonReleased", "facebook");
		Make.Button("Twitter", more, menuObject, "OnButtonReleased", "twitter");
		Make.Button("Share", more, menuObject, "OnButtonReleased", "share");
		Make.Button("Back", more, menuObject, "OnBackButtonReleased", "more");
		more.SetActiveRecursively(false);

		GameObject share = Make.Obj("Share", menuObject);
		menu.shareObject = share;
		Make.Button("Mail", share, menuObject, "OnButtonReleased", "share_mail");
		Make.Button("Facebook", share, menuObject, "OnButtonReleased", "share_facebook");
		Make.Button("Twitter", share, menuObject, "OnButtonReleased", "share_twitter");
		Make.Button("Back", share, menuObject, "OnBackButtonReleased", "share");
		share.SetActiveRecursively(false);

		// pause: its panel slides in from the left
		GameObject pause = Make.Obj("Pause", menuObject);
		menu.pauseObject = pause;
		GameObject pausePanel = Make.Obj("Panel", pause);
		// The panel starts 960 units to the left of the pause object, and the Menu gets its
		// transform so that it can move it.
		pausePanel.transform.localPosition = Vector3.left * 960;
		menu.pausedMenuPanelTransform = pausePanel.transform;
		Make.Label("Title", pausePanel, "Paused");
		Make.Button("Resume", pausePanel, menuObject, "TogglePaused");
		Make.Button("Restart", pausePanel, menuObject, "RestartFromPaused");
		Make.Button("Quit", pausePanel, menuObject, "QuitFromPaused");
		// Store leaves the pause, then opens the store mid-game: one button with two messages
		Button pauseStore = Make.Button("Store", pausePanel, menuObject, "TogglePaused").AddComponent<Button>();
		// Make.Button has already added one Button sending TogglePaused; this second Button on the
		// same object sends EnterStoreMidGame to the same target.
		pauseStore.target = menuObject;
		pauseStore.message = "EnterStoreMidGame";
		pause.SetActiveRecursively(false);

		// level end stats: a panel switched on and off; its buttons pop up by scale
		GameObject levelEnd = Make.Obj("LevelEnd", menuObject);
		// One UIPanel serves both fields. It is hidden by disabling the panel, not by deactivating
		// the object, so the stats widgets and buttons below stay active objects while hidden.
		menu.endStatsPanel = menu.levelEndStatsPanel = levelEnd.AddComponent<UIPanel>();
		menu.endStatsPanel.enabled = false;
		menu.levelEndBanner = Make.Sprite("Banner", levelEnd, "level_complete");
		menu.bunniesSavedStat = Make.Label("Saved", levelEnd, "");
		GameObject stars = Make.Obj("Stars", levelEnd);
		menu.starRatingObject = stars;
		menu.starRatingSprites = new UISprite[3];
		for(int i = 0; i < 3; i++)
			menu.starRatingSprites[i] = Make.Sprite("Star " + (i + 1), stars, "stat_star_off");
		menu.coinsStat = Make.Label("Coins", levelEnd, "");
		menu.scoreObject = Make.Obj("Score", levelEnd);
		menu.scoreStat = Make.Label("Value", menu.scoreObject, "");
		menu.starBurstParticleEffect = Make.Obj("StarBurst", levelEnd).AddComponent<ParticleEmitter>();
		// The five end-of-level buttons are kept only as transforms. Shop sends "store" like the
		// other store buttons, and Continue sends "nextLevel".
		menu.exitButtonTransform = Make.Button("Exit", levelEnd, menuObject, "OnButtonReleased", "exit").transform;
		menu.retryButtonTransform = Make.Button("Retry", levelEnd, menuObject, "OnButtonReleased", "retry").transform;
		menu.shopButtonTransform = Make.Button("Shop", levelEnd, menuObject, "OnButtonReleased", "store").transform;
		menu.continueButtonTransform = Make.Button("Continue", levelEnd, menuObject, "OnButtonReleased", "nextLevel").transform;
		menu.levelHopButtonTransform = Make.Button("LevelHop", levelEnd, menuObject, "OnButtonReleased", "levelHop").transform;

		// the skip button shown during cutscenes
		menu.skipButton = Make.Button("Skip", menuObject, menuObject, "OnButtonReleased", "skip").transform;
		// The skip button is both a child and the target of menuObject, and it starts inactive.
		menu.skipButton.gameObject.SetActiveRecursively(false);

		UISlicedSprite blackOverlay = Make.Obj("BlackOverlay", menuObject).AddComponent<UISlicedSprite>();
		blackOverlay.spriteName = "black";
		// The overlay is hidden by disabling the sprite component, so showing it means enabling
		// that component, not activating the object.
		blackOverlay.enabled = false;
		menu.blackOverlay = blackOverlay;

		// the message window: OK alone, or Confirm and Cancel
		GameObject message = Make.Obj("Message", menuObject);
		menu.messagePanel = message.AddComponent<UIPanel>();
		UISlicedSprite window = Make.Obj("Window", message).AddComponent<UISlicedSprite>();
		window.spriteName = "window";
		// The window is 600 by 200. The buttons sit 60 below its centre: Confirm at x 120, Cancel
		// at x -120, and the OK marker between them at x 0.
		window.transform.localScale = new Vector3(600, 200, 1);
		menu.messageWindowSprite = window;
		menu.messageLabel = Make.Label("Text", message, "");
		menu.messageOkButtonTransform = Make.Button("OK", message, menuObject, "HideMessageWindow").transform;
		// An empty object marking where the OK button belongs, kept apart from the OK button's own
		// transform.
		menu.messageOkButtonLocationTransform = Make.Obj("OKLocation", message, 0, -60).transform;
		GameObject confirm = Make.Button("Confirm", message, menuObject, "Confirm");
		confirm.transform.localPosition = new Vector3(120, -60);
		menu.confirmButtonTransform = confirm.transform;
		// Confirm and Cancel carry labels that start as "YES" and "NO".
		menu.confirmLabel = Make.Label("Label", confirm, "YES");
		GameObject cancel = Make.Button("Cancel", message, menuObject, "Cancel");
		cancel.transform.localPosition = new Vector3(-120, -60);
		menu.cancelButtonTransform = cancel.transform;
		menu.cancelLabel = Make.Label("Label", cancel, "NO");
		message.SetActiveRecursively(false);

		GameObject rate = Make.Obj("RatePopup", menuObject);
		menu.rateThisAppPopup = rate;
		Make.Label("Text", rate, "Would you like to rate this app?");
		// Each rate answer has its own message with no argument.
		Make.Button("Now", rate, menuObject, "RateNow");
		Make.Button("Later", rate, menuObject, "RateLater");
		Make.Button("Never", rate, menuObject, "RateNever");
		rate.SetActiveRecursively(false);

		return menuObject;
	}

	/// <summary>
	/// Each equip row is its own click target: its collider and Button send ToggleEquipOrBuy to the
	/// row, where the EquipItem made next receives it. The Equip, Unequip and Buy labels are all
	/// made for every row.
	/// </summary>
	static void EquipRow(GameObject equip, string itemName)
	{
		GameObject row = Make.Obj(itemName, equip);
		row.AddComponent<BoxCollider>();
		Button button = row.AddComponent<Button>();
		button.target = row;
		button.message = "ToggleEquipOrBuy";
		EquipItem item = row.AddComponent<EquipItem>();
		item.itemName = itemName;
		item.nameLabel = Make.Label("Name", row, itemName);
		item.descriptionLabel = Make.Label("Description", row, "");
		item.quantityLabel = Make.Label("Quantity", row, "");
		item.equipLabel = Make.Label("Equip", row, "Equip");
		item.unequipLabel = Make.Label("Unequip", row, "Unequip");
		item.buyLabel = Make.Label("Buy", row, "Buy");
		item.equipSound = Make.Sound("Equip", 0.2f);
		item.unequipSound = Make.Sound("Unequip", 0.2f);
	}

	static void StoreRow(GameObject store, string itemName)
	{
		// Make.Button gets no target here. The next line points the Button it added at the row
		// itself, so Buy reaches the row's StoreItem and never the Menu.
		GameObject row = Make.Button(itemName, store, null, "Buy");
		row.GetComponent<Button>().target = row;
		StoreItem item = row.AddComponent<StoreItem>();
		item.itemName = itemName;
		item.priceLabel = Make.Label("Price", row, "");
	}

	/// <summary>
	/// Puts a HUD component on hudObject that holds every widget made here. The HUD starts hidden
	/// by a disabled UIPanel, and the pause button starts untappable by a disabled collider;
	/// neither object is deactivated.
	/// </summary>
	static void BuildHUD(GameObject hudObject, GameObject menuObject)
	{
		HUD hud = hudObject.AddComponent<HUD>();
		Make.Clips(hudObject, 0.5f, "EnterHudArcade", "EnterHudStory", "ExitHudArcade", "ExitHudStory");
		hud.panel = hudObject.AddComponent<UIPanel>();
		hud.panel.enabled = false;

		GameObject pause = Make.Button("Pause", hudObject, menuObject, "TogglePaused");
		hud.pauseButtonCollider = pause.collider;
		// The pause collider starts disabled, so the button can't be tapped until something
		// enables it again.
		hud.pauseButtonCollider.enabled = false;

		GameObject bar = Make.Obj("SuccessBar", hudObject);
		hud.successBarFill = Make.Obj("Fill", bar).AddComponent<UIFilledSprite>();
		hud.successBarFill.spriteName = "hud_bar_fill";
		// The fill starts empty on a 20 by 200 bar. Its three stars start as "hud_1_star_off" to
		// "hud_3_star_off".
		hud.successBarFill.fillAmount = 0;
		hud.successBarFill.transform.localScale = new Vector3(20, 200, 1);
		hud.successBarStars = new UISprite[3];
		for(int i = 0; i < 3; i++)
			hud.successBarStars[i] = Make.Sprite("Star " + (i + 1), bar, "hud_" + (i + 1) + "_star_off");

		GameObject capacity = Make.Obj("Capacity", hudObject);
		// Only the meter's transform is kept; its five icons are reached through the names given
		// in the loop below.
		hud.capacityMeter = capacity.transform;
		for(int i = 1; i <= 5; i++)
			Make.Sprite("Icon " + i, capacity, "hud_capacity_off");

		hud.leftCounter = Make.Label("Left", hudObject, "");
		hud.safeCounter = Make.Label("Safe", hudObject, "");
		hud.livesCounter = Make.Label("Lives", hudObject, "");
		hud.scoreCounter = Make.Label("Score", hudObject, "");

		hud.chapterLevelText = Make.Label("ChapterLevel", hudObject, "");
		// Two ways of hiding are used here. ChapterLevel and Land disable their label components,
		// while Tutorial, TapHere and Arrow deactivate their objects, so showing one of them must
		// use the matching switch.
		hud.chapterLevelText.enabled = false;
		hud.landLabel = Make.Label("Land", hudObject, "Land!");
		hud.landLabel.enabled = false;
		hud.tutorialLabel = Make.Label("Tutorial", hudObject, "Tap to fly");
		hud.tutorialLabel.gameObject.active = false;

		hud.tapHereMarker = Make.Sprite("TapHere", hudObject, "tap_here").transform;
		hud.tapHereMarker.gameObject.active = false;
		hud.arrowTransform = Make.Sprite("Arrow", hudObject, "arrow").transform;
		hud.arrowTransform.gameObject.active = false;

		// the speech bubble has its own panel, so that it shows in cutscenes while the HUD is hidden
		GameObject speech = Make.Obj("Speech", hudObject);
		speech.AddComponent<UIPanel>();
		GameObject bubble = Make.Obj("Bubble", speech);
		hud.speechBubbleTransform = bubble.transform;
		hud.speechBubbleSprite = Make.Obj("Sprite", bubble).AddComponent<UISlicedSprite>();
		hud.speechBubbleSprite.spriteName = "speech_bubble";
		hud.speechLabel = Make.Label("Label", bubble, "");
		// Only the bubble is deactivated; its Speech parent and that parent's panel stay active.
		bubble.SetActiveRecursively(false);
	}
}
