/*
 * Sets up a pooled fireball's two sprite animations and a macro table mapping the names "burning"
 * and "impact" to delegates that switch them. OnSpawn starts burning, "impact" returns the object
 * to the pool after a delay, and OnPool stops animation and pending coroutines.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class FireballSpriteAnimator : CharacterAnimator {

	void Start () {

		changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();

		// If no child is named "sprite", FirstOrDefault yields null and the AddNewAnimation calls
		// below throw.
		var sprite = changeableSprites.Where(item => item.name == "sprite").FirstOrDefault();

		sprite.AddNewAnimation("burning", 0, 12, 0.0f, WrapMode.Loop);
		sprite.AddNewAnimation("impact", 13, 25, 0.0f, WrapMode.ClampForever);

		animationMacros = new Dictionary<string, Action>{

			{"burning", delegate() {
				GetChangableSprite("sprite").SetCurrentAnimation("burning");
			}},
			{"impact", delegate() {
				GetChangableSprite("sprite").SetCurrentAnimation("impact");
				// If OnPool runs before the 0.666 s delay ends, its StopAllCoroutines cancels this
				// pooling callback.
				StartCoroutine(UsefulRoutines.DoAfterSeconds(0.666f, delegate() {
					SpawnDirector.PoolObject(gameObject);
				}));
			}}
		};
	}

	void OnSpawn () {
		PlayAnimation("burning");
	}
	void OnPool () {
		StopAnimation();
		StopAllCoroutines();
	}
}
