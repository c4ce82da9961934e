/*
 * Marks each listed object to survive scene loads when this component starts.
 */
using UnityEngine;

public class GivePersistance : MonoBehaviour {

	public GameObject[] objectsToPersist;

	void Start () {
		foreach (GameObject go in objectsToPersist)
			DontDestroyOnLoad (go);
	}
}
