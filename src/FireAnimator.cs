/*
 * Animates a looping fire. Start registers burning frames on the core and glow sprites and a macro
 * that also plays the body's burning clip. OnSpawn starts it, and OnPool stops the animation and
 * any running coroutines, including a deferred PlayAnimation still waiting.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class FireAnimator : CharacterAnimator {

    void Start()
    {
        changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();

        //init burning
        ChangeableSprite core = changeableSprites.Where(item => item.name == "core").FirstOrDefault();
        core.AddNewAnimation("burning", 0, 5, 0, WrapMode.Loop);
        ChangeableSprite glow = changeableSprites.Where(item => item.name == "glow").FirstOrDefault();
        glow.AddNewAnimation("burning", 0, 5, 0, WrapMode.Loop);

        this.animationMacros = new Dictionary<string, Action>() {
            { "burning", delegate() {
                animation.Play("burning");
                // Loop keeps the body clip cycling alongside the looping sprite frames.
                animation.wrapMode = WrapMode.Loop;

                GetChangableSprite("core").SetCurrentAnimation("burning");
                GetChangableSprite("glow").SetCurrentAnimation("burning");
            }}
        };
    }

    void OnSpawn()
    {
        PlayAnimation("burning");
    }

    void OnPool()
    {
        // turn off all animations
        StopAnimation();
		StopAllCoroutines();
    }
}
