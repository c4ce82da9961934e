/*
 * Models a ball of bunnies that grows in area as bunnies join and, once released, falls to the
 * floor and rolls sideways. Release detaches it and picks a side, FixedUpdate moves it each
 * physics step, and Chased changes its direction and rolling speed.
 */
using UnityEngine;

public class BunnyBall : MonoBehaviour 
{
	public int initialBunnies = 1;
	[HideInInspector]
	public int numBunnies = 1;
	
	private Transform floor;
	private SphereCollider sphereCollider;
	
	private bool released = false;
	private bool isBeingChased = false;
	private float speed;
	
	private bool _shouldExit = true;
	public bool shouldExit
	{
		get{return _shouldExit;}
		set{_shouldExit = value;}
	}
	
	[HideInInspector]
	public Vector3 exitDirection = Vector3.right;
	
	private float areaOfABunny;
	
	// Use this for initialization
	void Awake ()
	{
		floor = GameObject.FindWithTag("Floor").transform;
		sphereCollider = gameObject.GetComponent<SphereCollider>();
		
		areaOfABunny = Mathf.Pow(transform.localScale.x * .5f, 2) * Mathf.PI;
		// Runs initialBunnies - numBunnies times; for example 3 and 1 give two calls, and a
		// difference of zero or less gives none.
		for(int i = initialBunnies - numBunnies; i-- > 0; )
		{
			AddBunny();
		}
	}
	
	public void AddBunny()
	{
		numBunnies++;
		
		float bunnyRadius = transform.localScale.x * .5f;
		
		// Area grows linearly, so the radius grows with the square root of the count. A one-bunny
		// radius of 0.5 at four bunnies gives radius 1 and scale 2, and the lift below raises the
		// centre by the growth.
		float radius = Mathf.Sqrt(numBunnies*areaOfABunny/Mathf.PI);
		
		transform.localScale = Vector3.one * radius * 2;
		transform.localPosition += Vector3.up * (radius - bunnyRadius);
	}
	
	public void Release()
	{
		released = true;
		transform.parent = null;
		
		if(transform.position.x != 0)
		{
			// Only the sign of x survives, so the ball rolls away from the centre; at x = 0 the
			// previous direction is kept.
			exitDirection = Vector3.Scale(transform.position, Vector3.right).normalized;
		}
	}
	
	void FixedUpdate()
	{
		if(!released || !_shouldExit)
		{
			return;	
		}
		
		float distanceToFall = GameSettings.fallSpeed * 2 * Time.deltaTime;
		
		float distanceFromFloor = Mathf.Abs(floor.position.y - (transform.position.y - sphereCollider.radius*transform.localScale.y));
		
		if(distanceFromFloor < distanceToFall)
		{
			// Within two steps' fall of the floor, it snaps down and rolls, with speed easing 10%
			// a step toward 2 when chased and 1 otherwise.
			speed = Mathf.Lerp(speed, isBeingChased ? 2 : 1, 0.1f);
			transform.position += -Vector3.up * distanceFromFloor + exitDirection * speed *  Time.deltaTime;
		}
		else
		{
			transform.position += -Vector3.up * GameSettings.fallSpeed * Time.deltaTime + exitDirection * Time.deltaTime;
		}
	}
	
	public void Chased(Vector3 direction)
	{
		exitDirection = direction.normalized;
		isBeingChased = true;
	}
}
