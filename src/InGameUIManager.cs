/*
 * Runs the in-game menus as a state machine keyed by the names of their root objects. Switching
 * states sends Exit to the old root and Enter to the new one, and the curtains open or close when
 * leaving or returning to the empty state. It also handles the skip button, opening the store
 * mid-game, and the back key.
 */
using UnityEngine;
using System.Linq;

public class InGameUIManager : MonoBehaviour {

	public static InGameUIManager instance;
	private string currentStateName;
	private string previousStateName;
	public GameObject[] menuScreenRoots;
	private float enterDelay;
	public Transform skipButton;

	void Awake () {
		instance = this;
	}

	public void SwitchState (string newStateName) {
		// This is saved first so that Back can return here; calling Back twice toggles between the
		// same two states.
		previousStateName = currentStateName;
		//Exit current state, if any
		if (!string.IsNullOrEmpty (currentStateName)) {
			GameObject currentState = menuScreenRoots.Where (item => item.name == currentStateName).FirstOrDefault ();
			if (currentState != null)
				currentState.SendMessage ("Exit");
			else
				Debug.Log ("Couldn't find state: " + currentStateName);
			//Set a compensate time to wait if previous state had exit animation
			enterDelay = 0.5f;
		} else {
			// When coming from the empty state, the curtains open and the new menu enters without
			// delay.
			enterDelay = 0;
			Curtains.instance.ShowCurtains ();
		}

		//Set a new current state
		if (!string.IsNullOrEmpty (newStateName)) {
			Debug.Log ("New state: " + newStateName);
			//Enter new state, if any
			this.DoAfterSeconds (enterDelay, () => {
				GameObject currentState = menuScreenRoots.Where (item => item.name == newStateName).FirstOrDefault ();
				if (currentState != null)
					currentState.SendMessage ("Enter");
				else
					Debug.Log ("Couldn't find state: " + newStateName);
			}, true);
			// The new name is recorded now, before the delayed Enter has run.
			currentStateName = newStateName;
		} else {
			currentStateName = string.Empty;
			Curtains.instance.HideCurtains ();
		}
	}
	
	public void Back () {
		SwitchState (previousStateName);
	}

	public void EnterStoreMidGame () {
		TimeManager.instance.gamePausedWithMusic = true;
		SwitchState ("Store");
		// Overrides the saved previous state so that Back from the store goes to the equip menu.
		previousStateName = "Equip";
		EquipUI.onConfirmEquip = () => {
			if (GamemodeManager.currentGamemode == Gamemode.arcadeMode)
				ArcadeMode.instance.UseEquipedItems ();
			else
				CampaignMode.instance.UseEquipedItems ();
			TimeManager.instance.gamePausedWithMusic = false;
			SwitchState (string.Empty);
		};
	}

	public void ShowSkipOption () {
		skipButton.gameObject.SetActiveRecursively (true);
		StartCoroutine (animation.Play ("ShowSkipButton", false, null));
	}

	public void HideSkipOption () {
		StartCoroutine (animation.Play ("HideSkipButton", false, () => {
			skipButton.gameObject.SetActiveRecursively (false);
		}));
	}

	void Skip () {
		HideSkipOption ();
		LevelDirector.instance.SkipCutscene ();
	}

	void OnAndroidBackButton () {
		// During gameplay the back key toggles pause. On the level end stats screen it closes the
		// menus and fades out with the loading label before loading the menu scene.
		if (GamemodeManager.IsInGameplayMode ()) {
			Paused.instance.TogglePaused ();
		} else if (currentStateName == "Level End Stats") {
			instance.SwitchState (string.Empty);
			BlackOverlay.instance.FadeOut (1f, () => {
				GamemodeManager.ExitGamemode ();
				Application.LoadLevel ("Menu");
			}, true);
		}
	}
}
