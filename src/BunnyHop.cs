/*
 * Moves a bunny along the floor in repeated hops while unpaused, and holds it idle while paused.
 * Each hop lasts 0.6 s, covers a random 2.5 to 3.5 units and rises in a sine arc 0.25 high. OnPool
 * pauses it, and OnSpawn resets the timer so that a fresh hop can start.
 */
using UnityEngine;
using System.Collections;

public class BunnyHop : MonoBehaviour 
{
	private BunnyAnimator bunnyAnimator;
	
	private float hopDuration = .6f;
	private float hopTimer = 0;
	
	private float minHopDistance = 2.5f;
	private float maxHopDistance = 3.5f;
	private float hopDistance;
	
	private float hopHeight = .25f;
	private float direction;
	
	private bool _pause = true;
	public bool pause
	{
		get{return _pause;}
		set{_pause = value;}
	}
	
	private bool _faceRight = true;
	public bool faceRight
	{
		get{return _faceRight;}
		set{_faceRight = value;}
	}
	
	private float bunnyRadius = .5f;
	
	private Transform floor;
	
	void Awake()
	{
		bunnyAnimator = GetComponent<BunnyAnimator>();
		floor = GameObject.FindGameObjectWithTag("Floor").transform;
	}
	
	IEnumerator DoAfterSeconds(float seconds, System.Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
	
	void FixedUpdate()
	{
		if (hopTimer <= 0)
		{
			// Facing flips the x scale only between hops, and the travel direction is fixed at hop
			// start, so changing faceRight mid-hop takes effect on the next hop.
			transform.localScale = new Vector3(_faceRight ? 1 : -1, 1, 1);
			if (_pause)
			{
				if (!bunnyAnimator.animation.IsPlaying("idle"))
					bunnyAnimator.PlayAnimation("idle");
				
				return;
			}
			
			bunnyAnimator.PlayAnimation("hop");
			
			hopTimer = hopDuration;
			hopDistance = Random.Range(minHopDistance, maxHopDistance);
			direction = _faceRight ? 1 : -1;
		}
		
		// In FixedUpdate, Time.deltaTime returns the fixed step.
		hopTimer -= Time.deltaTime;
		
		// Speed falls in a straight line from its top value at the start of the hop to zero at the
		// end; the top value is twice the average, so the hop covers hopDistance.
		transform.position += Vector3.right * direction * (hopTimer / hopDuration) * (2 * hopDistance / hopDuration) * Time.deltaTime; //ease speed
		// Height peaks at 0.25 halfway through the hop, when hopTimer is 0.3.
		float height = Mathf.Sin((1 - hopTimer / hopDuration) * Mathf.PI) * hopHeight; //floats
		// y is set from the floor each step; 0.5 lifts the bunny's centre above it.
		transform.position = new Vector3(transform.position.x, floor.position.y + bunnyRadius + height, transform.position.z);
	}
	
	void OnPool()
	{
		_pause = true;
		
		bunnyAnimator.StopAnimation();
	}
	
	void OnSpawn()
	{
		bunnyAnimator.PlayAnimation("idle");
		// Zero makes the next FixedUpdate begin a new hop or, if paused, stay idle.
		hopTimer = 0;
	}
}
