/*
 * Adds axis times speed degrees per second to the Euler angles each frame.
 */
using UnityEngine;

public class RotateOnAxis : MonoBehaviour {
	public Vector3 axis = Vector3.forward;
	public float speed = 10;
	
	void Update () {
		transform.eulerAngles += axis * speed * Time.deltaTime;
	}
}
