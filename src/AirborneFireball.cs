/*
 * Fireball that plays its impact animation and disables its collider on landing, then re-enables
 * the collider when pooled.
 */
using UnityEngine;

public class AirborneFireball : AirborneBody
{
	private FireballSpriteAnimator fireballAnimator;
	
	protected override void Awake()
	{
		base.Awake();
		
		fireballAnimator = GetComponent<FireballSpriteAnimator>();
	}
	
	protected override void OnLanded()
	{
		base.OnLanded();
		
		fireballAnimator.PlayAnimation("impact");
		sphereCollider.enabled = false;
	}
	
	protected override void OnPool()
	{
		base.OnPool();
		
		sphereCollider.enabled = true;
	}
}
