/*
 * Makes the loading eyes blink. Start finds the loading_eyes child, registers a looping blink
 * entry on it and maps the blink macro to that entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LoadingAnimator : CharacterAnimator
{
    void Start()
    {
        //Set up sprite face changes
        changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();
        ChangeableSprite loading_eyes =         changeableSprites.Where( item => item.name == "loading_eyes" ).FirstOrDefault();
        
        // Registered with Loop rather than the PingPong the character blinks use, spanning 0 to 5.
        loading_eyes.AddNewAnimation( "blink", 0, 5, 2, WrapMode.Loop );
        
        animationMacros = new Dictionary<string, System.Action>()
        {
            {"blink", () =>
                {
                    GetChangableSprite( "loading_eyes" ).SetCurrentAnimation( "blink" );
                }
            },
            
        };
    }
}
