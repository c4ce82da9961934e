/*
 * Exposes the last-awakened instance and its two beam transforms statically.
 */
using UnityEngine;

public class Highwire : MonoBehaviour {
	public static Highwire instance;
	public Transform leftBeam;
	public Transform rightBeam;
	
	void Awake () {
		instance = this;
	}
}
