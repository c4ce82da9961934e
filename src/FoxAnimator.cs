/*
 * Drives a fox character built from child ChangeableSprite parts (eyes, mouth, arms, body, hat),
 * each given named frame animations in Start. Start also fills animationMacros, a table of named
 * delegates. Some macros only swap sprite frames (costume, expression, poses), so they can be
 * combined with others that also drive the legacy Animation component. FixedUpdate moves the fox
 * sideways while currentAnimation is one of the walking macro names. Footstep sounds come from a
 * shared audio source found by scene path.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class FoxAnimator : CharacterAnimator {
	
	/// <summary>
	/// Horizontal speed in units per second; with a 0.02 s physics step each FixedUpdate moves 0.04
	/// units.
	/// </summary>
	private float walkSpeed = 2f;
	public AudioClip[] footstepSounds;
	/// <summary>
	/// Toggles on each footstep so consecutive steps alternate between the two clips.
	/// </summary>
	private bool altFoot = false;
	private AudioSource sfxSource;
	
	void OnSpawn () {
		PlayAnimation("idle");
	}
	
	// Use this for initialization
	void Start () {

		// Requires an object at hierarchy path "Audio/SFX" with an AudioSource; otherwise Find
		// returns null and this line throws.
		sfxSource = GameObject.Find("Audio/SFX").GetComponent<AudioSource>();
		
		changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();
		
		// Both eyes get identical animation names so every eye macro can set them in lockstep.
		var eyeL = changeableSprites.Where(item => item.name == "eye_L_mc").FirstOrDefault();
		var eyeR = changeableSprites.Where(item => item.name == "eye_R_mc").FirstOrDefault();

		eyeL.AddNewAnimation("blink", 0, 2, 3f, WrapMode.PingPong);
		eyeR.AddNewAnimation("blink", 0, 2, 3f, WrapMode.PingPong);
		eyeL.AddNewAnimation("wide", 3);
		eyeR.AddNewAnimation("wide", 3);
		eyeL.AddNewAnimation("closed", 4);
		eyeR.AddNewAnimation("closed", 4);
		eyeL.AddNewAnimation("glare", 5, 11);
		eyeR.AddNewAnimation("glare", 5, 11);
		eyeL.AddNewAnimation("squint", 12, 21);
		eyeR.AddNewAnimation("squint", 12, 21);
		eyeL.AddNewAnimation("angry", 22);
		eyeR.AddNewAnimation("angry", 22);

		var mouth = changeableSprites.Where(item => item.name == "mouth_mc").FirstOrDefault();

		// Mouth, arm, body and hat parts get single-frame poses only; macros switch between them
		// by name.
		mouth.AddNewAnimation("open", 0);
		mouth.AddNewAnimation("furious", 1);
		mouth.AddNewAnimation("normal", 2);
		mouth.AddNewAnimation("angry", 3);

		var armL = changeableSprites.Where(item => item.name == "arm_L_mc").FirstOrDefault();
		var armR = changeableSprites.Where(item => item.name == "arm_R_mc").FirstOrDefault();

		armL.AddNewAnimation("folded", 0);
		armL.AddNewAnimation("book", 1);
		armL.AddNewAnimation("openHand", 2);
		armL.AddNewAnimation("straight", 3);
		
		// The right arm has only two poses, so no macro asks it for "folded", "book" or
		// "straight".
		armR.AddNewAnimation("caneGrip", 0);
		armR.AddNewAnimation("openHand", 1);
		
		var body = changeableSprites.Where(item => item.name == "body_mc").FirstOrDefault();
		var hat = changeableSprites.Where(item => item.name == "hat_mc").FirstOrDefault();

		body.AddNewAnimation("normal", 0);
		body.AddNewAnimation("apron", 1);
		hat.AddNewAnimation("normal", 0);
		hat.AddNewAnimation("flatCap", 1);
			
		// Macros that call Play with PlayMode.StopAll replace any running clip, while sprite-only
		// macros leave the current clip playing.
		animationMacros = new Dictionary<string, Action>{

			{"idle", delegate() {
				GetChangableSprite("arm_L_mc").SetCurrentAnimation("folded");
				// ClampForever holds the last frame of idle instead of looping it.
				animation.Play("idle", PlayMode.StopAll);
				animation.wrapMode = WrapMode.ClampForever;
			}},
			{"normalCostume", delegate() {
				GetChangableSprite("body_mc").SetCurrentAnimation("normal");
				GetChangableSprite("hat_mc").SetCurrentAnimation("normal");
			}},
			{"clerkCostume", delegate() {
				GetChangableSprite("body_mc").SetCurrentAnimation("apron");
				GetChangableSprite("hat_mc").SetCurrentAnimation("flatCap");
			}},
			{"normalExpression", delegate() {
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				GetChangableSprite("mouth_mc").SetCurrentAnimation("normal");
			}},
			{"evilTalk", delegate() {
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("squint");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("squint");
				GetChangableSprite("mouth_mc").SetCurrentAnimation("normal");
				animation.Play("talk", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;
			}},
			{"talk", delegate() {
				animation.Play("talk", PlayMode.StopAll);
				GetChangableSprite("mouth_mc").SetCurrentAnimation("normal");
				animation.wrapMode = WrapMode.Loop;
			}},
			{"angryTalk", delegate() {
				animation.Play("talk", PlayMode.StopAll);
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("angry");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("angry");
				GetChangableSprite("mouth_mc").SetCurrentAnimation("furious");	
				animation.wrapMode = WrapMode.Loop;
			}},
			{"lookForward", delegate() {
				animation.Play("eyes_right", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;
			}},
			{"walk", delegate() {
				GetChangableSprite("arm_L_mc").SetCurrentAnimation("straight");
				GetChangableSprite("arm_R_mc").SetCurrentAnimation("caneGrip");
				animation.Play("walk", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;
			}},
			{"walkTalk", delegate() {
				GetChangableSprite("arm_L_mc").SetCurrentAnimation("straight");
				GetChangableSprite("arm_R_mc").SetCurrentAnimation("caneGrip");
				GetChangableSprite("mouth_mc").SetCurrentAnimation("normal");
				// Blend fades walk and talk both to full weight over 0.5 s without stopping
				// either, so legs and mouth move together.
				animation.Blend("walk", 1.0f, 0.5f);
				animation.Blend("talk", 1.0f, 0.5f);
				animation.wrapMode = WrapMode.Loop;
			}},
			{"read", delegate() {
				GetChangableSprite("arm_L_mc").SetCurrentAnimation("book");
				GetChangableSprite("arm_R_mc").SetCurrentAnimation("caneGrip");
				GetChangableSprite("mouth_mc").SetCurrentAnimation("normal");
				animation.Play("reading", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;
			}},
			{"readOutLoud", delegate() {
				GetChangableSprite("arm_L_mc").SetCurrentAnimation("book");
				GetChangableSprite("arm_R_mc").SetCurrentAnimation("caneGrip");
				GetChangableSprite("mouth_mc").SetCurrentAnimation("normal");	
				// Reading and talking each fade to half weight over 0.5 s, mixing the two clips
				// rather than replacing one.
				animation.Blend("reading", 0.5f, 0.5f);
				animation.Blend("talk", 0.5f, 0.5f);
				animation.wrapMode = WrapMode.Loop;
			}},
			{"showBizWalk", delegate() {
				GetChangableSprite("arm_L_mc").SetCurrentAnimation("openHand");
				GetChangableSprite("arm_R_mc").SetCurrentAnimation("caneGrip");
				animation.Play("ta_da_walk", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;
			}},
			{"jump", delegate() {
				animation.Play("ta_da", PlayMode.StopAll);
				animation.wrapMode = WrapMode.ClampForever;
			}},
			
			{"foldArmsPose", delegate() {
				GetChangableSprite("arm_L_mc").SetCurrentAnimation("folded");
			}},
			{"taDaPose", delegate() {
				GetChangableSprite("arm_L_mc").SetCurrentAnimation("openHand");
				GetChangableSprite("arm_R_mc").SetCurrentAnimation("caneGrip");
				GetChangableSprite("mouth_mc").SetCurrentAnimation("open");
			}},
			{"squint", delegate() {
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("squint");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("squint");
			}},
			{"glare", delegate() {
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("glare");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("glare");
			}},
			{"openMouth", delegate() {
				GetChangableSprite("mouth_mc").SetCurrentAnimation("open");
			}},
			{"normalMouth", delegate() {
				GetChangableSprite("mouth_mc").SetCurrentAnimation("normal");
			}},
			{"angry", delegate() {
				GetChangableSprite("mouth_mc").SetCurrentAnimation("angry");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("angry");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("angry");
				GetChangableSprite("arm_L_mc").SetCurrentAnimation("folded");
				// Angry plays once and holds; laugh and tiedUp loop.
				animation.Play("angry", PlayMode.StopAll);
				animation.wrapMode = WrapMode.ClampForever;
			}},
			{"laugh", delegate() {
				animation.Play("laugh", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;
				GetChangableSprite("arm_L_mc").SetCurrentAnimation("folded");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("closed");
				GetChangableSprite("mouth_mc").SetCurrentAnimation("open");
			}},
			{"tiedUp", delegate() {
				animation.Play("angry_cannon", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;
				GetChangableSprite("mouth_mc").SetCurrentAnimation("furious");
			}},
			{"hidden", delegate() {
				animation.Play("hidden", PlayMode.StopAll);
				animation.wrapMode = WrapMode.ClampForever;
			}}
		};

		// Expression runs first because idle sets only the left arm and the clip, so the eyes keep
		// blinking and the mouth stays normal.
		PlayAnimation("normalExpression");
		PlayAnimation("idle");
	}


	void FixedUpdate() {
		// Only these three macro names move the transform; the walk clips themselves are not
		// relied on for travel.
		if(currentAnimation == "showBizWalk" || currentAnimation == "walk" || currentAnimation == "walkTalk") {
			// faceRight true gives +1 and false gives -1, so the fox moves toward the side it
			// faces.
			this.transform.position += Vector3.right * ((faceRight == true)?1:-1) * walkSpeed * Time.deltaTime;
		}

	}
		
	public void PlayFootstepSound() {
		// footstepSounds needs at least two clips; altFoot starts false, so the first step plays
		// index 1, then index 0.
		sfxSource.PlayOneShot(footstepSounds[((altFoot == true)?0:1)]);
		altFoot = !altFoot;
	}
}
