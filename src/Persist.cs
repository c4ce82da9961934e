/*
 * Keeps its own game object alive across scene loads, starting from Start.
 */
using UnityEngine;

public class Persist : MonoBehaviour {

	void Start () {
		DontDestroyOnLoad (gameObject);
	}
}
