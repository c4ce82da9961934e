/*
 * Positions a cannon and plays its roll, spark and fire effects. Start records the resting
 * position, registers the spark sprite loop, builds the sparking, hideSparks and fire macros, and
 * then hides the sparks. WheelIntoDefaultPosition places the cannon at wheelFromPositionX and sets
 * a flag that FixedUpdate uses to ease it back to the resting x over the given duration. Hide and
 * SetToDefaultPosition move it instantly, and oppositeDirection picks the _opDir variant of each
 * body clip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class CannonAnimator : CharacterAnimator {
    public bool oppositeDirection = false;
    public Animation explosionAnimation;
    public Animation flashAnimation;

    /// <summary>
    /// Captured in Start; only x and y are kept, so every move preserves the current z.
    /// </summary>
    private Vector2 defaultPosition;

    public float wheelFromPositionX;
    private bool wheelingOn = false;
    private float wheelOnDuration;

    private float startTime;

    void Start()
    {
        defaultPosition = transform.position;
        changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();

        //init sparking
        ChangeableSprite spark = changeableSprites.Where(item => item.name == "sparks_mc").FirstOrDefault();
        spark.AddNewAnimation("sparking", 0, 9, 0, WrapMode.Loop);

        this.animationMacros = new Dictionary<string, Action>() {
            { "sparking", delegate() {
                GetChangableSprite("sparks_mc").renderer.enabled = true;
                GetChangableSprite("sparks_mc").SetCurrentAnimation("sparking");
                animation.Play(oppositeDirection ? "idle_opDir" : "idle");
            }},
            { "hideSparks", delegate() {
                    GetChangableSprite("sparks_mc").renderer.enabled = false;
            }},
            { "fire", delegate() {
                animation.Play(oppositeDirection ? "fire_opDir" : "fire", PlayMode.StopAll);
                animation.wrapMode = WrapMode.Once;

                // Stopping before Play restarts the explosion and flash from their first frame,
                // even if a previous shot is still playing.
                explosionAnimation.Stop();
                explosionAnimation.Play("explode");
                flashAnimation.Stop();
                flashAnimation.Play("fire");
            }}
        };
        // Sparks start hidden. This call bypasses PlayAnimation, so currentAnimation and playing
        // are not changed.
        animationMacros["hideSparks"]();
    }

    public void SetToDefaultPosition()
    {
        transform.position = new Vector3(defaultPosition.x, defaultPosition.y,
            transform.position.z);
    }

    /// <summary>
    /// Move off stage for things like levels without cannons!
    /// </summary>
    public void Hide()
    {
        // An x of 1000 moves the cannon far along positive x; SetToDefaultPosition or
        // WheelIntoDefaultPosition brings it back.
        transform.position = new Vector3(1000, 
                                         transform.position.y, 
                                         transform.position.z);
    }

    public void WheelIntoDefaultPosition(float duration)
    {
        wheelingOn = true;
        startTime = Time.time;
        wheelOnDuration = duration;
        transform.position = new Vector3(wheelFromPositionX,
                                         defaultPosition.y,
                                         transform.position.z);

        animation.Play(oppositeDirection ? "roll_opDir" : "roll");
    }
    
    public void FixedUpdate()
    {
        if (wheelingOn) {
            //lerperino this back into position
            float t = (Time.time - startTime) / wheelOnDuration;
            transform.position = new Vector3(Mathf.SmoothStep(wheelFromPositionX,
                                                              defaultPosition.x, t),
                                             defaultPosition.y,
                                             transform.position.z);

            // Stops the roll clip once the ease completes.
            if (t >= 1.0)
            {
                wheelingOn = false;
                animation.Stop();
            }
        }
    }
}
