/*
 * Builds a bunny character from named child sprites (body, eyes, ears, mouth) and a legacy
 * Animation component, and moves it according to the last named animation. Start rolls random
 * costume frames, registers each part's sprite animations, and fills animationMacros with named
 * actions that set sprite states and crossfade body clips. FixedUpdate reads currentAnimation
 * every physics step to move the bunny: hopping, running, or pacing a highwire. HopDistance arms a
 * distance-limited hop that FixedUpdate ends. The coroutines handle the death bounce and the
 * frozen, shaking highwire stance.
 */
using UnityEngine;
using UsefulFunctions;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class BunnyAnimator : CharacterAnimator {
	/// <summary>
	/// Start enables entry 0 or 1 with about a 10% chance when random costume pieces are on, so it
	/// needs at least two renderers.
	/// </summary>
	public Renderer[] blackEyes;

	/// <summary>
	/// Forces body frame 6, which the random roll never picks because Random.Range(0, 6) on ints
	/// yields 0 to 5.
	/// </summary>
	public bool isCannonBunny;

	/// <summary>
	/// Hop-distance state written by HopDistance and read by FixedUpdate; distance is measured in a
	/// straight line from distanceStartPosition.
	/// </summary>
	bool isHoppingDistance = false;
	float distanceToHop;
	Vector3 distanceStartPosition;

	public bool _randomCostumePieces = true;
	public bool randomCostumePieces { get { return _randomCostumePieces; } set { _randomCostumePieces = value; } }

	/// <summary>
	/// Name played once a distance-limited hop has covered its distance.
	/// </summary>
	string onDistanceCompleteAnimation = "idle";

	/// <summary>
	/// Units per second for runScared and hop; hopSpeed is only assigned in Start, so it is zero
	/// until Start has run.
	/// </summary>
	float runSpeed = 4f, hopSpeed;

	//highwire
	float highwireWobbleTimer = 0f, highwireWobbleDuration = 1.5f;
	/// <summary>
	/// Set when a beam turn starts a wobble; while true, FixedUpdate counts highwireWobbleTimer up
	/// to highwireWobbleDuration and then returns to walking.
	/// </summary>
	bool timedWobble = false;

	void OnPool() {
		StopAnimation();
	}

	// Use this for initialization
	void Start () {
		// Parts below are found by GameObject name with FirstOrDefault, so a missing part gives
		// null and the next AddNewAnimation call throws.
		this.changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();

		//bunny type
		int bunnyAnimNum = 0;
		if (isCannonBunny) {
			bunnyAnimNum = 6;
		}
		else {
			// With random pieces off, a non-cannon bunny keeps body frame 0 and no black eye.
			if (_randomCostumePieces) {
				bunnyAnimNum = Random.Range(0, 6);

				if (Random.value > .9) {
					blackEyes[Random.Range(0, 2)].enabled = true;
				}
			}
		}

		var body = changeableSprites.Where(item => item.name == "body_mc").FirstOrDefault();
		// Start and end frame are the same, so "idle" on the body is one static costume frame.
		body.AddNewAnimation("idle", bunnyAnimNum, bunnyAnimNum, 0, WrapMode.ClampForever);
		body.SetCurrentAnimation("idle");

		hopSpeed = 1.75f;

		//eyes
		var eye_L = changeableSprites.Where(item => item.name == "eye_L_mc").FirstOrDefault();
		var eye_R = changeableSprites.Where(item => item.name == "eye_R_mc").FirstOrDefault();
		// The float argument selects the float overload, giving a 2 to 4 second delay; both eyes
		// share it so they blink together.
		float blinkDelay = Random.Range(2, 4f);
		eye_L.AddNewAnimation("blink", 0, 3, blinkDelay, WrapMode.PingPong);
		eye_R.AddNewAnimation("blink", 0, 3, blinkDelay, WrapMode.PingPong);//ping pong

		eye_L.AddNewAnimation("scared", 4, 4, 0, WrapMode.ClampForever);
		eye_R.AddNewAnimation("scared", 4, 4, 0, WrapMode.ClampForever);
		eye_L.AddNewAnimation("dead", 5, 5, 0, WrapMode.ClampForever);
		eye_R.AddNewAnimation("dead", 5, 5, 0, WrapMode.ClampForever);
		eye_L.AddNewAnimation("closed", 6, 6, 0, WrapMode.ClampForever);
		eye_R.AddNewAnimation("closed", 6, 6, 0, WrapMode.ClampForever);

		//ears
		var ear_L = changeableSprites.Where(item => item.name == "ear_L_mc").FirstOrDefault();
		var ear_R = changeableSprites.Where(item => item.name == "ear_R_mc").FirstOrDefault();
		int earStraightAnimationNum = 0; int earBentBackAnimationNum = 0;
		int earAnimStart = 0;
		if (_randomCostumePieces) {
			// Each ear set is two frames, straight at the offset and bentBack at offset + 1. About
			// 5% of bunnies get a left-ear offset, 2 with 40% odds, otherwise 4.
			earAnimStart = Random.value > .95 ? (Random.value > .6 ? 2 : 4) : 0;
			// Right-ear offset is rolled separately; if the left ear got 4, a successful roll
			// always gives 2, so both ears never use set 4 together.
			int earBendbackAnimStart = Random.value > .95 ? (earAnimStart == 4 ? 2 : (Random.value > .6 ? 2 : 4)) : 0;


			earStraightAnimationNum = 0 + earAnimStart;
			earBentBackAnimationNum = 0 + earBendbackAnimStart;
		}
		ear_L.AddNewAnimation("straight", earStraightAnimationNum, earStraightAnimationNum, 0, WrapMode.ClampForever);
		// earBentBackAnimationNum holds the right ear's offset, so both of ear_R's animations use
		// it.
		ear_R.AddNewAnimation("straight", 0 + earBentBackAnimationNum, 0 + earBentBackAnimationNum, 0, WrapMode.ClampForever);
		ear_L.SetCurrentAnimation("straight");
		ear_R.SetCurrentAnimation("straight");

		ear_L.AddNewAnimation("bentBack", 1 + earStraightAnimationNum, 1 + earStraightAnimationNum, 0, WrapMode.ClampForever);
		ear_R.AddNewAnimation("bentBack", 1 + earBentBackAnimationNum, 1 + earBentBackAnimationNum, 0, WrapMode.ClampForever);

		//mouth
		var mouth = changeableSprites.Where(item => item.name == "mouth_mc").FirstOrDefault();
		// This roll is not gated by _randomCostumePieces or isCannonBunny. When it hits, every
		// mouth frame shifts by 36, for example talk 0 to 23 becomes 36 to 59 and happy 35 becomes
		// 71.
		bool usingWeirdMouthSprites = Random.value > .95f;
		int weirdMouthFactor = 36;
		mouth.AddNewAnimation("talk", 0 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 23 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 0, WrapMode.Loop);
		mouth.AddNewAnimation("closed", 24 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 24 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 0, WrapMode.ClampForever);
		mouth.AddNewAnimation("scared", 25 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 25 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 0, WrapMode.ClampForever);
		mouth.AddNewAnimation("worried", 26 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 26 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 0, WrapMode.ClampForever);
		mouth.AddNewAnimation("dead", 27 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 27 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 0, WrapMode.ClampForever);
		mouth.AddNewAnimation("cry", 28 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 34 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 0, WrapMode.Loop);
		mouth.AddNewAnimation("happy", 35 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 35 + (usingWeirdMouthSprites ? weirdMouthFactor : 0), 0, WrapMode.ClampForever);

		// Macros that only set sprites (talk, scared, cry, happy, vacant) leave whatever body clip
		// is already playing untouched.
		animationMacros = new Dictionary<string, System.Action>() {
			{"idle", () => {
				GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				this.animation.CrossFade("idle", 0.25f, PlayMode.StopAll);
				this.animation.wrapMode = WrapMode.ClampForever;
			}},
			{"talk", () => {
				GetChangableSprite("mouth_mc").SetCurrentAnimation("talk");

			}},
			{"falling", () => {
				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				GetChangableSprite("ear_L_mc").SetCurrentAnimation("straight");
				GetChangableSprite("ear_R_mc").SetCurrentAnimation("straight");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
				this.animation.CrossFade("falling", 0.2f, PlayMode.StopAll);
				this.animation.wrapMode = WrapMode.Loop;
			}},
			{"flying", () => {
				GetChangableSprite("mouth_mc").SetCurrentAnimation("worried");
				GetChangableSprite("ear_L_mc").SetCurrentAnimation("bentBack");
				GetChangableSprite("ear_R_mc").SetCurrentAnimation("bentBack");
				this.animation.Play("flying", PlayMode.StopAll);
				this.animation.wrapMode = WrapMode.Loop;
			}},
			{"hop", () => {
				this.animation.CrossFade("hop", 0.1f, PlayMode.StopAll);
				this.animation.wrapMode = WrapMode.Loop;
			}},
			{"hopOnTheSpot", () => {
				this.animation.CrossFade("hop", 0.1f, PlayMode.StopAll);
				this.animation.wrapMode = WrapMode.Loop;
			}},
			{"runScared", () => {
				this.animation.CrossFade("run_scared", 0.1f, PlayMode.StopAll);
				this.animation.wrapMode = WrapMode.Loop;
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

				int upIndex = 0;
				// Picks one of the dead1 to dead3 clips from orientation. For example, up = (0.9,
				// 0.2) and localScale.x = 1 gives upIndex 3 and a target rotation of 270 degrees
				// on z. Upright with x not positive and scale positive gives 1.
				if(transform.up.y < 0 && Mathf.Abs(transform.up.y) > Mathf.Abs(transform.up.x)) upIndex = 2;
				else if(transform.up.x > 0) upIndex = transform.localScale.x > 0 ? 3 : 1;
				else upIndex = transform.localScale.x > 0 ? 1 : 3;

				Vector3 targetEulers = Vector3.up;
				switch(upIndex) {
					case 1:
						targetEulers = new Vector3(0, 0, 90 * Mathf.Sign(transform.localScale.x));
						break;
					case 2:
						targetEulers = new Vector3(0, 0, 180);
						break;
					case 3:
						targetEulers = new Vector3(0, 0, 270 * Mathf.Sign(transform.localScale.x));
						break;
				}
				animation.CrossFade("dead" + upIndex, 0.3f, PlayMode.StopSameLayer);
				StartCoroutine(BounceAndRotate(targetEulers));
				// The rotation snaps at once; BounceAndRotate changes only the y position.
				transform.eulerAngles = targetEulers;
			}},

			{"highwireWalk", () => {
				animation.Play("tightrope_calm", PlayMode.StopAll);
				animation["tightrope_calm"].speed = 1f;
				animation.wrapMode = WrapMode.Loop;
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
			}},
			{"juggleWalk", () => {
				// Blend fades each clip toward weight 0.5, so walking and juggling play mixed
				// together.
				animation.Blend("tightrope_calm", 0.5f);
				animation.Blend("juggling", 0.5f);

				animation.wrapMode = WrapMode.Loop;
				animation["tightrope_calm"].speed = 1f;
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
			}},
			{"highwireStance", () => {
				animation.Play("tightrope_calm", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Loop;
				// Speed 0 freezes the calm clip, and ShakeyStance then scrubs its time by hand.
				animation["tightrope_calm"].speed = 0f;
				StartCoroutine(ShakeyStance());
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
			}},
			{"highwireWobble", () => {
				this.animation.CrossFade("tightrope_panic", 0.3f);
				this.animation.wrapMode = WrapMode.Loop;

				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
			}},
			{"wobbleRecover", () => {
				this.animation.CrossFade("tightrope_calm", 0.6f);
				this.animation.wrapMode = WrapMode.Loop;

				GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");

				// Waits for the 0.6 s crossfade to finish, then resumes walking through the macro
				// table.
				StartCoroutine (UsefulRoutines.DoAfterSeconds (0.6f, () => {
					PlayAnimation("highwireWalk");
				}));
			}},
			{"juggle", () => {
				animation.CrossFade("juggling", 0.3f);
				animation.wrapMode = WrapMode.Loop;
				animation["juggling"].normalizedSpeed = 1.4f;
			}}
		};
	}


	IEnumerator BounceAndRotate(Vector3 targetEulers) {
		// Phase runs from π/4 to past 3π/2 at 15 radians per second, about 0.26 s. Height
		// sin(phase)/4 peaks 0.25 above the start at π/2. The last position set is near the bottom
		// of the dip, about 0.25 below the start height.
		float phase = Mathf.PI / 4;
		float floorPosY = transform.position.y;
		float threeQuaterCycle = (3 * Mathf.PI) / 2;

		while(phase <= threeQuaterCycle) {
			phase += Time.deltaTime * 15;

			float newHeight = (float)Math.Sin(phase) / 4;
			transform.position = new Vector3(transform.position.x, floorPosY + newHeight, transform.position.z);
			yield return null;
		}
		yield break;
	}

	public void HopDistance(double distance) {
		// Defaults the completion animation to "idle".
		HopDistance(distance, "idle");
	}

	public void HopDistance(double distance, string distanceCompleteAnimation) {
		this.onDistanceCompleteAnimation = distanceCompleteAnimation;
		this.isHoppingDistance = true;
		// The hop ends on the first FixedUpdate step where the covered distance is at least this
		// value. At hopSpeed 1.75, a distance of 3.5 takes about 2 s.
		this.distanceToHop = (float)distance;
		this.distanceStartPosition = transform.position;
		PlayAnimation("hop");
	}

	void FixedUpdate() {
		if(currentAnimation == "hop") {
			// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the speed is per
			// second of physics time.
			transform.position += Vector3.right * (faceRight ? 1 : -1) * hopSpeed * Time.deltaTime;

			if(isHoppingDistance) {
				float distanceSoFar = Mathf.Abs((distanceStartPosition-transform.position).magnitude);
				if(distanceSoFar >= distanceToHop) {
					isHoppingDistance = false;
					PlayAnimation(onDistanceCompleteAnimation);
				}
			}
			// Returning here skips the run and highwire checks while hopping.
			return;
		}
		else {
			// Any animation other than "hop" cancels a pending distance hop, so its completion
			// animation never plays.
			isHoppingDistance = false;//stop if interrupted some other way
		}

		if(currentAnimation == "runScared") {
			transform.position += Vector3.right * (faceRight ? 1 : -1) * runSpeed * Time.deltaTime;
		}

		//Highwire
		if(currentAnimation == "highwireWalk" || currentAnimation == "juggleWalk") {
			transform.position += Vector3.right * (faceRight ? 1 : -1) * 1f * Time.deltaTime;
			// Turns 0.5 units before a beam. The faceRight test stops a second trigger, because
			// after flipping, only the opposite beam can fire. Highwire.instance must exist while
			// walking.
			if(transform.position.x + .5f >= Highwire.instance.rightBeam.position.x && faceRight == true) {
				faceRight = false;
				PlayAnimation("highwireWobble");
				timedWobble = true;
			}
			else if(transform.position.x - .5f <= Highwire.instance.leftBeam.position.x && faceRight == false) {
				faceRight = true;
				PlayAnimation("highwireWobble");
				timedWobble = true;
			}
		}
		else if(currentAnimation == "highwireWobble" && timedWobble) {
			if(highwireWobbleTimer < highwireWobbleDuration) {
				highwireWobbleTimer += Time.deltaTime;
				// Drifts at 0.1 units per second against the new facing, continuing the old
				// direction. Over the 1.5 s wobble that adds about 0.15 units toward the beam.
				transform.position += Vector3.right * (faceRight ? -1 : 1) * .1f * Time.deltaTime;
			}
			else {
				timedWobble = false;
				highwireWobbleTimer = 0f;
				// Takes the same steps as the wobbleRecover macro, and also sets a happy mouth
				// just before walking resumes.
				this.animation.CrossFade("tightrope_calm", 0.6f);

				GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");

				StartCoroutine (UsefulRoutines.DoAfterSeconds (0.6f, () => {
					GetChangableSprite("mouth_mc").SetCurrentAnimation("happy");
					PlayAnimation("highwireWalk");
				}));
			}
		}



	}

	IEnumerator ShakeyStance() {
		// Waits one frame before the first currentAnimation check.
		yield return null;
		while(currentAnimation == "highwireStance") {

			// Each shake lerps the frozen clip's time from its current value to a target in -0.05
			// to 0.05 over 0.15 to 0.4 s. The state is checked only between shakes, so one shake
			// always finishes after the animation changes.
			float smallRand = -.05f + Random.value * .1f;
			float startAnimationTime = animation["tightrope_calm"].time;
			float duration = Random.Range(.15f, .4f);
			float t = 0f;
			while(t < 1) {
				t += Time.deltaTime / duration;
				animation["tightrope_calm"].time = Mathf.Lerp(startAnimationTime, smallRand, t);
				yield return null;
			}
		}
	}
}
