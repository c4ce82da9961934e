using UnityEngine;

public class LookInTravelDirection : MonoBehaviour
{
	private Vector3 defaultAngle;
	private Vector3 previousPosition;
	
	// Use this for initialization
	void Start()
	{
		defaultAngle = transform.eulerAngles;
		previousPosition = transform.position;
	}
	
	void FixedUpdate()
	{
		// Vector3.Angle is unsigned, so z rotation stays within 0 to 180.
		transform.eulerAngles = Vector3.forward * Vector3.Angle((previousPosition - transform.position).normalized, defaultAngle);
		previousPosition = transform.position;
	}
}
