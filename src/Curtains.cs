/*
 * Slides two curtain objects with iTween, either in to their local origin or out to the sides. A
 * hidden flag turns a repeated show or a repeated hide into a no-op.
 */
using UnityEngine;

public class Curtains : MonoBehaviour {
		
	public static Curtains instance;
	public GameObject curtainLeft, curtainRight;
	private bool curtainsHidden = true;
	
	void Awake () {
		instance = this;
	}
	
	public void ShowCurtains () {
		if (curtainsHidden) {
			curtainsHidden = false;
			// These tweens ignore time scale, so the curtains still move while the game is paused.
			iTween.MoveTo (curtainLeft, iTween.Hash ("position", Vector3.zero, "time", 1.5f, "islocal", true,  "ignoretimescale", true, "name", "showCurtains"));
			iTween.MoveTo (curtainRight, iTween.Hash ("position", Vector3.zero, "time", 1.5f, "islocal", true,  "ignoretimescale", true, "name", "showCurtains"));
		}
	}

	public void HideCurtains () {
		if (!curtainsHidden) {
			curtainsHidden = true;
			// Each curtain moves out by its own local x scale; with scale 4, the left curtain ends
			// at local (-4, 0, 0).
			iTween.MoveTo (curtainLeft, iTween.Hash ("position", Vector3.left * curtainLeft.transform.localScale.x, "time", 1.5f, "islocal", true,  "ignoretimescale", true, "name", "hideCurtains"));
			iTween.MoveTo (curtainRight, iTween.Hash ("position", Vector3.right * curtainRight.transform.localScale.x, "time", 1.5f, "islocal", true,  "ignoretimescale", true, "name", "hideCurtains"));
		}
	}
}
