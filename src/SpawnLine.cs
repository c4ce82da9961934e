using UnityEngine;

/// <summary>
/// Places spawned or respawned objects at a fraction along a line centred on this transform.
/// </summary>
public class SpawnLine : MonoBehaviour
{
	public float lineLength;
	
	public Vector3 lineDirection = Vector3.right;
	
	private float halfLineLength;
	
	public Vector3 spawnOffsetDirection;
	
	// Use this for initialization
	void Awake () 
	{
		// Cached once in Awake, so changing lineLength at runtime leaves the gizmo and spawn
		// positions using the old half length.
		this.halfLineLength = this.lineLength / 2;	
	}
	
	public Transform SpawnAtLinePosition (SpawnDirector.Spawnable spawnable, float linePosition)
	{
		// 0 maps to the start of the line and 1 to its end; e.g. length 10 and position 0.3 gives
		// 3 units past the start, i.e. 2 units left of centre.
		linePosition = Mathf.Clamp01(linePosition);
		// compute pos
		Vector3 spawnPosition = this.transform.position + this.lineDirection * -this.halfLineLength + this.lineDirection * (this.lineLength * linePosition);
		
		// allow prefabs to be 'generic' to certain gamemodes or use dynamically loaded prefabs
		// so just request the prefab from the managed object pool
		GameObject instance = spawnable.ReleaseInstance(spawnPosition);
		
		// HACK modify pos - put it behind and offset in a direction
		Collider collider = instance.GetComponentInChildren<Collider>();
		if(collider != null)
		{
			// Pushes the instance out by its collider's half size along the offset direction, so a
			// wide object sits fully behind the line rather than straddling it.
			instance.transform.position += Vector3.Scale(this.spawnOffsetDirection.normalized, collider.bounds.extents);
		}
		
		return instance.transform;
	}
	
	/// <summary>
	/// Unlike SpawnAtLinePosition, linePosition is not clamped here, so values outside 0..1 place
	/// the object beyond the line ends.
	/// </summary>
	public void RespawnAtLinePosition(Transform instanceToRespawn, float linePosition)
	{
		// compute pos
		Vector3 spawnPosition = this.transform.position + this.lineDirection * -this.halfLineLength + this.lineDirection * (this.lineLength * linePosition);
		// Keeps the instance's own z so respawning never changes its depth layer.
		instanceToRespawn.position = new Vector3(spawnPosition.x, spawnPosition.y, instanceToRespawn.position.z);
		
		// HACK modify pos - put it behind and offset in a direction
		Collider collider = instanceToRespawn.GetComponentInChildren<Collider>();
		if(collider != null)
		{
			instanceToRespawn.position += Vector3.Scale(this.spawnOffsetDirection.normalized, collider.bounds.extents);
		}
	}
	
	void OnDrawGizmos ()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawLine(this.transform.position - this.lineDirection * this.halfLineLength, this.transform.position + this.lineDirection * this.halfLineLength);
	}
}
