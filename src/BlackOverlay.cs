/*
 * Fades the screen to or from black by changing the alpha of a full-screen sprite inside
 * coroutines, optionally showing a loading label once the screen is black. Every public fade first
 * stops all coroutines on this component, so a new fade cancels any fade still running, and the
 * cancelled fade's callback never runs. FadeOut leaves the overlay enabled at full alpha until a
 * later FadeIn or FadeToBlackAndBack takes it away.
 */
using UnityEngine;
using System.Collections;

public class BlackOverlay : MonoBehaviour {

	public static BlackOverlay instance;
	public UISlicedSprite blackOverlay;
	public UILabel loadingLabel;

	void Awake () {
		instance = this;
	}

	public void FadeToBlackAndBack (System.Action onBlack) {
		StopAllCoroutines ();
		StartCoroutine (FadeToBlackAndBackRoutine (onBlack));
	}

	/// <summary>
	/// Takes about one second each way. Alpha follows t up to slightly past 1, onBlack runs while
	/// the screen is fully black, and t then counts back down from that overshoot.
	/// </summary>
	IEnumerator FadeToBlackAndBackRoutine (System.Action onBlack) {
		blackOverlay.alpha = 0;
		blackOverlay.enabled = true;
		float t = 0;
		while (t < 1) {
			t += Time.deltaTime;
			blackOverlay.
			alpha = t;
			yield return null;
		}
		onBlack ();
		while (t > 0) {
			t -= Time.deltaTime;
			blackOverlay.
			alpha = t;
			yield return null;
		}
		blackOverlay.enabled = false;
	}

	public void BlackOut () {
		blackOverlay.enabled = true;
		blackOverlay.alpha = 1;
	}

	public void FadeIn (float duration = 1f) {
		StopAllCoroutines ();
		StartCoroutine (FadeInRoutine (duration, null));
	}

	public void FadeIn (float duration, System.Action onComplete) {
		StopAllCoroutines ();
		StartCoroutine (FadeInRoutine (duration, onComplete));
	}
	
	/// <summary>
	/// Alpha falls from 1 to 0 over duration seconds.
	/// </summary>
	IEnumerator FadeInRoutine (float duration, System.Action onComplete) {
		loadingLabelIsVisible = false;
		blackOverlay.alpha = 1;
		blackOverlay.enabled = true;
		float t = duration;
		while (t > 0) {
			t -= Time.deltaTime;
			// Example: with duration 2, after 0.5 seconds t is 1.5 and alpha is 0.75. The last
			// frame may push alpha slightly below zero before the overlay is disabled.
			blackOverlay.alpha = t / duration;
			yield return null;
		}
		blackOverlay.enabled = false;
		if (onComplete != null) {
			onComplete ();
		}
	}

	public void FadeOut (float duration = 1f) {
		StopAllCoroutines ();
		StartCoroutine (FadeOutRoutine (duration, null, false));
	}

	public void FadeOut (float duration, bool showLoadingLabelOnBlack) {
		StopAllCoroutines ();
		StartCoroutine (FadeOutRoutine (duration, null, showLoadingLabelOnBlack));
	}

	public void FadeOut (float duration, System.Action onComplete, bool showLoadingLabelOnBlack = false) {
		StopAllCoroutines ();
		StartCoroutine (FadeOutRoutine (duration, onComplete, showLoadingLabelOnBlack));
	}

	IEnumerator FadeOutRoutine (float duration, System.Action onComplete, bool showLoadingLabelOnBlack) {
		blackOverlay.alpha = 0;
		blackOverlay.enabled = true;
		float t = 0;
		while (t < duration) {
			t += Time.deltaTime;
			blackOverlay.alpha = t / duration;
			yield return null;
		}
		if (showLoadingLabelOnBlack) {
			loadingLabelIsVisible = true;
			// Waits one frame after enabling the label so it can be drawn before onComplete runs.
			yield return null;
		}
		if (onComplete != null) {
			onComplete ();
		}
	}

	public bool loadingLabelIsVisible {
		get { return loadingLabel.enabled; }
		set { loadingLabel.enabled = value; }
	}	
}
