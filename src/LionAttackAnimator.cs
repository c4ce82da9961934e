/*
 * Loops the attack clip when the object is spawned and stops animation when it is pooled. Start
 * registers the single attack macro that the spawn call requests.
 */
using UnityEngine;
using System.Collections.Generic;

public class LionAttackAnimator : CharacterAnimator
{
    void OnSpawn()
    {
        PlayAnimation( "attack" );
    }
    void OnPool()
    {
        StopAnimation();
    }

    void Start()
    {
        animationMacros = new Dictionary<string, System.Action>()
        {
            {"attack", () =>
                {
                    animation.Play( "attack", PlayMode.StopAll );
                    animation.wrapMode = WrapMode.Loop;
                }
            },
        };
    }
}
