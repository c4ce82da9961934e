/*
 * Animates a cannon that starts sparking as soon as Start runs, fires with separate explosion and
 * flash animations, and can be hidden or rolled back into place. Start records the scene position
 * as the home point used by SetToDefaultPosition and the wheeling motion. WheelIntoDefaultPosition
 * sets the state that FixedUpdate reads each step to ease the cannon along x until it arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class FoxCannonAnimator : CharacterAnimator {

	/// <summary>
	/// Selects the mirrored "_opDir" variant of every clip name this class plays.
	/// </summary>
	public bool oppositeDirection = false;
	public Animation explosionAnimation;
	public Animation flashAnimation;

	/// <summary>
	/// Only x and y are stored; each reposition keeps the transform's current z.
	/// </summary>
	private Vector2 defaultPosition;
	
	public float wheelFromPositionX;
	private bool wheelingOn;
	private float wheelOnDuration;
	private float startTime;

	void Start () {		
		defaultPosition = transform.position;

		changeableSprites = gameObject.GetComponentsInChildren<ChangeableSprite>();
		var sparks = changeableSprites.Where(item => item.name == "sparks_mc").FirstOrDefault();

		sparks.AddNewAnimation("sparking", 0, 9, 0.0f, WrapMode.Loop);
		animationMacros = new Dictionary<string, Action>{

			{"sparking", delegate() {
				// Re-enables the renderer that hideSparks turns off.
				GetChangableSprite("sparks_mc").renderer.enabled = true;
				GetChangableSprite("sparks_mc").SetCurrentAnimation("sparking");
				animation.Play(oppositeDirection?"idle_opDir":"idle");
			}},
			{"hideSparks", delegate() {
				GetChangableSprite("sparks_mc").renderer.enabled = false;
			}},
			{"fire", delegate() {
				animation.Play(oppositeDirection?"fireFox_opDir":"fireFox", PlayMode.StopAll);
				animation.wrapMode = WrapMode.Once;
				explosionAnimation.Stop();
				explosionAnimation.Play("explode");
				flashAnimation.Stop();
				flashAnimation.Play("fire");
			}}
		};

		// Called straight from the table so the cannon is sparking and idling from the start.
		animationMacros["sparking"]();
    }

	public void SetToDefaultPosition() {
		transform.position = new Vector3(defaultPosition.x, defaultPosition.y, transform.position.z);
	}
	
	/// <summary>
	/// Keeps y and z and moves x to 1000, far from the home point.
	/// </summary>
	public void Hide() {
		transform.position = new Vector3(1000f, transform.position.y, transform.position.z);
	}
	
	public void WheelIntoDefaultPosition(float duration) {
		wheelingOn = true;
		startTime = Time.time;
		wheelOnDuration = duration;
		// Jumps to the start x at home height before easing begins.
		transform.position = new Vector3(wheelFromPositionX, defaultPosition.y, transform.position.z);
		animation.Play(oppositeDirection?"roll_opDir":"roll");
	}
	
	public void FixedUpdate() {
		if(wheelingOn == true) {
			// Example: duration 2 and 1 s elapsed give 0.5, and SmoothStep places x halfway
			// between start and home.
			float fracJourney = (Time.time - startTime) / wheelOnDuration;
			transform.position = new Vector3(Mathf.SmoothStep(wheelFromPositionX, defaultPosition.x, fracJourney), defaultPosition.y, transform.position.z);
			// SmoothStep clamps its parameter, so a late step past 1 lands exactly on home x
			// before the roll clip stops.
			if(fracJourney >= 1f) {
				wheelingOn = false;
				animation.Stop();
			}
		}
	}
}
