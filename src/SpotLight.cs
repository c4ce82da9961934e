/*
 * Each frame, turns this object so its downward axis eases toward an assigned target.
 */
using UnityEngine;

public class SpotLight : MonoBehaviour 
{
	public Transform target;
	
	public void SetTarget(Transform target)
	{
		this.target = target;
	}
	
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(this.target != null)
		{
			// Z is dropped from both points, so only the direction in the XY plane is aimed at.
			Quaternion rot = Quaternion.FromToRotation(-Vector3.up, (new Vector3(this.target.position.x, this.target.position.y)) - new Vector3(this.transform.position.x, this.transform.position.y));
			// Slerping by deltaTime times 3 eases the turn in over several frames.
			this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, rot, Time.deltaTime * 3.0f);
		}
	}
}
