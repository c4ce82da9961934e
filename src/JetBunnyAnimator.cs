/*
 * Sets up the jet bunny's sprite parts and body clip layers once, then drives each of its looks
 * through named macros. Start finds each child ChangeableSprite by its object name and registers
 * its named entries. It then puts the body clips on layers 0 and 1 with their wrap modes and fills
 * animationMacros. Each macro sets some sprite states and makes at most two clip calls, so callers
 * switch the whole character with one name. Costume macros touch only the arm, body, foot and
 * jetpack sprites, and face macros touch only the mouth and eyes, so applying one never undoes the
 * other.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class JetBunnyAnimator : CharacterAnimator
{
    /// <summary>
    /// Everything here depends on the lookups succeeding. FirstOrDefault yields null for a missing
    /// child name, so the first AddNewAnimation call on that part throws and animationMacros is
    /// never built.
    /// </summary>
    void Start()
    {
        //Set up sprite face changes
        changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();
        // Names must match the child GameObject names exactly. The strings later passed to
        // GetChangableSprite use the same names, so renaming a child means changing both places.
        ChangeableSprite eyeL =         changeableSprites.Where( item => item.name == "eye_L_mc" ).FirstOrDefault();
        ChangeableSprite eyeR =         changeableSprites.Where( item => item.name == "eye_R_mc" ).FirstOrDefault();
        ChangeableSprite armL =         changeableSprites.Where( item => item.name == "arm_L_mc" ).FirstOrDefault();
        ChangeableSprite armR =         changeableSprites.Where( item => item.name == "arm_R_mc" ).FirstOrDefault();
        ChangeableSprite body =         changeableSprites.Where( item => item.name == "body_mc" ).FirstOrDefault();
        ChangeableSprite footL =        changeableSprites.Where( item => item.name == "foot_L_mc" ).FirstOrDefault();
        ChangeableSprite footR =        changeableSprites.Where( item => item.name == "foot_R_mc" ).FirstOrDefault();
        ChangeableSprite jetpack =      changeableSprites.Where( item => item.name == "jetpack_mc" ).FirstOrDefault();



        //costumes
        armL        .AddNewAnimation( "costume1", 0, 0, 0, WrapMode.ClampForever );
        // All six costume parts register the same two entries with matching numbers, so the
        // costume macros can switch them together. A new part needs a line in both blocks and in
        // both costume macros.
        armR        .AddNewAnimation( "costume1", 0, 0, 0, WrapMode.ClampForever );
        body        .AddNewAnimation( "costume1", 0, 0, 0, WrapMode.ClampForever );
        footL       .AddNewAnimation( "costume1", 0, 0, 0, WrapMode.ClampForever );
        footR       .AddNewAnimation( "costume1", 0, 0, 0, WrapMode.ClampForever );
        jetpack     .AddNewAnimation( "costume1", 0, 0, 0, WrapMode.ClampForever );
        
        // costume2 differs from costume1 only in passing 1 instead of 0 as its first two numbers.
        armL        .AddNewAnimation( "costume2", 1, 1, 0, WrapMode.ClampForever );
        armR        .AddNewAnimation( "costume2", 1, 1, 0, WrapMode.ClampForever );
        body        .AddNewAnimation( "costume2", 1, 1, 0, WrapMode.ClampForever );
        footL       .AddNewAnimation( "costume2", 1, 1, 0, WrapMode.ClampForever );
        footR       .AddNewAnimation( "costume2", 1, 1, 0, WrapMode.ClampForever );
        jetpack     .AddNewAnimation( "costume2", 1, 1, 0, WrapMode.ClampForever );

        
        //mouth
        ChangeableSprite mouth =        changeableSprites.Where( item => item.name == "mouth_mc" ).FirstOrDefault();
        // talk is the only mouth entry that spans a range (0 to 23) and the only one that loops.
        // Every other mouth entry repeats one number twice and uses ClampForever.
        mouth.AddNewAnimation( "talk", 0, 23, 0, WrapMode.Loop );
        mouth.AddNewAnimation( "closed", 24, 24, 0, WrapMode.ClampForever );
        mouth.AddNewAnimation( "stunned", 25, 25, 0, WrapMode.ClampForever );
        mouth.AddNewAnimation( "sad", 26, 26, 0, WrapMode.ClampForever );
        mouth.AddNewAnimation( "tired", 27, 27, 0, WrapMode.ClampForever );
        mouth.AddNewAnimation( "happy", 28, 28, 0, WrapMode.ClampForever );
        
        mouth.AddNewAnimation( "alert", 30, 30, 0, WrapMode.ClampForever );
        mouth.AddNewAnimation( "angry", 31, 31, 0, WrapMode.ClampForever );
        
        mouth.AddNewAnimation( "happy_win", 32, 32, 0, WrapMode.ClampForever );
        mouth.AddNewAnimation( "scared", 33, 33, 0, WrapMode.ClampForever );
        
        
        //Eyes
        eyeL.AddNewAnimation( "open", 0, 0, 0, WrapMode.ClampForever );
        // blink is the only eye entry with a range (0 to 3), a nonzero third argument and
        // PingPong. The idle and fall macros select it.
        eyeL.AddNewAnimation( "blink", 0, 3, 4, WrapMode.PingPong );
        eyeL.AddNewAnimation( "squint", 4, 4, 0, WrapMode.ClampForever );

        eyeL.AddNewAnimation( "alert", 5, 5, 0, WrapMode.ClampForever );
        eyeL.AddNewAnimation( "angry", 6, 6, 0, WrapMode.ClampForever );
        
        eyeL.AddNewAnimation( "happy_win", 7, 7, 0, WrapMode.ClampForever );
        eyeL.AddNewAnimation( "stunned", 8, 8, 0, WrapMode.ClampForever );
        eyeL.AddNewAnimation( "sad", 9, 9, 0, WrapMode.ClampForever );
        eyeL.AddNewAnimation( "tired", 10, 10, 0, WrapMode.ClampForever );
        eyeL.AddNewAnimation( "closed", 11, 11, 0, WrapMode.ClampForever );

        eyeL.AddNewAnimation( "happy_hero", 12, 12, 0, WrapMode.ClampForever );
        eyeL.AddNewAnimation( "scared", 13, 13, 0, WrapMode.ClampForever );
        
        
        // The right eye copies the left eye's list entry for entry, so every face macro can set
        // both eyes to the same name. Keep the two lists identical when adding an expression.
        eyeR.AddNewAnimation( "open", 0, 0, 0, WrapMode.ClampForever );
        eyeR.AddNewAnimation( "blink", 0, 3, 4, WrapMode.PingPong );
        eyeR.AddNewAnimation( "squint", 4, 4, 0, WrapMode.ClampForever );

        eyeR.AddNewAnimation( "alert", 5, 5, 0, WrapMode.ClampForever );
        eyeR.AddNewAnimation( "angry", 6, 6, 0, WrapMode.ClampForever );

        eyeR.AddNewAnimation( "happy_win", 7, 7, 0, WrapMode.ClampForever );
        eyeR.AddNewAnimation( "stunned", 8, 8, 0, WrapMode.ClampForever );
        eyeR.AddNewAnimation( "sad", 9, 9, 0, WrapMode.ClampForever );
        eyeR.AddNewAnimation( "tired", 10, 10, 0, WrapMode.ClampForever );
        eyeR.AddNewAnimation( "closed", 11, 11, 0, WrapMode.ClampForever );

        eyeR.AddNewAnimation( "happy_hero", 12, 12, 0, WrapMode.ClampForever );
        eyeR.AddNewAnimation( "scared", 13, 13, 0, WrapMode.ClampForever );

        // idle and alert sit on layer 0. The mood and motion clips below sit on layer 1, which the
        // legacy Animation system weights ahead of layer 0, so they override the base pose while
        // they play.
        animation["idle"].layer = 0;
        animation["idle"].wrapMode = WrapMode.Loop;
        
        animation["alert"].layer = 0;
        // ClampForever holds alert on its last frame after it ends, until another macro replaces
        // it.
        animation["alert"].wrapMode = WrapMode.ClampForever;
        
        animation["tired"].layer = 1;
        animation["tired"].wrapMode = WrapMode.Loop;
        
        animation["happy_win"].layer = 1;
        animation["happy_win"].wrapMode = WrapMode.Loop;
        
        animation["onfire"].layer = 1;
        animation["onfire"].wrapMode = WrapMode.Loop;
        
        animation["fly"].layer = 1;
        animation["fly"].wrapMode = WrapMode.Loop;
        
        animation["fall"].layer = 1;
        animation["fall"].wrapMode = WrapMode.Loop;
        
        animation["land"].layer = 1;
        animation["land"].wrapMode = WrapMode.Once;
        // Layer 1 weights are served first. At 0.75, land leaves 0.25 for layer 0, so idle still
        // shows through during the landing.
        animation["land"].weight = 0.75f;
        
        // Keys are the names callers request. Some differ from the clip they use: shocked plays
        // the scared clip, and onFire crossfades onfire.
        animationMacros = new Dictionary<string, System.Action>()
        {
            {"idle", () =>
                {
                    // StopSameLayer stops alert on layer 0 but leaves any layer 1 clip, such as
                    // fly, still running.
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "closed" );
                    GetChangableSprite( "eye_L_mc" ).SetCurrentAnimation( "blink" );
                    GetChangableSprite( "eye_R_mc" ).SetCurrentAnimation( "blink" );
                    animation.Play( "idle", PlayMode.StopSameLayer );
                }
            },
            {"talk", () =>
                {
                    // talk changes only the mouth, so it sits on top of whatever eyes and body
                    // clip the previous macro left.
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "talk" );
                }
            },
            {"alert", () =>
                {
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "alert" );
                    GetChangableSprite( "eye_L_mc" ).SetCurrentAnimation( "alert" );
                    GetChangableSprite( "eye_R_mc" ).SetCurrentAnimation( "alert" );
                    // CrossFade brings alert in over half a second and fades out the other layer 0
                    // clips, such as idle.
                    animation.CrossFade( "alert", 0.5f );
                }
            },
            {"tired", () =>
                {
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "tired" );
                    GetChangableSprite( "eye_L_mc" ).SetCurrentAnimation( "tired" );
                    GetChangableSprite( "eye_R_mc" ).SetCurrentAnimation( "tired" );
                    animation.CrossFade( "tired", 0.25f );
                }
            },
            {"shocked", () =>
                {
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "scared" );
                    GetChangableSprite( "eye_L_mc" ).SetCurrentAnimation( "scared" );
                    GetChangableSprite( "eye_R_mc" ).SetCurrentAnimation( "scared" );
                    animation.Play( "scared", PlayMode.StopSameLayer );
                }
            },
            {"sad", () =>
                {
                    // sad and happy change only the face sprites and leave every body clip as it
                    // was.
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "sad" );
                    GetChangableSprite( "eye_L_mc" ).SetCurrentAnimation( "sad" );
                    GetChangableSprite( "eye_R_mc" ).SetCurrentAnimation( "sad" );
                }
            },
            {"happy", () =>
                {
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "happy" );
                    GetChangableSprite( "eye_L_mc" ).SetCurrentAnimation( "happy_hero" );
                    GetChangableSprite( "eye_R_mc" ).SetCurrentAnimation( "happy_hero" );
                }
            },
            {"happy_win", () =>
                {
                    // Eyes are closed for this pose. The looping layer 1 happy_win clip crossfades
                    // in over 0.3 seconds.
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "happy_win" );
                    GetChangableSprite( "eye_L_mc" ).SetCurrentAnimation( "closed" );
                    GetChangableSprite( "eye_R_mc" ).SetCurrentAnimation( "closed" );
                    animation.CrossFade( "happy_win", 0.3f );
                }
            },
            {"stare", () =>
                {
                    // stare only closes the mouth; eyes and clips are left unchanged.
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "closed" );
                }
            },
            {"onFire", () =>
                {
                    // onFire uses the scared face, the same as shocked, but crossfades the onfire
                    // clip on layer 1.
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "scared" );
                    GetChangableSprite( "eye_L_mc" ).SetCurrentAnimation( "scared" );
                    GetChangableSprite( "eye_R_mc" ).SetCurrentAnimation( "scared" );
                    animation.CrossFade( "onfire", 0.1f );
                }
            },
            {"fly", () =>
                {
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "closed" );
                    GetChangableSprite( "eye_L_mc" ).SetCurrentAnimation( "open" );
                    GetChangableSprite( "eye_R_mc" ).SetCurrentAnimation( "open" );
                    animation.CrossFade( "fly", 0.1f );
                }
            },
            {"fall", () =>
                {
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "closed" );
                    GetChangableSprite( "eye_L_mc" ).SetCurrentAnimation( "blink" );
                    GetChangableSprite( "eye_R_mc" ).SetCurrentAnimation( "blink" );
                    animation.CrossFade( "fall", 0.1f );
                }
            },
            {"land", () =>
                {
                    // Play stops other layer 1 clips such as fly or fall and starts the one-shot
                    // land. CrossFade raises idle on layer 0 over 0.16 seconds, so idle remains
                    // once land ends.
                    GetChangableSprite( "mouth_mc" ).SetCurrentAnimation( "closed" );
                    animation.Play( "land", PlayMode.StopSameLayer );
                    animation.CrossFade( "idle", 0.16f );
                }
            },
            {"hidden", () =>
                {
                    // StopAll halts clips on both layers. LionAnimator's fight routine pairs this
                    // with a later idle call to bring the bunny back.
                    animation.Play( "hidden", PlayMode.StopAll );
                }
            },
            {"costume1", () =>
                {
                    GetChangableSprite( "arm_L_mc" ).SetCurrentAnimation( "costume1" );
                    GetChangableSprite( "arm_R_mc" ).SetCurrentAnimation( "costume1" );
                    GetChangableSprite( "body_mc" ).SetCurrentAnimation( "costume1" );
                    GetChangableSprite( "foot_L_mc" ).SetCurrentAnimation( "costume1" );
                    GetChangableSprite( "foot_R_mc" ).SetCurrentAnimation( "costume1" );
                    GetChangableSprite( "jetpack_mc" ).SetCurrentAnimation( "costume1" );
                    
                }
            },
            {"costume2", () =>
                {
                    GetChangableSprite( "arm_L_mc" ).SetCurrentAnimation( "costume2" );
                    GetChangableSprite( "arm_R_mc" ).SetCurrentAnimation( "costume2" );
                    GetChangableSprite( "body_mc" ).SetCurrentAnimation( "costume2" );
                    GetChangableSprite( "foot_L_mc" ).SetCurrentAnimation( "costume2" );
                    GetChangableSprite( "foot_R_mc" ).SetCurrentAnimation( "costume2" );
                    GetChangableSprite( "jetpack_mc" ).SetCurrentAnimation( "costume2" );
                    
                }
            },
            
        };
        
        // Starts in the idle look once every sprite entry, clip layer and macro above is in place.
        PlayAnimation( "idle" );
    }
}
