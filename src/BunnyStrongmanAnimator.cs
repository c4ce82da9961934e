/*
 * Drives a bunny character by combining sprite-swap faces with Animation clips, and moves the
 * transform itself while certain animations are current. Start registers face animations on the
 * eye and mouth ChangeableSprites, then fills animationMacros, which the base PlayAnimation looks
 * up by name. FixedUpdate reads currentAnimation each physics step to move the bunny for hop,
 * runScared, highwireWalk and juggleWalk, and to time the highwire wobble. HopDistance arms a
 * one-shot distance, and FixedUpdate checks it before switching to a follow-up animation.
 * Coroutines handle the death bounce and the idle sway on the highwire.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class BunnyStrongmanAnimator : CharacterAnimator {

    /// <summary>
    /// Animation played once a HopDistance run has covered its distance; every HopDistance call
    /// overwrites it.
    /// </summary>
    private string onDistanceCompleteAnimation = "idle";
    /// <summary>
    /// True only between a HopDistance call and the point where FixedUpdate either reaches the
    /// distance or sees a non-hop animation.
    /// </summary>
    private bool isHoppingDistance = false;
    private float distanceToHop;
    private Vector3 distanceStartPosition;

    /// <summary>
    /// Units per second moved while runScared is current.
    /// </summary>
    private float runSpeed = 4f;
    /// <summary>
    /// Units per second moved while hop is current; Start sets it.
    /// </summary>
    private float hopSpeed;

    /// <summary>
    /// Seconds the bunny wobbles after turning at a highwire beam before it recovers.
    /// </summary>
    private float highwireWobbleDuration = 1.5f;
    private float highwireWobbleTimer = 0;
    /// <summary>
    /// Only FixedUpdate's beam turn sets this. A highwireWobble started directly through
    /// PlayAnimation leaves it false, so FixedUpdate never times that wobble out.
    /// </summary>
    private bool timedWobble = false;

    /// <summary>
    /// Stopping clears currentAnimation, so FixedUpdate stops moving the bunny and any ShakeyStance
    /// loop ends once the bunny is pooled.
    /// </summary>
    private void OnPool() {
        StopAnimation();
    }

    private void Start() {
        hopSpeed = 1.75f;
        changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();

        //init blinking
        ChangeableSprite eyeL = changeableSprites.Where(item => item.name == "eye_L_mc").FirstOrDefault(); 
        ChangeableSprite eyeR = changeableSprites.Where(item => item.name == "eye_R_mc").FirstOrDefault();
        // Both eyes share one random rate so they blink in step; each bunny instance gets its own
        // rate between 2 and 4.
        float blinkFramerate = UnityEngine.Random.Range(2f, 4f);
        eyeL.AddNewAnimation("blink", 0, 3, blinkFramerate, WrapMode.PingPong);
        eyeR.AddNewAnimation("blink", 0, 3, blinkFramerate, WrapMode.PingPong);
        eyeL.AddNewAnimation("scared", 4, 4, 0, WrapMode.ClampForever);
        eyeR.AddNewAnimation("scared", 4, 4, 0, WrapMode.ClampForever);
        eyeL.AddNewAnimation("dead", 5, 5, 0, WrapMode.ClampForever);
        eyeR.AddNewAnimation("dead", 5, 5, 0, WrapMode.ClampForever);
        eyeL.AddNewAnimation("closed", 6, 6, 0, WrapMode.ClampForever);
        eyeR.AddNewAnimation("closed", 6, 6, 0, WrapMode.ClampForever);

        // init mouth
        ChangeableSprite mouth = changeableSprites.Where(item => item.name == "mouth_mc").FirstOrDefault();
        mouth.AddNewAnimation("happy", 0, 0, 0, WrapMode.ClampForever);
        mouth.AddNewAnimation("talking", 1, 1, 0, WrapMode.ClampForever);
        mouth.AddNewAnimation("vacant", 2, 2, 0, WrapMode.ClampForever);
        // the closed mouth is the vacant frame
        mouth.AddNewAnimation("closed", 2, 2, 0, WrapMode.ClampForever);
        mouth.AddNewAnimation("scared", 3, 3, 0, WrapMode.ClampForever);
        mouth.AddNewAnimation("stunned", 4, 4, 0, WrapMode.Loop);
        mouth.AddNewAnimation("dead", 5, 5, 0, WrapMode.ClampForever);
        mouth.AddNewAnimation("cry", 6, 12, 0, WrapMode.ClampForever);

        // Each entry sets the face sprites, the body Animation clip, or both. PlayAnimation runs
        // the entry and only afterwards records its key as currentAnimation, which FixedUpdate and
        // ShakeyStance compare against.
        this.animationMacros = new Dictionary<string, Action>() {
            { "idle", delegate() {
                GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");

                GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
                this.animation.CrossFade("idle", 0.25f, PlayMode.StopAll);
                this.animation.wrapMode = WrapMode.ClampForever;
            }},
            { "falling", delegate() {
                GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");

                GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
                this.animation.CrossFade("falling", 0.2f, PlayMode.StopAll);
                this.animation.wrapMode = WrapMode.Loop;
            }},
            { "flying", delegate() {
                GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
                this.animation.Play("flying", PlayMode.StopAll);
                this.animation.wrapMode = WrapMode.Loop;
            }},
            { "hop", delegate() {
                this.animation.CrossFade("hop", 0.1f, PlayMode.StopAll);
                this.animation.wrapMode = WrapMode.Loop;
            }},
            { "hopOnTheSpot", delegate() {
                // Plays the same clip as hop, but currentAnimation becomes hopOnTheSpot, so
                // FixedUpdate's hop branch does not move the bunny.
                this.animation.CrossFade("hop", 0.1f, PlayMode.StopAll);
                this.animation.wrapMode = WrapMode.Loop;
            }},

            { "runScared", delegate() {
                this.animation.CrossFade("run_scared", 0.1f, PlayMode.StopAll);
                this.animation.wrapMode = WrapMode.Loop;
                
                GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");

                GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
            }},
            { "scared", delegate() {
                // mouth
                GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
                // eyes
                GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
            }},
            { "cry", delegate () {
                    GetChangableSprite("mouth_mc").SetCurrentAnimation("cry");

                    GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
                    GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
            }},
            { "happy", delegate() {
                GetChangableSprite("mouth_mc").SetCurrentAnimation("happy");

                GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
            }},
            { "vacant", delegate() {
                GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
                
                GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
            }},
            { "dead", delegate() {
                GetChangableSprite("mouth_mc").SetCurrentAnimation("dead");
                GetChangableSprite("eye_L_mc").SetCurrentAnimation("dead");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("dead");
                

                // deadNum picks one of the dead1 to dead3 clips from the direction of the bunny's
                // up vector, taking the horizontal flip into account: 2 when up points mostly
                // down, otherwise 1 or 3 by side. For example, up (0.7, 0.7) with localScale.x 1
                // gives 3, so the clip is dead3 and the z rotation is 270.
                int deadNum = 0;
                if(transform.up.y < 0 && Mathf.Abs(transform.up.y) > Mathf.Abs(transform.up.x)) // if up DOWN and we're mostly falling downwards
                {
                    deadNum = 2;
                }
                else if (transform.up.x > 0) // if up RIGHT
                {
                    deadNum = transform.localScale.x > 0 ? 3 : 1; // flipped?
                }
                else // if up LEFT
                {
                    deadNum = transform.localScale.x > 0 ? 1 : 3; // flipped?
                }


                // Every branch above assigns 1, 2 or 3, so a case below always replaces this
                // value. The sign of localScale.x mirrors the angle for a flipped bunny; for
                // example, case 1 with scale.x -1 gives -90.
                Vector3 newEulers = Vector3.up;
                switch(deadNum)
                {
                    case 1:
                        newEulers = new Vector3(0, 0, 90 * Mathf.Sign(transform.localScale.x));
                        break;
                    case 2:
                        newEulers = new Vector3(0, 0, 180);
                        break;
                    case 3:
                        newEulers = new Vector3(0, 0, 270 * Mathf.Sign(transform.localScale.x));
                        break;
                }
                // StopSameLayer leaves clips on other layers playing, unlike the StopAll used by
                // the other body clips.
                animation.CrossFade("dead" + deadNum, 0.3f, PlayMode.StopSameLayer);
                StartCoroutine(BounceAndRotate(newEulers));
                transform.eulerAngles = newEulers; // immediately rotate to the marked rotation (they'll be bouncing into it, no rotation necessary)
            }}, 
            { "highwireWalk", delegate () {
                animation.Play("tightrope_calm", PlayMode.StopAll);
                animation.wrapMode = WrapMode.Loop;

                // Resets to normal speed because highwireStance sets this clip's speed to 0.
                animation["tightrope_calm"].speed = 1;

                GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
            }},
            { "juggleWalk", delegate () {
                // Blend with weight 0.5 moves both clips toward equal weight without stopping
                // other clips, so walking and juggling play together.
                animation.Blend("tightrope_calm", 0.5f); 
                animation.Blend("juggling", 0.5f);
                animation.wrapMode = WrapMode.Loop;

                animation["tightrope_calm"].speed = 1;

                GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
            }},
            { "highwireStance", delegate () {
                animation.Play("tightrope_calm", PlayMode.StopAll);
                animation.wrapMode = WrapMode.Loop;

                // Speed 0 freezes the clip so that ShakeyStance can drive its time directly.
                animation["tightrope_calm"].speed = 0;
                StartCoroutine(ShakeyStance());

                GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
            }},
            
            { "highwireWobble", delegate () {
                animation.CrossFade("tightrope_panic", 0.3f);
                animation.wrapMode = WrapMode.Loop;

                //mouth
                GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
                //eyes
                GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
            }},

            { "wobbleRecover", delegate() {
                animation.CrossFade("tightrope_calm", 0.6f);
                animation.wrapMode = WrapMode.Loop;

                GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
                GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
                // The delay matches the 0.6 s crossfade, so highwireWalk starts once the calm clip
                // has fully faded in.
                StartCoroutine(
                    UsefulRoutines.DoAfterSeconds(0.6f,
                        delegate () {
                            PlayAnimation("highwireWalk");

                        }
                    )
                );
            }},
            { "juggle", delegate () {
                animation.CrossFade("juggling", 0.3f);
                animation.wrapMode = WrapMode.Loop;
                // normalizedSpeed is measured in whole clip lengths per second, so one juggling
                // cycle takes about 0.71 s whatever the clip's length.
                animation["juggling"].normalizedSpeed = 1.4f;
            }}
            
        };
    }

    /// <summary>
    /// Bounces the animator up and down for a short time from its current height.
    /// </summary>
    /// <param name="targetEulers">Target eulers.</param>
    private IEnumerator BounceAndRotate(Vector3 targetEulers)
    {
        // Phase runs from pi/4 to just past 3pi/2 at 15 radians per second, which takes about 0.26
        // s. Height is sin(phase)/4, so the bunny starts about 0.18 above floorPosY, peaks 0.25
        // above it at pi/2 and passes back through it at pi.
        float phase = (float)(Math.PI/4); // start on the up phase
        // The reference height is captured once, so the bounce is relative to where the bunny
        // stood when the dead macro started it.
        float floorPosY = transform.position.y;

        float threeQuaterCycle = (float)(Math.PI + (Math.PI/2));

        while(phase <= threeQuaterCycle)
        {
            phase = phase + Time.deltaTime * 15;
            float newHeight = (float)Math.Sin(phase) / 4; // quarter the height of a sine wave

            // Only y changes; x and z are reread each frame, so other movement still applies.
            transform.position = new Vector3(transform.position.x, floorPosY + newHeight, transform.position.z);
            yield return null;
        }
    }

    /// <summary>
    /// Start a one-way hopping distance
    /// </summary>
    /// <param name="distance">Distance.</param>
    public void HopDistance(double distance)
    {
        HopDistance(distance, "idle");
    }

    /// <summary>
    /// Records the start point and target so that FixedUpdate can end the hop. For example,
    /// distance 3.5 at hopSpeed 1.75 ends after about 2 s and then plays distanceCompleteAnimation.
    /// </summary>
    public void HopDistance(double distance, string distanceCompleteAnimation) 
    {
        onDistanceCompleteAnimation = distanceCompleteAnimation;
        isHoppingDistance = true;
        distanceToHop = (float)distance;
        distanceStartPosition = transform.position;
        PlayAnimation("hop");
    }

    void FixedUpdate()
    {
        // Moves along world x in the facing direction; faceRight comes from the base class, which
        // also mirrors the sprite.
        if(currentAnimation == "hop")
        {
            // face the way we're going
            // hop always goes in the direction the bunny is facing
            transform.position += Vector3.right * (faceRight ? 1 : -1) * hopSpeed * Time.deltaTime;

            if(isHoppingDistance)
            {
                // Uses straight-line distance from the start point, so any vertical movement also
                // counts toward distanceToHop.
                if(Mathf.Abs((distanceStartPosition-transform.position).magnitude) >= distanceToHop)
                {
                    isHoppingDistance = false;
                    PlayAnimation(onDistanceCompleteAnimation);
                }
            }
        }
        else
        {
            // Any other animation cancels a pending distance hop, so the completion animation is
            // never played.
            if(isHoppingDistance)
                isHoppingDistance = false;
        }

        if(currentAnimation == "runScared")
        {
            // face the way we're going
            // hop always goes in the direction the bunny is facing
            transform.position += Vector3.right * (faceRight ? 1 : -1) * runSpeed * Time.deltaTime;
        }

        // Walks at 1 unit per second and turns round once within 0.5 units of the beam ahead. The
        // turn flips faceRight and starts a timed wobble.
        if(currentAnimation == "highwireWalk" || currentAnimation == "juggleWalk")
        {
            transform.position += Vector3.right * (faceRight ? 1 : -1) * 1f * Time.deltaTime;

            if(transform.position.x + 0.5f >= Highwire.instance.rightBeam.position.x && faceRight)
            {
                faceRight = false;
                PlayAnimation("highwireWobble");
                timedWobble = true;
            }
            else if(transform.position.x - 0.5f <= Highwire.instance.leftBeam.position.x && !faceRight)
            {
                faceRight = true;
                PlayAnimation("highwireWobble");
                timedWobble = true;
            }
        }
        else if(currentAnimation == "highwireWobble" && timedWobble)
        {
            // For highwireWobbleDuration seconds, drifts at 0.1 units per second against the new
            // facing, back toward the beam just turned from.
            if(highwireWobbleTimer < highwireWobbleDuration)
            {
                highwireWobbleTimer = highwireWobbleTimer + Time.deltaTime;
                transform.position += Vector3.right * (faceRight ? -1 : 1) * 0.1f * Time.deltaTime;
            }
            else
            {
                // The timer and flag are reset here so that the next beam turn times a fresh 1.5 s
                // wobble.
                timedWobble = false;
                highwireWobbleTimer = 0;

                // Repeats the wobbleRecover steps inline, then sets the happy mouth when
                // highwireWalk resumes 0.6 s later. During the fade, currentAnimation stays
                // highwireWobble, and with timedWobble false this branch does nothing.
                animation.CrossFade("tightrope_calm", 0.6f);

                GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
                GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
                GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
                StartCoroutine(
                    UsefulRoutines.DoAfterSeconds(0.6f,
                        delegate () {
                            GetChangableSprite("mouth_mc").SetCurrentAnimation("happy");
                            PlayAnimation("highwireWalk");
                        }
                    )
                );
            }
        }
    }

    private IEnumerator ShakeyStance()
    {
        // PlayAnimation sets currentAnimation only after the macro that starts this coroutine
        // returns, so checking before this first yield would see the previous animation and exit
        // at once.
        yield return null; // skip until after tightrope_calm is playing at all
        while(currentAnimation == "highwireStance")
        {
            // Each sway picks a target clip time between -0.05 and 0.05 and a duration between
            // 0.15 and 0.4 s.
            float smallRand = -.05f + UnityEngine.Random.value * .1f;
            float startAnimationTime = animation["tightrope_calm"].time; // save before we set speed to 0

            float duration = UnityEngine.Random.Range(0.15f, 0.4f);
            float t = 0;
            // For example, duration 0.2 with 0.02 s frames adds 0.1 per frame and reaches the
            // target in 10 frames. A sway in progress finishes even if the animation changes; the
            // outer check ends the loop afterwards.
            while (t < 1)
            {
                // t is divided by duration, so the lerp covers duration seconds.
                t += Time.deltaTime / duration;
                animation["tightrope_calm"].time = Mathf.Lerp(startAnimationTime, smallRand, t);
                yield return null;
            }
        }
    }
}
