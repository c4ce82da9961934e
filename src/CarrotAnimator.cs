/*
 * Animates a falling carrot. Start registers looping falling frames on the blur and carrot sprites
 * and a single falling macro, while OnSpawn and OnPool switch that animation and the attached
 * particle emitter and renderer on and off.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class CarrotAnimator : CharacterAnimator {
    
    public ParticleEmitter particleEmitter;
    public ParticleRenderer particleRenderer;
    
    void Start()
    {
        changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();

        // init blur
        ChangeableSprite blur = changeableSprites.Where(item => item.name == "blur").FirstOrDefault();
        blur.AddNewAnimation("falling", 0, 12, 0, WrapMode.Loop);
        // init carrot
        ChangeableSprite carrot = changeableSprites.Where(item => item.name == "carrot").FirstOrDefault();
        carrot.AddNewAnimation("falling", 0, 4, 0, WrapMode.Loop);

        this.animationMacros = new Dictionary<string, Action>() {
            { "falling", delegate() {
                GetChangableSprite("blur").SetCurrentAnimation("falling");
                GetChangableSprite("carrot").SetCurrentAnimation("falling");
            }}
        };
    }

    void OnSpawn()
    {
        // OnSpawn may arrive before Start has built animationMacros; in that case PlayAnimation
        // waits in a coroutine until they exist.
        PlayAnimation("falling");
        particleEmitter.enabled = particleRenderer.enabled = true;
    }

    void OnPool()
    {
        // Unlike OnSpawn, this leaves the sprite animation untouched.
        particleEmitter.enabled = particleRenderer.enabled = false;
    }
}
