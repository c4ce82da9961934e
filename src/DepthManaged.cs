/*
 * Registers its transform once, in Awake, with the scene's DepthManager in the default depth
 * group.
 */
using UnityEngine;

public class DepthManaged : MonoBehaviour 
{
	private DepthManager depthManager;
	
	public int defaultDepthGroup;

	private int _depthGroup;
	public int depthGroup
	{
		get{return _depthGroup;}
		// Later changes only store the number and do not register the object again.
		set
		{
			_depthGroup = value;
		}
	}
	
	void Awake () 
	{
		depthManager = FindObjectOfType(typeof(DepthManager)) as DepthManager;
		depthGroup = defaultDepthGroup;
		depthManager.AddObjectToGroup(transform, depthGroup);
	}
}
