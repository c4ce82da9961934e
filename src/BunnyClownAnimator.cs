/*
 * Drives a bunny clown's body and face. Start registers animations on the two eye sprites and the
 * mouth sprite, then fills animationMacros with named actions. Each action pairs a body clip on
 * the legacy Animation component with matching face frames. FixedUpdate moves the transform while
 * the hop, runScared and highwire macros are current. It also switches macros itself when a
 * measured hop ends or the walker reaches a highwire beam. Coroutines add a bounce on death and a
 * random shake while balancing still.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BunnyClownAnimator : CharacterAnimator {

    /// <summary>
    /// Macro that FixedUpdate plays once a HopDistance run has covered its distance.
    /// </summary>
    private string onDistanceCompleteAnimation = "idle";
	private bool isHoppingDistance;
	private float distanceToHop;
	private Vector3 distanceStartPosition;
	/// <summary>
	/// Units per second for runScared; hops use hopSpeed, which Start sets.
	/// </summary>
	private float runSpeed = 4;
	private float hopSpeed;
	private float highwireWobbleDuration = 1.5f;
	/// <summary>
	/// Seconds spent so far in a beam-triggered wobble; it is reset to 0 when the wobble ends.
	/// </summary>
	private float highwireWobbleTimer;
	/// <summary>
	/// True only for wobbles started by reaching a beam, so a highwireWobble played from elsewhere
	/// is not timed or moved by FixedUpdate.
	/// </summary>
	private bool timedWobble;

	private void OnPool() {
		StopAnimation();
	}

	private void Start() {
		hopSpeed = 1.75f;

		// The setup below needs children named eye_L_mc, eye_R_mc and mouth_mc; FirstOrDefault
		// returns null for a missing one, and the AddNewAnimation call on it then throws.
		changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();

		ChangeableSprite eyeL = changeableSprites.Where(item => item.name == "eye_L_mc").FirstOrDefault();
		ChangeableSprite eyeR = changeableSprites.Where(item => item.name == "eye_R_mc").FirstOrDefault();

		// Both eyes share one random time, so they blink in step, while separate clowns get
		// different values between 2 and 4.
		float blinkTime = Random.Range(2f, 4f);

		eyeL.AddNewAnimation("blink", 0, 3, blinkTime, WrapMode.PingPong);
		eyeR.AddNewAnimation("blink", 0, 3, blinkTime, WrapMode.PingPong);

		eyeL.AddNewAnimation("scared", 4, 4, 0, WrapMode.ClampForever);
		eyeR.AddNewAnimation("scared", 4, 4, 0, WrapMode.ClampForever);

		eyeL.AddNewAnimation("dead", 5, 5, 0, WrapMode.ClampForever);
		eyeR.AddNewAnimation("dead", 5, 5, 0, WrapMode.ClampForever);

		eyeL.AddNewAnimation("closed", 6, 6, 0, WrapMode.ClampForever);
		eyeR.AddNewAnimation("closed", 6, 6, 0, WrapMode.ClampForever);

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

        // Each key is a macro name passed to PlayAnimation. A macro that leaves a sprite alone
        // keeps that sprite's last frame.
        animationMacros = new Dictionary<string, System.Action> {
			{"idle", () => { 
				GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink"); 
				
				animation.CrossFade("idle", .25f, PlayMode.StopAll);
				animation.wrapMode = WrapMode.ClampForever;			
			}},

			{"falling", () => { 
				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared"); 
				
				animation.CrossFade("falling", .2f, PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;			
			}},

			{"flying", () => { 
				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				
				animation.Play("flying", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;			
			}},

			{"hop", () => { 
				// FixedUpdate moves the clown only while currentAnimation is "hop".
				animation.CrossFade("hop", .1f, PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;			
			}},

			{"hopOnTheSpot", () => { 
				animation.CrossFade("hop", .1f, PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;			
			}},

			{"runScared", () => { 
				animation.CrossFade("run_scared", .1f, PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;	

				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared"); 
			}},

			{"scared", () => { 
				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
			}},

			{"cry", () => { 
				GetChangableSprite("mouth_mc").SetCurrentAnimation("cry");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
			}},

			{"happy", () => { 
				GetChangableSprite("mouth_mc").SetCurrentAnimation("happy");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink"); 	
			}},

			{"vacant", () => { 
				GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
			}},


			{"dead", () => { 
				GetChangableSprite("mouth_mc").SetCurrentAnimation("dead");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("dead"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("dead"); 	

				// figure out where up is
				int resultDirection = 0;
				// Upside down is checked first: when up points down more than sideways, e.g. up =
				// (0.3, -0.9), the result is 2 and the body turns to 180 degrees.
				if(transform.up.y < 0) { 
					if(Mathf.Abs(transform.up.y) > Mathf.Abs(transform.up.x)) {
						resultDirection = 2;
					} 
				} 

				// Otherwise the side that up leans to, with the facing sign in localScale.x, picks
				// 1 or 3; e.g. up = (1, 0) with localScale.x = 1 gives 3 and 270 degrees, while
				// localScale.x = -1 gives 1 and -90.
				if(resultDirection == 0) {
					if (transform.up.x > 0) {
						resultDirection = transform.localScale.x > 0 ? 3 : 1; 
					} else {
						resultDirection = transform.localScale.x > 0 ? 1 : 3; 
					}
				}

				var targetEulers = Vector3.up;

				switch(resultDirection) {
					case 1:
						targetEulers = new Vector3(0,0,90 * Mathf.Sign(transform.localScale.x));
						break;
					case 2:
						targetEulers = new Vector3(0,0,180);
						break;
					case 3:
						targetEulers = new Vector3(0,0,270 * Mathf.Sign(transform.localScale.x));
						break;
				}

				// The clip name carries the direction, so clips dead1, dead2 and dead3 must exist.
				animation.CrossFade("dead"+resultDirection, 0.3f, PlayMode.StopSameLayer);

				StartCoroutine(BounceAndRotate(targetEulers));

				// Rotation snaps at once; BounceAndRotate only changes height.
				transform.eulerAngles = targetEulers;
			}},

			{"highwireWalk", () => { 
				animation.Play("tightrope_calm", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;	

				// Speed is reset because highwireStance sets this clip's speed to 0.
				animation["tightrope_calm"].speed = 1;

				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
			}},

			{"juggleWalk", () => { 
				// Weights of 0.5 each layer juggling over the tightrope walk; FixedUpdate moves
				// juggleWalk the same as highwireWalk.
				animation.Blend("tightrope_calm", .5f);
				animation.Blend("juggling", .5f);
				animation.wrapMode = WrapMode.Loop;	

				animation["tightrope_calm"].speed = 1;

				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
			}},

			{"highwireStance", () => { 
				animation.Play("tightrope_calm", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;			

				// Speed 0 freezes the clip so that ShakeyStance can set its time by hand.
				animation["tightrope_calm"].speed = 0;		

				StartCoroutine(ShakeyStance());

				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink"); 
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
			}},

			{"highwireWobble", () => { 
				animation.CrossFade("tightrope_panic", .3f);

				animation.wrapMode = WrapMode.Loop;	

				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
			}},

			{"wobbleRecover", () => { 
				animation.CrossFade("tightrope_calm", .6f);
				animation.wrapMode = WrapMode.Loop;	

				GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");

				// After the 0.6 second crossfade, walking resumes, and with it FixedUpdate's
				// movement.
				StartCoroutine(UsefulRoutines.DoAfterSeconds(.6f, () => {
					PlayAnimation("highwireWalk");
				}));
			}},

			{"juggle", () => { 
				animation.CrossFade("juggling", .3f);
				animation.wrapMode = WrapMode.Loop;	

				// Normalized speed is in cycles a second, so juggling runs 1.4 cycles a second
				// whatever its length.
				animation["juggling"].normalizedSpeed = 1.4f;
			}}

		};
	}

	/// <summary>
	/// Gives one short bounce: phase runs from π/4 to 3π/2 at 15 radians a second, about 0.26
	/// seconds. Height is sin(phase)/4 above the starting y, so it starts about 0.18 up, peaks at
	/// 0.25, crosses the floor at π and ends about 0.25 below it.
	/// </summary>
	private IEnumerator BounceAndRotate(Vector3 targetEulers) {

		float phase = Mathf.PI/4;
		float floorPosY = transform.position.y;
		float threeQuaterCycle = 3 * Mathf.PI/2;

		while(phase <= threeQuaterCycle) {
			phase += Time.deltaTime * 15;
			float newHeight = Mathf.Sin(phase)/4;

			transform.position = new Vector3(transform.position.x, floorPosY + newHeight, transform.position.z);
			yield return null;
		}
	}

	public void HopDistance(double distance) {
		HopDistance(distance, "idle");
	}
	/// <summary>
	/// FixedUpdate moves at hopSpeed until the straight-line distance from the start position
	/// reaches distance, then plays distanceCompleteAnimation; at 1.75 units a second, a distance
	/// of 3.5 takes about 2 seconds.
	/// </summary>
	public void HopDistance(double distance, string distanceCompleteAnimation) {
		onDistanceCompleteAnimation = distanceCompleteAnimation;
		isHoppingDistance = true;
		distanceToHop = (float) distance;
		distanceStartPosition = transform.position;
		PlayAnimation("hop");
	}

	/// <summary>
	/// Inside FixedUpdate, Time.deltaTime equals the fixed timestep, so the speeds here are units
	/// per second.
	/// </summary>
	private void FixedUpdate() {

		if(currentAnimation == "hop") {
			transform.position = transform.position + (Vector3.right * (faceRight ? 1 : -1)) * hopSpeed * Time.deltaTime;

			if(isHoppingDistance) {
				if(Mathf.Abs((distanceStartPosition - transform.position).magnitude) >= distanceToHop) {
					isHoppingDistance = false;
					PlayAnimation(onDistanceCompleteAnimation);
				}
			}
			
		} else {

			// Any other macro cancels a pending measured hop, so it cannot fire later if hop is
			// played again directly.
			if(isHoppingDistance) {
				isHoppingDistance = false;
			}

			if(currentAnimation == "runScared") {
				transform.position = transform.position + (Vector3.right * (faceRight ? 1 : -1)) * runSpeed * Time.deltaTime;

				// Returning early skips the highwire checks.
				return;
			} 

			if(currentAnimation == "highwireWalk" || currentAnimation == "juggleWalk") {



				transform.position = transform.position + (Vector3.right * (faceRight ? 1 : -1)) * 1 * Time.deltaTime;

				// The 0.5 margin turns the walker half a unit before each beam. faceRight flips
				// first, so the next walk heads away from that beam.
				if(transform.position.x + 0.5f >= Highwire.instance.rightBeam.position.x && faceRight) {
					faceRight = false;
					PlayAnimation("highwireWobble");
					timedWobble = true;
				} else if(transform.position.x - 0.5f <= Highwire.instance.leftBeam.position.x && !faceRight) {
					faceRight = true;
					PlayAnimation("highwireWobble");
					timedWobble = true;
				}
			}

			else if(currentAnimation == "highwireWobble" && timedWobble) {
				if(highwireWobbleTimer < highwireWobbleDuration) {
					highwireWobbleTimer += Time.deltaTime;

					// The drift runs opposite to the new facing at 0.1 units a second, carrying
					// the clown about 0.15 further toward the beam over 1.5 seconds.
					transform.position = transform.position + (Vector3.right * (faceRight ? -1 : 1)) * 0.1f * Time.deltaTime;
				} else {
					timedWobble = false;
					highwireWobbleTimer = 0;

					animation.CrossFade("tightrope_calm", .6f);

					GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
					GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
					GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");

					// Same recovery as wobbleRecover, but it also sets a happy mouth once walking
					// resumes.
					StartCoroutine(UsefulRoutines.DoAfterSeconds(.6f, () => {
						GetChangableSprite("mouth_mc").SetCurrentAnimation("happy");
						PlayAnimation("highwireWalk");
					}));
				}
			}
		}
	}

	private IEnumerator ShakeyStance() {

		// Waits a frame so that the first check of currentAnimation comes after the macro that
		// started the coroutine has returned.
		yield return null;

		while(currentAnimation == "highwireStance") {

			// Target clip time lies between -0.05 and 0.05. Each pass scrubs the frozen clip
			// toward a new random target over 0.15 to 0.4 seconds, which reads as a shake.
			float smallRand = -.05f + Random.value * .1f;

			float startAnimationTime = animation["tightrope_calm"].time;
			float duration = Random.Range(0.15f, 0.4f);
			float t = 0;
			
			// Each pass runs to its end, so the shake stops up to one pass after currentAnimation
			// leaves highwireStance.
			while(t < 1) {
				// t grows by deltaTime/duration, so it reaches 1 after duration seconds.
				t += Time.deltaTime / duration;

				animation["tightrope_calm"].time = Mathf.Lerp(startAnimationTime, smallRand, t);

				yield return null;
			}
		}
	}
}
