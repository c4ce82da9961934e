/*
 * Spawns one bunny for each formation offset around this object, gives each an Actor, and poses it
 * in the highwire stance. Other code then addresses the bunnies by index to frame the camera or
 * add components, and pools them all at the end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BunnyFormation : MonoBehaviour
{
    private CameraController cameraController;
    public string spawnableName;
    public Vector2[] localFormationPositions;

    private List<Transform> members;
    private List<Actor> actors;
    private List<CharacterAnimator> animators;
	
	private void Start()
	{
		cameraController = Camera.main.GetComponent<CameraController>();	
		SpawnDirector.Spawnable spawnable = SpawnDirector.instance.GetSpawnableWithName(spawnableName);
		actors = new List<Actor>();
		animators = new List<CharacterAnimator>();
		members = new List<Transform>();
		// The offsets are read in reverse, so index 0 is the last entry: with offsets [A, B, C],
		// animators[0] stands at C.
		foreach(Vector2 formationPosition in localFormationPositions.Reverse())
		{
			// Offsets are added to this object's x and y; z is always 0.
			GameObject bunny = spawnable.ReleaseInstance(new Vector3(transform.position.x + formationPosition.x, transform.position.y + formationPosition.y, 0));
			members.Add(bunny.transform);
			Actor actor = bunny.GetComponent<Actor>();
			// An Actor is added only where the bunny has none.
			actors.Add(actor != null ? actor : bunny.AddComponent<Actor>());
			CharacterAnimator animator = bunny.GetComponent<CharacterAnimator>();
			animator.PlayAnimation("highwireStance");
			animators.Add(animator);
		}
	}
	
	public void FrameCameraOnBunny(int bunnyIndex, double zoom, double transitionTime)
	{
		cameraController.Frame(animators[bunnyIndex].transform, zoom, transitionTime);
	}
	
	public void AddComponentToBunny(int bunnyIndex, string className)
	{
		// Uses the by-name form of AddComponent, so className must name a component type.
		animators[bunnyIndex].gameObject.AddComponent(className);
	}
	
	public void PoolAllMembers()
	{
		for(int i = 0; i < members.Count; i ++)
		{
			// Unity's null check also skips members destroyed since spawning.
			if (members[i] != null)
				SpawnDirector.PoolObject(members[i].gameObject);
		}
	}
}
