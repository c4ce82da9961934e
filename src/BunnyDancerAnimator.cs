/*
 * Drives a character's body clips, face sprites and movement. Start registers frame ranges on the
 * eye and mouth sprites and fills animationMacros with named actions that set face frames and play
 * or cross-fade legacy Animation clips. FixedUpdate then moves the transform according to
 * currentAnimation: hopping, running, and walking the highwire between Highwire.instance's two
 * beams, turning with a timed wobble at each end. HopDistance arms a hop that switches to a chosen
 * animation once a distance is covered. Coroutines handle the death bounce and the twitching of
 * the frozen highwire stance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BunnyDancerAnimator : CharacterAnimator
{
	/// <summary>
	/// Played when a HopDistance hop has covered its distance; "idle" unless the caller names
	/// another.
	/// </summary>
	private string onDistanceCompleteAnimation = "idle";

	/// <summary>
	/// Set by HopDistance and cleared by FixedUpdate, either on arrival or as soon as
	/// currentAnimation is no longer "hop".
	/// </summary>
	private bool isHoppingDistance;
	private float distanceToHop;
	private Vector3 distanceStartPosition;

	/// <summary>
	/// Units per second, applied only while currentAnimation is "runScared".
	/// </summary>
	private float runSpeed = 4f;
	private float hopSpeed;

	/// <summary>
	/// Accumulates seconds of a timed wobble; reset to 0 once it reaches highwireWobbleDuration.
	/// </summary>
	private float highwireWobbleTimer;
	private float highwireWobbleDuration = 1.5f;
	/// <summary>
	/// True only for wobbles started by FixedUpdate at a beam, so a wobble played from elsewhere is
	/// never ended by the timer.
	/// </summary>
	private bool timedWobble;

	private void OnPool()
	{
		StopAnimation();
	}

	private void Start()
	{
		hopSpeed = 1.75f;
		changeableSprites = this.gameObject.GetComponentsInChildren<ChangeableSprite>();
		ChangeableSprite eye_L = changeableSprites.Where(item => item.name == "eye_L_mc").FirstOrDefault();
		ChangeableSprite eye_R = changeableSprites.Where(item => item.name == "eye_R_mc").FirstOrDefault();
		// One random rate per instance, shared by both eyes so they blink together while different
		// characters blink out of step.
		float blinkSpeed = UnityEngine.Random.Range(2f, 4f);
		// FirstOrDefault yields null when a child with that name is missing, so each of these
		// calls would then throw.
		eye_L.AddNewAnimation("blink", 0, 3, blinkSpeed, WrapMode.PingPong);
		eye_R.AddNewAnimation("blink", 0, 3, blinkSpeed, WrapMode.PingPong);
		eye_L.AddNewAnimation("scared", 4, 4, 0, WrapMode.ClampForever);
		eye_R.AddNewAnimation("scared", 4, 4, 0, WrapMode.ClampForever);
		eye_L.AddNewAnimation("dead", 5, 5, 0, WrapMode.ClampForever);
		eye_R.AddNewAnimation("dead", 5, 5, 0, WrapMode.ClampForever);
		eye_L.AddNewAnimation("closed", 6, 6, 0, WrapMode.ClampForever);
		eye_R.AddNewAnimation("closed", 6, 6, 0, WrapMode.ClampForever);
		ChangeableSprite mouth = changeableSprites.Where(item => item.name == "mouth_mc").FirstOrDefault();
		mouth.AddNewAnimation("happy", 0, 0, 0, WrapMode.ClampForever);
		mouth.AddNewAnimation("talking", 1, 1, 0, WrapMode.ClampForever);
		mouth.AddNewAnimation("vacant", 2, 2, 0, WrapMode.ClampForever);
		// the closed mouth is the vacant frame
		mouth.AddNewAnimation("closed", 2, 2, 0, WrapMode.ClampForever);
		mouth.AddNewAnimation("scared", 3, 3, 0, WrapMode.ClampForever);
		mouth.AddNewAnimation("stunned", 4, 4, 0, WrapMode.Loop);
		mouth.AddNewAnimation("dead", 5, 5, 0, WrapMode.ClampForever);
		// Frames 6 to 12 are registered with speed 0.
		mouth.AddNewAnimation("cry", 6, 12, 0f, WrapMode.ClampForever);

		// Each macro sets only what it names; "scared", "cry", "happy" and "vacant" change face
		// frames and leave the current body clip playing.
		animationMacros = new Dictionary<string, Action>
		{
			{ "idle", () =>
				{
					GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
					animation.CrossFade("idle", 0.25f, PlayMode.StopAll); 
					animation.wrapMode = WrapMode.ClampForever;
				}
			},
			{ "falling", () =>
				{
					GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
					animation.CrossFade("falling", 0.2f, PlayMode.StopAll); 
					animation.wrapMode = WrapMode.Loop;
				}
			},
			{ "fallingFast", () =>
				{
					GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
					animation.CrossFade("falling_fast", 0.2f, PlayMode.StopAll); 
					animation.wrapMode = WrapMode.Loop;
				}
			},
			{ "flying", () => 
				{
					GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
					animation.Play("flying", PlayMode.StopAll);
					animation.wrapMode = WrapMode.Loop;
				}
			},
			{ "hop", () => 
				{
					animation.CrossFade("hop", 0.1f, PlayMode.StopAll); 
					animation.wrapMode = WrapMode.Loop;
				}
			},
			{ "hopOnTheSpot", () =>
				{
					// Same clip as "hop", but FixedUpdate moves the character only when
					// currentAnimation is "hop", so this one stays in place.
					animation.CrossFade("hop", 0.1f, PlayMode.StopAll); 
					animation.wrapMode = WrapMode.Loop;
				}
			},
			{ "runScared", () =>
				{
					animation.CrossFade("run_scared", 0.1f, PlayMode.StopAll); 
					animation.wrapMode = WrapMode.Loop;
					GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
				}
			},
			{ "scared", () =>
				{
					GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
				}
			},
			{ "cry", () =>
				{
					GetChangableSprite("mouth_mc").SetCurrentAnimation("cry");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				}
			},
			{ "happy", () =>
				{
					GetChangableSprite("mouth_mc").SetCurrentAnimation("happy");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				}
			},
			{ "vacant", () =>
				{
					GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				}
			},
			{ "dead", () =>
				{
					GetChangableSprite("mouth_mc").SetCurrentAnimation("dead");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("dead");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("dead");
					
					// Picks a death clip from the current orientation. Example: transform.up = (0,
					// -1, 0) has y < 0 and |y| > |x|, so number 2 and a 180° roll; transform.up.x
					// > 0 with positive localScale.x gives 3 and 270°, mirrored to 1 when the
					// scale is negative.
					int animationNumber = 0;
					if(transform.up.y < 0 && Mathf.Abs(transform.up.y)>Mathf.Abs(transform.up.x)){
						animationNumber = 2;
					} else if(transform.up.x>0) {
						animationNumber = (transform.localScale.x > 0) ? 3 : 1;
					} else {
						animationNumber = (transform.localScale.x > 0) ? 1 : 3;
					}
					
					var targetEulers = Vector3.up;
					switch (animationNumber) {
						case 1:
							targetEulers = new Vector3(0f, 0f, 90f * Mathf.Sign(transform.localScale.x));
							break;
						case 2:
							targetEulers = new Vector3(0f, 0f, 180f);
							break;
						case 3:
							targetEulers = new Vector3(0f,0f, 270f*Mathf.Sign(transform.localScale.x));
							break;
					}
					
					// The clip is chosen by name, "dead1" to "dead3", matching the number computed
					// above.
					animation.CrossFade("dead"+animationNumber,0.3f,PlayMode.StopSameLayer);
					StartCoroutine(BounceAndRotate(targetEulers));
					// The rotation is set at once; the coroutine started above only moves the
					// position.
					transform.eulerAngles = targetEulers;
				}
			},
			{ "highwireWalk", () =>
				{
					animation.Play("tightrope_calm", PlayMode.StopAll);
					animation.wrapMode = WrapMode.Loop;
					animation["tightrope_calm"].speed = 1f;
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				}
			},
			{ "juggleWalk", () =>
				{
					// Both clips are blended at weight 0.5 rather than cross-faded, so walking and
					// juggling play together.
					animation.Blend("tightrope_calm", 0.5f);
					animation.Blend("juggling", 0.5f);
					animation.wrapMode = WrapMode.Loop;
					animation["tightrope_calm"].speed = 1f;
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				}
			},
			{ "highwireStance", () =>
				{
					animation.Play("tightrope_calm", PlayMode.StopAll);
					animation.wrapMode = WrapMode.Loop;
					// Speed 0 freezes the clip so that ShakeyStance can drive its time directly.
					animation["tightrope_calm"].speed = 0f;
					StartCoroutine(ShakeyStance());
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				}
			},
			{ "highwireWobble", () =>
				{
					animation.CrossFade("tightrope_panic",0.3f);
					animation.wrapMode = WrapMode.Loop;
					GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
				}
			},
			{ "wobbleRecover", () =>
				{
					animation.CrossFade("tightrope_calm", 0.6f);
					animation.wrapMode = WrapMode.Loop;
					GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
					// After the 0.6 s cross-fade has finished, hands over to the moving
					// "highwireWalk" macro.
					StartCoroutine(UsefulRoutines.DoAfterSeconds(0.6f, 
																 () => { PlayAnimation("highwireWalk"); }));
				}
			},
			{ "juggle", () => 
				{ 
					animation.CrossFade("juggling", 0.3f);
					animation.wrapMode = WrapMode.Loop;
					animation["juggling"].normalizedSpeed = 1.4f;
				}
			}
		};
	}

	/// <summary>
	/// Moves the y position along sin(phase)/4 from the starting height while phase runs from π/4
	/// past 1.5π at 15 rad per second, which is about 3.93 rad or roughly 0.26 s. It peaks 0.25
	/// above the start at π/2 and ends near 0.25 below it.
	/// </summary>
	IEnumerator BounceAndRotate(Vector3 targetEulers){
		float phase = (float)Math.PI * 0.25f;
		float floorPosY = transform.position.y;
		float threeQuaterCycle = (float)Math.PI * 1.5f;
		while(phase <= threeQuaterCycle){
			phase += Time.deltaTime * 15f;
			float newHeight = (float)Math.Sin(phase)/4f;
			transform.position = new Vector3(transform.position.x,floorPosY+newHeight,transform.position.z);
			yield return null;
		}
	}

	public void HopDistance(double distance)
	{
		HopDistance(distance, "idle");
	}

	public void HopDistance(double distance, string distanceCompleteAnimation)
	{
		onDistanceCompleteAnimation = distanceCompleteAnimation;
		isHoppingDistance = true;
		distanceToHop = (float)distance;
		distanceStartPosition = this.transform.position;
		PlayAnimation("hop");
	}
	
	/// <summary>
	/// Time.deltaTime inside FixedUpdate gives the fixed step, so speeds here are in units per
	/// second.
	/// </summary>
	private void FixedUpdate()
	{
		if (currentAnimation == "hop")
		{
			transform.position += Vector3.right * (faceRight ? 1 : -1) * hopSpeed * Time.deltaTime;
			if (isHoppingDistance)
			{
				// Example: hopSpeed 1.75 and distance 3.5 finish after about 2 seconds of hopping.
				if (Mathf.Abs((distanceStartPosition - this.transform.position).magnitude) >= distanceToHop)
				{
					isHoppingDistance = false;
					PlayAnimation(onDistanceCompleteAnimation);
				}
			}
		}
		else
		{
			// Any change away from "hop" cancels a pending distance, so
			// onDistanceCompleteAnimation is not played late.
			if (isHoppingDistance)
			{
				isHoppingDistance = false;
			}
		}
		if (currentAnimation == "runScared")
		{
			transform.position += Vector3.right * (faceRight ? 1 : -1) * runSpeed * Time.deltaTime;
		}
		if(currentAnimation == "highwireWalk" || currentAnimation == "juggleWalk"){
			transform.position += Vector3.right * (faceRight ? 1 : -1) * 1f * Time.deltaTime;
			
			// Turns 0.5 units before reaching a beam; faceRight is flipped first, so the wobble
			// drift below runs back toward that beam.
			if(transform.position.x + 0.5f >= Highwire.instance.rightBeam.position.x && faceRight){
				faceRight = false;
				PlayAnimation("highwireWobble");
				timedWobble = true;
			} else if(transform.position.x - 0.5f <= Highwire.instance.leftBeam.position.x && !faceRight){
				faceRight = true;
				PlayAnimation("highwireWobble");
				timedWobble = true;
			}
		} else if(currentAnimation == "highwireWobble"){
			if(timedWobble){
				if(highwireWobbleTimer < highwireWobbleDuration){
					highwireWobbleTimer += Time.deltaTime;
					// Drifts against the new facing at 0.1 units per second, about 0.15 units over
					// the 1.5 s wobble.
					transform.position += Vector3.right * (faceRight ? -1 : 1) * 0.1f * Time.deltaTime;
				} else {
					// Clearing timedWobble keeps this branch from restarting the recovery on every
					// step while currentAnimation stays "highwireWobble" during the 0.6 s delay.
					timedWobble = false;
					highwireWobbleTimer = 0;
					animation.CrossFade("tightrope_calm", 0.6f);
					GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
					StartCoroutine(UsefulRoutines.DoAfterSeconds(0.6f, 
																 () => { 
																	GetChangableSprite("mouth_mc").SetCurrentAnimation("happy");
																	PlayAnimation("highwireWalk"); 
																}));
				}
			}
		}
	}
	
	/// <summary>
	/// Yields once before the first check of currentAnimation, so the check runs on a later frame
	/// and not during the macro call that started it. The loop ends when currentAnimation changes.
	/// </summary>
	IEnumerator ShakeyStance(){
		yield return null;
		while(currentAnimation == "highwireStance"){
			// Target time in [-0.05, 0.05] seconds of the frozen clip, eased toward from wherever
			// the last twitch left it.
			float smallRand = -0.05f + UnityEngine.Random.value * 0.1f;
			float startAnimationTime = animation["tightrope_calm"].time;
			float duration = UnityEngine.Random.Range(0.15f,0.4f);
			float t=0f;
			// A twitch already under way runs to completion even if the animation changes
			// meanwhile.
			while(t < 1){
				// t reaches 1 after the chosen duration, so each twitch lasts that many seconds.
				t += Time.deltaTime/duration;
				animation["tightrope_calm"].time = Mathf.Lerp(startAnimationTime,smallRand,t);
				yield return null;
			}
		}
	}
}
