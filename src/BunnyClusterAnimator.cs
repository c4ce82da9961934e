/*
 * Plays one of six cluster clips on the legacy Animation component, chosen by a macro key from "0"
 * to "5" that matches the bunny count in the clip name.
 */
using UnityEngine;
using System.Collections.Generic;

public class BunnyClusterAnimator : CharacterAnimator {

	void Start () {

		changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();

		// Keys "1" to "5" set WrapMode.Once; key "0" leaves wrapMode as it was last set.
		animationMacros = new Dictionary<string, System.Action> {
			{ "0", () => { animation.Play("idle", PlayMode.StopAll); } },
			{ "1", () => {animation.Play("oneBunny", PlayMode.StopAll); animation.wrapMode = WrapMode.Once;  } },
			{ "2", () => {animation.Play("twoBunny", PlayMode.StopAll); animation.wrapMode = WrapMode.Once;  } },
			{ "3", () => {animation.Play("threeBunny", PlayMode.StopAll); animation.wrapMode = WrapMode.Once;  } },
			{ "4", () => {animation.Play("fourBunny", PlayMode.StopAll); animation.wrapMode = WrapMode.Once;  } },
			{ "5", () => {animation.Play("fiveBunny", PlayMode.StopAll); animation.wrapMode = WrapMode.Once;  } }
		};
	}
}
