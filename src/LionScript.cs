/*
 * Moves a lion along x toward objects on chaseLayer, nudging small bunny balls and pausing to
 * fight the player. FixedUpdate eases speed and moves each step but raycasts only every
 * timeBetweenChecks seconds, looking right then left when idle and ahead when chasing. Touching a
 * Player-tagged trigger runs FightPlayer, which sets fighting so FixedUpdate returns early and
 * disables PlayerScript for fightForTime seconds.
 */
using UnityEngine;
using System.Collections;

public class LionScript : MonoBehaviour
{
	private float fightForTime = 1f;
	private float sightDistance = 5f;
	private float timeBetweenChecks = 0.25f;
	private int maxSizeBunnyBallToChase = 5;
	private Transform floor;
	private float halfHeight;
	private float speed;
	private bool fighting;
	private bool chasing;
	private float timeSinceLastCheck;
	private Vector3 chaseDirection;
	public LayerMask chaseLayer;

	// Use this for initialization
	void Start()
	{
        floor = GameObject.FindWithTag("Floor").transform;
        halfHeight = gameObject.GetComponent<SphereCollider>().radius * transform.localScale.y;
        // Rests the sphere collider on the floor: radius 0.5 with y scale 2 puts the centre 1 unit
        // above it.
        transform.position = new Vector3(transform.position.x, floor.position.y + halfHeight, 0f);
	}
	
	void FixedUpdate()
	{
		if (fighting) return;
		// Eases 10% toward 2 or 0 each step, so from 2 it coasts to 1.8 one step after stopping.
		speed = Mathf.Lerp(speed, chasing ? 2f : 0f, 0.1f);
		float distance = speed * Time.deltaTime;
		transform.position += chaseDirection * distance;
		timeSinceLastCheck += Time.deltaTime;
		if (timeSinceLastCheck < timeBetweenChecks) return;
		else timeSinceLastCheck = 0f;
		RaycastHit myHit = new RaycastHit();
		if (chasing)
		{
			if (Physics.Raycast(transform.position, chaseDirection, out myHit, sightDistance, chaseLayer))
			{
				BunnyBall bunnyBallHit = myHit.transform.GetComponent<BunnyBall>();
				if (bunnyBallHit != null)
				{
					// Balls of five or more bunnies end the chase; hits without a BunnyBall keep
					// it going.
					if (bunnyBallHit.numBunnies >= maxSizeBunnyBallToChase)
					{
						chasing = false;
					}
					else
					{
						bunnyBallHit.Chased(chaseDirection);
					}
				}
			}
			else
			{
				chasing = false;
			}
		}
		else
		{
			if (Physics.Raycast(transform.position, Vector3.right, out myHit, sightDistance, chaseLayer) ||
				Physics.Raycast(transform.position, -Vector3.right, out myHit, sightDistance, chaseLayer))
			{
				BunnyBall bunnyBallHit = myHit.transform.GetComponent<BunnyBall>();
				// Only the x part is kept, so the direction is +x or -x.
				chaseDirection = Vector3.Scale(myHit.transform.position - transform.position, Vector3.right).normalized;
				chasing = true;
				if (bunnyBallHit != null)
				{
					bunnyBallHit.Chased(chaseDirection);
				}
			}
		}
	}
	
	private void OnTriggerEnter(Collider col)
	{
        Debug.Log(col.gameObject);
		if (col.gameObject.tag == "Player")
		{
			StartCoroutine("FightPlayer", col.gameObject);
		}
	}
	private IEnumerator FightPlayer(GameObject playerObject)
	{
		fighting = true;
		playerObject.GetComponent<PlayerScript>().enabled = false;
		yield return new WaitForSeconds(fightForTime);
		playerObject.GetComponent<PlayerScript>().enabled = true;
		fighting = false;
	}
}
