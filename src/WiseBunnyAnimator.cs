/*
 * Drives the wise bunny's idle, talk, preach, appear and hidden states. Start registers a
 * ping-pong blink on the eye_R child and builds the macros. Each macro plays its body clip with
 * StopAll, so only one clip runs at a time. idle and talk also set the eye blink; the other states
 * leave the eye as it was.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WiseBunnyAnimator : CharacterAnimator
{
    void Start()
    {
        //Set up sprite face changes
        changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();
        // If no child is named eye_R, FirstOrDefault returns null and the next line throws, so the
        // macros are never built.
        ChangeableSprite wise_bunny_head_eye_r =         changeableSprites.Where( item => item.name == "eye_R" ).FirstOrDefault();
        
        wise_bunny_head_eye_r.AddNewAnimation( "blink", 0, 3, 3, WrapMode.PingPong );
        
        animationMacros = new Dictionary<string, System.Action>()
        {
            {"idle", () =>
                {
                    GetChangableSprite( "eye_R" ).SetCurrentAnimation( "blink" );
                    animation.Play( "idle", PlayMode.StopAll );
                    animation.wrapMode = WrapMode.ClampForever;
                }
            },
            {"talk", () =>
                {
                    animation.Play( "talk", PlayMode.StopAll );
                    // talk is the only state that sets Loop; the rest use ClampForever.
                    animation.wrapMode = WrapMode.Loop;
                    GetChangableSprite( "eye_R" ).SetCurrentAnimation( "blink" );
                }
            },
            {"preach", () =>
                {
                    animation.Play( "preach", PlayMode.StopAll );
                    animation.wrapMode = WrapMode.ClampForever;
                }
            },
            {"appear", () =>
                {
                    animation.Play( "appear", PlayMode.StopAll );
                    animation.wrapMode = WrapMode.ClampForever;
                }
            },
            {"hidden", () =>
                {
                    animation.Play( "hidden", PlayMode.StopAll );
                    animation.wrapMode = WrapMode.ClampForever;
                }
            },
        };
    }
}
