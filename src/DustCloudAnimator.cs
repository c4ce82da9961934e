/*
 * Plays a blast clip on two dust Animation components whenever the object spawns. It sets no
 * changeableSprites, so the base Update returns at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DustCloudAnimator : CharacterAnimator {

    public Animation leftDust;
    public Animation rightDust;

    void Start()
    {
        this.animationMacros = new Dictionary<string, Action>() {
            { "blast", delegate() {
                    // Stopping first restarts each blast from the beginning on every spawn.
                    leftDust.Stop();
                    leftDust.Play("blast");
                    rightDust.Stop();
                    rightDust.Play("blast");
			    }}
        };
    }

    void OnSpawn()
    {
        PlayAnimation("blast");
    }
}
