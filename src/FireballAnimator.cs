/*
 * Animates a fireball that burns in flight and, on impact, plays its impact clip and then hands
 * itself back to the pool through SpawnDirector. The burning macro loops the body clip and the
 * core and top glow sprites. OnPool stops the animation and cancels coroutines, so a pending
 * impact callback cannot pool the object a second time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class FireballAnimator : CharacterAnimator {

    void Start()
    {
        changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();

        ChangeableSprite core = changeableSprites.Where(item => item.name == "fireball_core").FirstOrDefault();
        core.AddNewAnimation("burning", 0, 5, 0, WrapMode.Loop);
        ChangeableSprite glow = changeableSprites.Where(item => item.name == "fireball_top_glow").FirstOrDefault();
        glow.AddNewAnimation("burning", 0, 5, 0, WrapMode.Loop);

        this.animationMacros = new Dictionary<string, Action>() {
            { "burning", delegate() {
                animation.Play("burning");
                animation.wrapMode = WrapMode.Loop;

                GetChangableSprite("fireball_core").SetCurrentAnimation("burning");
                GetChangableSprite("fireball_top_glow").SetCurrentAnimation("burning");
            }},
            { "impact", delegate() {
                animation.Play("impact");
                // ClampForever holds the last impact frame until the object is pooled.
                animation.wrapMode = WrapMode.ClampForever;
                // Waits exactly the clip length, so the pool call happens as the impact clip ends.
                StartCoroutine(UsefulRoutines.DoAfterSeconds(animation["impact"].length,
                    delegate () {
                        SpawnDirector.PoolObject(gameObject);
                    }
                ));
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
