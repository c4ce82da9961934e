/*
 * Publishes the floor's transform in a static field, set in Awake.
 */
using UnityEngine;

public class Floor : MonoBehaviour {
	public static Transform transform;
	
	void Awake () {
		Floor.transform = gameObject.transform;
	}	
}
