/*
 * Spawns a row of crowd bunnies from the spawnable matching the prefab's name. Each one gets an
 * Actor, idles, and faces a random way. Other code addresses them by index or at random to frame
 * the camera, speak lines, animate or hop, usually with random delays of up to a second.
 */
using UnityEngine;
using System.Collections.Generic;

public class Crowd : MonoBehaviour
{
    private CameraController cameraController;
    private SpawnDirector spawnDirector;

    private List<Actor> actors;
    private List<BunnyAnimator> animators;

    public Transform crowdMemberPrefab;
    public int numberInCrowd;

    public float spacing = 1;
    public float spacingVariation = 0.1f;

    void Start()
    {
        cameraController = Camera.main.GetComponent<CameraController>();
        spawnDirector = GameObject.Find("SpawnDirector").GetComponent<SpawnDirector>();

        SpawnDirector.Spawnable spawnable = spawnDirector.GetSpawnableWithName(crowdMemberPrefab.name);

        actors = new List<Actor>();
        animators = new List<BunnyAnimator>();

        // This is half the row width. With 4 members and spacing 1, x offsets are -1, 0, 1 and 2,
        // each jittered by up to ±spacingVariation.
        float crowdWidth = numberInCrowd * spacing / 2;

        for (int i = 1; i <= numberInCrowd; i++)
        {
            GameObject crowdMember = spawnable.ReleaseInstance(new Vector3((transform.position.x - crowdWidth) + (spacing * i) + Random.Range(-spacingVariation, spacingVariation), transform.position.y + 0.5f, 0));
            Actor actor = crowdMember.GetComponent<Actor>();
            actors.Add(actor != null ? actor : crowdMember.AddComponent<Actor>());
            animators.Add(crowdMember.GetComponent<BunnyAnimator>());
            // The loop counts from 1, so the new member sits at i - 1.
            animators[i-1].PlayAnimation("idle");
            animators[i-1].faceRight = Random.value > 0.5f;
        }
    }
	
	public void FrameCameraOnMember(int memberIndex, double zoom, double transitionTime)
	{
		cameraController.Frame(animators[memberIndex].transform, zoom, transitionTime);
	}
	
	public void ActorSayLine(int actorIndex, string line)
	{
		// Out-of-range indices clamp, so 10 with 4 actors gives actor 3, and -1 gives actor 0.
		actors[Mathf.Clamp(actorIndex, 0, actors.Count - 1)].SayLine(line);
	}

	public void ActorSayLines(int actorIndex, object[] lines)
	{
		actors[Mathf.Clamp(actorIndex, 0, actors.Count - 1)].SayLines(lines);
	}

	public void RandomActorSayLine(string line)
	{
		// The integer form of Random.Range excludes the upper bound, so any actor can be picked.
		Actor actor = actors[Random.Range(0, actors.Count)];
        actor.SayLine(line);
	}

	public void RandomActorSayLines(object[] lines)
	{
		Actor actor = actors[Random.Range(0, actors.Count)];
        actor.SayLines(lines);
	}
	
	public void Exit(bool faceRight)
	{
		for (int i = 0; i < animators.Count; i++)
		{
			// A local declared inside the loop gives each lambda its own animator, not the last
			// one.
			BunnyAnimator bunnyAnimator = animators[i];
			if (bunnyAnimator != null)
			{
				// These delays run on the crowd object, while the methods below run them on each
				// member's animator.
				StartCoroutine(UsefulRoutines.DoAfterSeconds(Random.Range(0f, 1f), () =>
					{
						bunnyAnimator.faceRight = faceRight;
                        bunnyAnimator.PlayAnimation("hop");
					}
				));
			}
		}
	}
	
	public void AnimateAllImmediately(string animationName)
	{
		for (int i = 0; i < animators.Count; i++)
		{
			BunnyAnimator bunnyAnimator = animators[i];
			// Nothing is checked for null, and the clip starts on every member at once.
			bunnyAnimator.PlayAnimation(animationName);
		}
	}
	
	public void AnimateAll(string animationName)
	{
		for (int i = 0; i < animators.Count; i++)
		{
			BunnyAnimator bunnyAnimator = animators[i];
			bunnyAnimator.StartCoroutine(UsefulRoutines.DoAfterSeconds(Random.Range(0f, 1f), () =>
				{
						bunnyAnimator.PlayAnimation(animationName);
				}
			));
		}
	}
	
	public void HopDistance(bool faceRight, double distance)
	{
		for (int i = 0; i < animators.Count; i++)
		{
			BunnyAnimator bunnyAnimator = animators[i];
			bunnyAnimator.faceRight = faceRight;
			bunnyAnimator.StartCoroutine(UsefulRoutines.DoAfterSeconds(Random.Range(0f, 1f), () =>
				{
					bunnyAnimator.HopDistance(distance);
				}
			));
		}
	}
	
	public void HopDistanceSpread(bool faceRight, double minDistance, double maxDistance, string distanceCompleteAnimation)
	{
		double spreadRange = maxDistance - minDistance;
		// Steps stop short of maxDistance: min 2, max 6 and 4 members give 2, 3, 4 and 5.
		double spread = spreadRange / animators.Count;
		for(int i = 0; i < animators.Count; i ++)
		{
			BunnyAnimator bunnyAnimator = animators[i];
			// Facing changes at once, and the hop comes after the random delay.
			bunnyAnimator.faceRight = faceRight;
			double hopDistance = minDistance + spread * i;
			bunnyAnimator.StartCoroutine(UsefulRoutines.DoAfterSeconds(Random.Range(0f, 1f), () =>
				{
					bunnyAnimator.HopDistance(hopDistance, distanceCompleteAnimation);
				}
			));
		}
	}

    public void PoolAllMembers()
    {
        for (int i = 0; i < animators.Count; i++)
        {
            if (animators[i] != null)
                SpawnDirector.PoolObject(animators[i].gameObject);
        }
    }
}
