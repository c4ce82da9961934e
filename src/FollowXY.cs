/*
 * Each frame copies the target's x and y onto this object, keeping its own z, and optionally the
 * rotation; without a target nothing moves.
 */
using UnityEngine;

public class FollowXY : MonoBehaviour {
	public Transform objectToFollow;
	public bool followRotation;
	
	void Update () {
		if(objectToFollow != null) {
			transform.position = new Vector3(objectToFollow.position.x, objectToFollow.position.y, transform.position.z);
			if(followRotation)
				transform.rotation = objectToFollow.rotation;
		}
	}
}
