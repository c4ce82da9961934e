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
		// The start rotation is the one for travel along +x; the travel's angle from +x, signed by
		// its vertical direction, is added to it.
		Vector3 travel = transform.position - previousPosition;
		transform.eulerAngles = defaultAngle + Vector3.forward * Vector3.Angle(Vector3.right, travel) * Mathf.Sign(travel.y);
		previousPosition = transform.position;
	}
}
