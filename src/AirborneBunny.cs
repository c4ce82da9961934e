/*
 * Bunny that flies along a given momentum, falls once it fades, and dies on landing. It switches
 * between flying, falling and dead animations, spawns a BunnyGhost where it lands and pools itself
 * one second later.
 */
using UnityEngine;

public class AirborneBunny : AirborneBody
{
	private CharacterAnimator characterAnimator;
	public AudioClip specialCaughtSound;
	public AudioClip specialAppearSound;
	
	/// <summary>
	/// The tag follows the component's enabled state; AirBag catches only AirborneBunny-tagged
	/// objects, and OnPool disables this component.
	/// </summary>
	void OnEnable() { tag = "AirborneBunny"; }
	void OnDisable() { tag = "Bunny"; }
	
	protected override void Awake()
	{
		base.Awake();
		
		characterAnimator = GetComponent<CharacterAnimator>();
	}
	
	protected override void OnSpawn()
	{
		base.OnSpawn();
		
		characterAnimator.PlayAnimation("falling");
		transform.eulerAngles = Vector3.zero;
		
		sphereCollider.enabled = true;
	}
	
	protected override void OnPool()
	{
		base.OnPool();
		
		characterAnimator.StopAnimation();
		StopAllCoroutines();
		
		enabled = false;
	}
	
	// set the bunny flying back in the other direction
	public override void SetMomentum(Vector2 momentum)
	{
		base.SetMomentum(momentum);
		
		characterAnimator.PlayAnimation("flying");
		// The sprite turns so that the direction toward x = 0 lines up with the momentum, and it
		// faces right when the bunny is on the left side.
		transform.rotation = Quaternion.FromToRotation(Vector3.right * -Mathf.Sign(transform.position.x), momentum);
		
		characterAnimator.faceRight = Mathf.Sign(transform.position.x) < 0;
		
		defaultScale = transform.localScale;
	}
	
	// transition back to the falling animation when the momentum is expended
	protected override void OnBeganFalling()
	{
		characterAnimator.PlayAnimation("falling");
	}
	
	// die when landing
	protected override void OnLanded()
	{
		base.OnLanded();
		
		doUpdate= false;
		characterAnimator.PlayAnimation("dead");
		sphereCollider.enabled = false;
		
		SpawnDirector.instance.SpawnAtWorldPosition("BunnyGhost", transform.position);
		
		StartCoroutine(UsefulRoutines.DoAfterSeconds(1.0f, delegate { SpawnDirector.PoolObject(gameObject); } ));
	}
}
