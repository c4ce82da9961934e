/*
 * Counts the bunnies held by a cluster and shows an animation named after that count. Release
 * empties the cluster and, if asked and the count is above zero, spawns one hopping Bunny through
 * the SpawnDirector.
 */
using UnityEngine;
using System.Collections;

public class BunnyCluster : MonoBehaviour 
{
	public int initialBunnies;

	[HideInInspector]
	public int numBunnies;

	private SpawnDirector spawnDirector;

	private BunnyClusterAnimator bunnyClusterAnimator;

	void Awake()
	{
		spawnDirector = GameObject.Find("SpawnDirector").GetComponent<SpawnDirector>();
		bunnyClusterAnimator = GetComponent<BunnyClusterAnimator>();

		for (int i = initialBunnies - numBunnies; i-- > 0; )
		{
			AddBunny();
		}
	}
	
	public void AddBunny()
	{
		numBunnies++;
		
		UpdateClusterAnimation();
	}
	
	private void UpdateClusterAnimation()
	{
		// The count is capped at 5 for the clip name, so 7 bunnies play "5" and an empty cluster
		// plays "0".
		bunnyClusterAnimator.PlayAnimation((Mathf.Min(numBunnies, 5)).ToString());
	}
	
	public void Release(bool spawnBunnies)
	{		
		if (spawnBunnies)
		{
			// The bunny faces away from the centre: right when x is zero or positive.
			bool faceRight = transform.position.x >= 0;
			BunnyAnimator bunnyAnimator;
			
			if (numBunnies > 0)
			{
				Transform instance = spawnDirector.SpawnAtWorldPosition("Bunny", transform.position);
				bunnyAnimator = instance.GetComponent<BunnyAnimator>();
				bunnyAnimator.faceRight = faceRight;
				
				bunnyAnimator.PlayAnimation("happy");
				bunnyAnimator.PlayAnimation("hop");
				// Enables PoolOnScreenExit one frame after the spawn, on the instance captured by
				// the delegate.
				StartCoroutine(UsefulRoutines.DoNextFrame(
					delegate()
					{
						instance.GetComponent<PoolOnScreenExit>().enabled = true;
					}
				));
			}
		}
		// The count resets even when nothing is spawned.
		numBunnies = 0;
		UpdateClusterAnimation();
	}
	
	IEnumerator ReleaseBunniesStaggered(int numBunniesToRelease, Vector3 releasePosition)
	{
		bool faceRight = releasePosition.x >= 0;
		// Spawns numBunniesToRelease bunnies at one spot, 0.1 s apart, each set hopping in the
		// same direction.
		for(int i = 1;i <= numBunniesToRelease; i++)
		{
			Transform instance = spawnDirector.SpawnAtWorldPosition("Bunny", releasePosition);
			BunnyHop bunnyHop = instance.GetComponent<BunnyHop>();
			bunnyHop.pause = false;
			bunnyHop.faceRight = faceRight;
			yield return new WaitForSeconds(.1f);
		}
	}
}
