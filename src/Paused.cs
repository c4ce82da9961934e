/*
 * Shows and hides the pause panel and handles its quit and restart choices. TogglePaused acts only
 * during gameplay: it flips the shared pause flag, then slides the panel to its local origin or
 * 960 units left. The tweens ignore time scale so they still run while the game is paused.
 */
using UnityEngine;
using System.Collections;


public class Paused : MonoBehaviour {
	
	public static Paused instance;
	
	public UIPanel pausedPanel;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public void TogglePaused() {
		
		if (!GamemodeManager.IsInGameplayMode()) {
			return;	
		}
		
		Debug.Log("Toggle Paused");
		
		// The assignment flips the flag and tests the new value, so a true result means the game
		// has just been paused.
		if (TimeManager.instance.gamePaused = !TimeManager.instance.gamePaused) {
			EnterPausedMenu();
		}
		else {
			ExitPausedMenu();
		}
	}
	
	public void EnterPausedMenu() {
		pausedPanel.gameObject.SetActiveRecursively(true);
		Hashtable args = iTween.Hash(
			"position", Vector3.zero, 
			"time", 0.5f,
			"islocal", true,
			"ignoretimescale", true
		);
		
		iTween.MoveTo(pausedPanel.gameObject, args);
	}
	
	public void ExitPausedMenu() {
		Hashtable args = iTween.Hash(
			"position", Vector3.left*960, 
			"time", 0.5f, 
			"islocal", true,
			"ignoretimescale", true
		);
		
		iTween.MoveTo(pausedPanel.gameObject, args);
		
		// The 0.5s delay matches the slide-out tween, so the panel deactivates only once it is off
		// screen.
		this.DoAfterSeconds(0.5f, 
			() => {
				pausedPanel.gameObject.SetActiveRecursively(false);	
			}
		);
	}
	

	void QuitFromPaused() {
		TimeManager.instance.gamePaused = false;
		ExitPausedMenu();
		
		MusicController.instance.StopMusic();
		GamemodeManager.QuitMidGame();
		BlackOverlay.instance.FadeOut(1.0f,
			() => {
				GamemodeManager.ExitGamemode();
				Application.LoadLevel("Menu");
			}		
		);

	}
	
	/// <summary>
	/// Unpauses, blacks out immediately, then after 0.5s fades back in over 1s while the game
	/// restarts.
	/// </summary>
	void RestartFromPaused() {
		TimeManager.instance.gamePaused = false;
		ExitPausedMenu();
		
		GamemodeManager.StopMidGame();
		BlackOverlay.instance.BlackOut();
		StartCoroutine(
			UsefulRoutines.DoAfterSeconds(0.5f, 
				() => {
					BlackOverlay.instance.FadeIn(1.0f);
					GamemodeManager.RestartMidGame();
				}
			)
		);
		
		FlurryAndroid.logEvent("restartButtonPressed", false);

	}
}
