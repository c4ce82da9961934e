/*
 * Gives a juggling bunny its face sprite animations, body clips and scripted movement. Start
 * registers named frame animations on the eye, ear and mouth sprites, then fills animationMacros
 * with named actions that set those sprites and play, cross-fade or blend clips; the macros are
 * started through the inherited PlayAnimation. FixedUpdate reads currentAnimation on each physics
 * step to move the bunny: hopping, hopping a set distance, running scared, walking the highwire
 * and turning at its beams, and timing a wobble before returning to juggling. HopDistance and the
 * wobble fields carry state between those steps.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class BunnyJugglerAnimator : CharacterAnimator {
	
	public Animation jugglingPatternAnimation;
	
	public override bool faceRight {
		get {
			return base.faceRight;
		}
		set {
			base.faceRight = value;
			// Mirrors the juggling pattern along x using the magnitude of initialScale.x, so it
			// flips with the body while its own y and z scale are kept.
			jugglingPatternAnimation.transform.localScale = new Vector3(faceRight ? initialScale.x : -initialScale.x, jugglingPatternAnimation.transform.localScale.y, jugglingPatternAnimation.transform.localScale.z);
		}
	}
	
	void OnPool()
	{
		StopAnimation();
	}
	
	/// <summary>
	/// Macro to play once a HopDistance hop has covered its distance; the fields after it hold that
	/// hop's progress.
	/// </summary>
	string onDistanceCompleteAnimation = "idle";
	bool isHoppingDistance = false;
	float distanceToHop;
	Vector3 distanceStartPosition;
	/// <summary>
	/// runScared moves at runSpeed; hopSpeed is only given its value of 1.75 in Start.
	/// </summary>
	float runSpeed = 4f;
	float hopSpeed;
	/// <summary>
	/// Counts up to highwireWobbleDuration seconds, but only while timedWobble is set by a beam
	/// turn in FixedUpdate.
	/// </summary>
	float highwireWobbleTimer = 0f;
	float highwireWobbleDuration = 1.5f;
	bool timedWobble = false;
	
	void Start () {
		changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();
	
		hopSpeed = 1.75f;
		// FirstOrDefault gives null when no child sprite has this name, and the AddNewAnimation
		// calls below would then throw.
		ChangeableSprite eyeLeft = changeableSprites.Where(item=>item.name == "eye_L_mc").FirstOrDefault();
		ChangeableSprite eyeRight = changeableSprites.Where(item=>item.name == "eye_R_mc").FirstOrDefault();
		
		// One random interval between 2 and 4 seconds is shared by both eyes, so they blink
		// together and each bunny gets its own pace.
		float blinkInterval = Random.Range(2f,4f);
		eyeLeft.AddNewAnimation("blink",0,3,blinkInterval,WrapMode.PingPong);
		eyeRight.AddNewAnimation("blink",0,3,blinkInterval,WrapMode.PingPong);
		eyeLeft.AddNewAnimation("scared",4,4,0,WrapMode.ClampForever);
		eyeRight.AddNewAnimation("scared",4,4,0,WrapMode.ClampForever);
		eyeLeft.AddNewAnimation("dead",5,5,0,WrapMode.ClampForever);
		eyeRight.AddNewAnimation("dead",5,5,0,WrapMode.ClampForever);
		eyeLeft.AddNewAnimation("closed",6,6,0,WrapMode.ClampForever);
		eyeRight.AddNewAnimation("closed",6,6,0,WrapMode.ClampForever);
		
		ChangeableSprite earLeft = changeableSprites.Where(item=>item.name == "ear_L_mc").FirstOrDefault();
		ChangeableSprite earRight = changeableSprites.Where(item=>item.name == "ear_R_mc").FirstOrDefault();
		
		earLeft.AddNewAnimation("straight",0,0,0,WrapMode.ClampForever);
		earRight.AddNewAnimation("straight",0,0,0,WrapMode.ClampForever);
		earLeft.AddNewAnimation("bentBack",1,1,0,WrapMode.ClampForever);
		earRight.AddNewAnimation("bentBack",1,1,0,WrapMode.ClampForever);
		
		ChangeableSprite mouth = changeableSprites.Where(item=>item.name == "mouth_mc").FirstOrDefault();
		mouth.AddNewAnimation("talk",0,23,0,WrapMode.Loop);
		mouth.AddNewAnimation("closed",24,24,0,WrapMode.ClampForever);
		mouth.AddNewAnimation("scared",25,25,0,WrapMode.ClampForever);
		mouth.AddNewAnimation("worried",26,26,0,WrapMode.ClampForever);
		mouth.AddNewAnimation("dead",27,27,0,WrapMode.ClampForever);
		mouth.AddNewAnimation("cry",28,34,0,WrapMode.Loop);
		mouth.AddNewAnimation("happy",35,35,0,WrapMode.ClampForever);
		
		// juggling_start plays once because the juggle macro waits for its length before switching
		// to the looping clip.
		animation["juggling_start"].wrapMode = WrapMode.Once;
		animation["juggling_loop"].wrapMode = WrapMode.Loop;
		animation["tightrope_calm"].wrapMode = WrapMode.Loop;
		animation["tightrope_panic"].wrapMode = WrapMode.Loop;
		
		animationMacros = new System.Collections.Generic.Dictionary<string, System.Action>
		{
			{"idle", ()=>{
				GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				
				animation.CrossFade("idle",0.25f,PlayMode.StopAll);
			}},
			{"talk", ()=>{
				GetChangableSprite("mouth_mc").SetCurrentAnimation("talk");
			}},
			{"falling", ()=>{
				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				GetChangableSprite("ear_L_mc").SetCurrentAnimation("straight");
				GetChangableSprite("ear_R_mc").SetCurrentAnimation("straight");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
				animation.CrossFade("falling",0.2f,PlayMode.StopAll);
			}},
			{"flying", ()=>{
				GetChangableSprite("mouth_mc").SetCurrentAnimation("worried");
				GetChangableSprite("ear_L_mc").SetCurrentAnimation("bentBack");
				GetChangableSprite("ear_R_mc").SetCurrentAnimation("bentBack");
				animation.Play("flying",PlayMode.StopAll);
			}},
			{"hop", ()=>{
				animation.CrossFade("hop",0.1f,PlayMode.StopAll);
			}},
			{"hopOnTheSpot", ()=>{
				animation.CrossFade("hop",0.1f,PlayMode.StopAll);
			}},
			{"runScared", ()=>{
				animation.CrossFade("run_scared",0.1f,PlayMode.StopAll);
				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
			}},
			{"scared", ()=>{
				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
			}},
			{"cry", ()=>{
				GetChangableSprite("mouth_mc").SetCurrentAnimation("cry");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");	
			}},
			{"happy", ()=>{
				GetChangableSprite("mouth_mc").SetCurrentAnimation("happy");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
			}},
			{"vacant", ()=>{
				GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");						
			}},
			{"dead", ()=>{
				GetChangableSprite("mouth_mc").SetCurrentAnimation("dead");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("dead");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("dead");
				// Picks a dead pose from the direction of the up vector. Mostly downward gives 2.
				// Pointing right gives 3 when unflipped (scale x > 0) and 1 when flipped, and
				// pointing left gives the reverse. For example, up = (0.9, 0.1) with scale x 1
				// gives 3.
				int deadRotation = 0;	
				if(transform.up.y < 0 && Mathf.Abs(transform.up.y) > Mathf.Abs(transform.up.x))
				{
					deadRotation = 2;
				}
				else if(transform.up.x > 0)
				{
					deadRotation = transform.localScale.x > 0 ? 3 : 1;
				}
				else
				{
					deadRotation = transform.localScale.x > 0 ? 1 : 3;
				}
				
				Vector3 targetEulers = Vector3.up;
				switch(deadRotation)
				{
					case 1:
						// The sign of the scale turns a flipped bunny the other way, so case 1
						// with scale x -1 gives -90 degrees.
						targetEulers = new Vector3(0f, 0f, 90f * Mathf.Sign(transform.localScale.x));
						break;
					case 2:
						targetEulers = new Vector3(0f, 0f, 180f);
						break;
					case 3:
						targetEulers = new Vector3(0f, 0f, 270f * Mathf.Sign(transform.localScale.x));
						break;
				}
				
				// The clip name comes from the pose number, for example "dead3". StopSameLayer
				// leaves clips on other layers playing.
				animation.CrossFade("dead"+deadRotation,0.3f,PlayMode.StopSameLayer);
				// The coroutine only bounces the position. The rotation snaps at once on the next
				// line.
				StartCoroutine(BounceAndRotate(targetEulers));		
				transform.eulerAngles = targetEulers;
			}},
			{"highwireWalk", ()=>{
				animation.Play("tightrope_calm",PlayMode.StopAll);
				animation["tightrope_calm"].speed = 1f;
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");				
			}},
			{"juggleWalk", ()=>{
				// Both the walk and juggling clips are blended at half weight, and the pattern
				// object runs its own loop.
				animation.Blend("tightrope_calm",0.5f);
				animation.Blend("juggling_loop",0.5f);
				animation.wrapMode = WrapMode.Loop;
				jugglingPatternAnimation.Play("juggling_loop");
				animation["tightrope_calm"].speed = 1f;
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");				
			}},
			{"highwireStance", ()=>{
				animation.Play("tightrope_calm",PlayMode.StopAll);
				// Speed 0 freezes the clip so that ShakeyStance can drive its time by hand.
				animation["tightrope_calm"].speed = 0;
				StartCoroutine(ShakeyStance());
				
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");				
			}},
			{"highwireWobble", ()=>{
				animation.CrossFade("tightrope_panic",0.3f);
				GetChangableSprite("mouth_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("scared");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("scared");
			}},
			{"wobbleRecover", ()=>{
				animation.CrossFade("tightrope_calm",0.6f);
				GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				// Waits for the 0.6 s cross-fade back to the calm clip before handing over to
				// highwireWalk.
				StartCoroutine(UsefulRoutines.DoAfterSeconds(0.6f, ()=>{
					PlayAnimation("highwireWalk");
				}));
			}},
			{"juggle", ()=>{
				jugglingPatternAnimation.Play("juggling_start");
				animation.CrossFade("juggling_start",0.3f);
				// Waits for the juggling_start clip length before blending the loop into both the
				// body and the pattern.
				StartCoroutine(UsefulRoutines.DoAfterSeconds(animation["juggling_start"].length, ()=>{
					animation.Blend("juggling_loop");
					jugglingPatternAnimation.Play("juggling_loop");
				}));
			}}
		};
	}
	
	/// <summary>
	/// Phase runs from π/4 to just past 3π/2 at 15 radians per second, about 0.26 s. The height is
	/// sin(phase)/4, so it starts about 0.18 up, peaks at 0.25 and finishes near 0.25 below the
	/// starting y.
	/// </summary>
	IEnumerator BounceAndRotate(Vector3 targetEulers)
	{
		float phase = Mathf.PI * 0.25f;
		float floorPosY = transform.position.y;
		float threeQuaterCycle = Mathf.PI * 1.5f;
		while(phase <= threeQuaterCycle)
		{
			phase += Time.deltaTime * 15;
			float newHeight = (float)System.Math.Sin(phase) / 4f;
			transform.position = new Vector3(transform.position.x,floorPosY+newHeight,transform.position.z);
			yield return null;
		}
	}
	
	public void HopDistance(double distance)
	{
		// Hops the distance with idle as the default macro to play at the end.
		HopDistance(distance, "idle");
	}
	
	public void HopDistance(double distance, string distanceCompleteAnimation)
	{
		onDistanceCompleteAnimation = distanceCompleteAnimation;
		isHoppingDistance = true;
		distanceToHop = (float)distance;
		// Progress is measured as a straight line from this starting point, so any vertical change
		// counts toward the distance as well.
		distanceStartPosition = transform.position;
		PlayAnimation("hop");
	}
	
	void FixedUpdate()
	{
		if(currentAnimation == "hop")
		{
			// Hop moves horizontally toward the facing side, and the return below skips the other
			// movement checks.
			transform.position += Vector3.right *(faceRight ? 1 : -1) * hopSpeed * Time.deltaTime;
			if(isHoppingDistance)
			{
				float distance = Mathf.Abs((distanceStartPosition - transform.position).magnitude);
				if(distance >= distanceToHop)
				{
					isHoppingDistance = false;
					PlayAnimation(onDistanceCompleteAnimation);
				}
			}
			return;
		}
		else
		{
			// Any switch away from hop cancels a pending distance hop, so its end macro can no
			// longer fire later.
			if(isHoppingDistance)
			{
				isHoppingDistance = false;
			}
		}
		
		if(currentAnimation == "runScared")
		{
			transform.position += Vector3.right *(faceRight ? 1 : -1) * runSpeed * Time.deltaTime;
		}
		
		if(currentAnimation == "highwireWalk" || currentAnimation == "juggleWalk")
		{
			transform.position += Vector3.right *(faceRight ? 1 : -1) * 1 * Time.deltaTime;
			// Turns 0.5 units before a beam, and only when facing toward it. The flipped facing
			// keeps the other branch from firing straight away.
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
			// The bunny drifts opposite its new facing, back toward the beam it turned at, at 0.1
			// units per second. Over 1.5 s that comes to about 0.15 units.
			if(highwireWobbleTimer < highwireWobbleDuration)
			{
				highwireWobbleTimer += Time.deltaTime;
				transform.position += Vector3.right *(faceRight ? -1 : 1) * 0.1f * Time.deltaTime;
			}
			else
			{
				timedWobble = false;
				highwireWobbleTimer = 0;
				// Whether it had been walking or juggling, the recovery cross-fades to
				// juggling_loop. After 0.6 s it switches to a happy mouth and juggleWalk.
				animation.CrossFade("juggling_loop",0.6f);
				GetChangableSprite("mouth_mc").SetCurrentAnimation("closed");
				GetChangableSprite("eye_L_mc").SetCurrentAnimation("blink");
				GetChangableSprite("eye_R_mc").SetCurrentAnimation("blink");
				StartCoroutine(UsefulRoutines.DoAfterSeconds(0.6f, ()=>{
					GetChangableSprite("mouth_mc").SetCurrentAnimation("happy");
					PlayAnimation("juggleWalk");
				}));
			}
		}
	}
	
	
	
	IEnumerator ShakeyStance()
	{
		// The loop runs for as long as currentAnimation stays highwireStance.
		yield return null;
		while(currentAnimation == "highwireStance")
		{
			// The target time is uniform in [-0.05, 0.05] seconds of the frozen clip.
			float smallRand = -0.05f + Random.value*(0.05f+0.05f);
			float startAnimationTime = animation["tightrope_calm"].time;
			float duration = Random.Range(0.15f, 0.4f);
			float t = 0;
			while(t < 1)
			{
				// The frozen clip time moves from its current value to the target over 0.15 to 0.4
				// s. For example, with a duration of 0.2 s at 60 frames per second, t rises by
				// about 0.083 each frame and arrives in 12 frames.
				t += Time.deltaTime/duration;
				animation["tightrope_calm"].time = Mathf.Lerp(startAnimationTime, smallRand, t);
				yield return null;
			}
		}
	}
}
