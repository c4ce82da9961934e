/*
 * Base component for the animators. Subclasses fill changeableSprites and animationMacros in
 * Start, and callers pick a behaviour by name through PlayAnimation, which runs the macro and
 * records it as currentAnimation. While playing, Update advances every ChangeableSprite at most
 * about 30 times a second. faceRight mirrors the object horizontally from the scale captured in
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;

public class CharacterAnimator : MonoBehaviour {
    private bool _faceRight = true;
    [HideInInspector]
    protected Vector3 initialScale;
    /// <summary>
    /// Minimum seconds between sprite updates; at 60 fps, sprites advance every second frame.
    /// </summary>
    private float updateRate = 1f/30; // slow this down so we're not doing this SO FREAKING OFTEN

    protected bool playing = false;
    protected ChangeableSprite[] changeableSprites;

    protected Dictionary<string, Action> animationMacros;
    protected string _currentAnimation;

    public virtual bool faceRight
    {
        get
        {
            return _faceRight;
        }
        set
        {
            _faceRight = value;
            // Mirrors only x from initialScale; for example, initialScale (2, 2, 1) with faceRight
            // false gives (-2, 2, 1).
            transform.localScale = new Vector3(faceRight ? initialScale.x : -initialScale.x, initialScale.y, initialScale.z);
        }
    }

    private void Awake()
    {
        // Awake runs before any Start, so initialScale holds the object's scale before faceRight
        // changes it.
        initialScale = transform.localScale;
    }

    public string currentAnimation
    {
        get
        {
            return _currentAnimation;
        }
    }

    protected ChangeableSprite GetChangableSprite(string name)
    {
        return changeableSprites.Where(item => item.name == name).FirstOrDefault();
    }

    public void PlayAnimation(string name)
    {
        // Macros are built in each subclass Start, so early calls such as those from OnSpawn are
        // retried each frame until the macros exist.
        if (animationMacros == null)
        {
            StartCoroutine(PlayAnimationWhenPossible(name));
            return;
        }
        
        // Unknown names are ignored and leave currentAnimation unchanged.
        if (animationMacros.ContainsKey(name))
        {
            animationMacros[name]();
            
            _currentAnimation = name;
            playing = true;
        }
    }

    public void PlaySpriteAnimation(string sprite_anim)
    {
        // Splits at the first slash: mouth_mc/happy sets the happy animation on mouth_mc.
        string sprite = sprite_anim.Substring(0, sprite_anim.IndexOf("/"));
        string anim = sprite_anim.Substring(sprite_anim.IndexOf("/") + 1);

        GetChangableSprite(sprite).SetCurrentAnimation(anim);
    }

    public void StopAnimation()
    {
        if(animation)
            animation.Stop();
        playing = false;
        // Clearing the name makes subclass checks against currentAnimation fail, so movement and
        // loops keyed on it stop.
        _currentAnimation = string.Empty;
    }

    public bool HasAnimation(string name) {
        // Requires Start to have run, because animationMacros is null before then.
        return animationMacros.ContainsKey(name);
    }

    private IEnumerator PlayAnimationWhenPossible(string name)
    {
        while (animationMacros == null)
            yield return null;
        
        PlayAnimation(name);
    }

    float timeOfLastUpdate = 0;
    protected virtual void Update()
    {
        // if you don't have changeable sprites, exit immediately!
        if (changeableSprites == null)
            return;
        if (!playing)
            return;

        // don't do my update stuff if we just started this frame!
        if (timeOfLastUpdate == 0) {
            timeOfLastUpdate = Time.time;
            return;
        }

        if (Time.time >= timeOfLastUpdate + updateRate) {
            foreach(ChangeableSprite sprite in changeableSprites)
            {
                // Sprites receive the actual time since the last update rather than updateRate, so
                // slow frames still advance them by the right amount.
                sprite.UpdateAnimation(Time.time - timeOfLastUpdate);
            }
            timeOfLastUpdate = Time.time;
        }
    }
}
