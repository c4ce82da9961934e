/*
 * Spins a coin. Start registers a looping spin on the child named sprite and a matching macro;
 * OnSpawn plays it and OnPool stops it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class CoinAnimator : CharacterAnimator {

    void Start()
    {
        changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();

        //init coin
        ChangeableSprite coin = changeableSprites.Where(item => item.name == "sprite").FirstOrDefault();
        coin.AddNewAnimation("spin", 0, 12, 0, WrapMode.Loop);

        this.animationMacros = new Dictionary<string, Action>() {
            { "spin", delegate() {
                GetChangableSprite("sprite").SetCurrentAnimation("spin");
            }}
        };
    }

    void OnSpawn()
    {
        PlayAnimation("spin");
    }

    void OnPool()
    {
        // turn off all animations
        StopAnimation();
    }
}
