/*
 * Blacks out, waits a second, fades in, then plays the intro action sequence, whose completion
 * callback opens the backdrop then the main menu.
 */
using UnityEngine;
using System.Collections;

public class Intro : MonoBehaviour {
	public TextAsset introActionSequence;
	
	IEnumerator Start () {
		Menu.instance.BlackOut();
		
		yield return new WaitForSeconds(1);
		Menu.instance.FadeIn(1);
		
		LevelDirector.instance.RunNewActionSequence(
			introActionSequence, 
			() => {
				Menu.instance.EnterBackdropThenMainMenu();
			}
		);
	}
}
