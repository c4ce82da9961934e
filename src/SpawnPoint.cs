using UnityEngine;

/// <summary>
/// Spawns or respawns objects at this transform, nudged by the collider extents along
/// spawnOffsetDirection.
/// </summary>
public class SpawnPoint : MonoBehaviour 
{
	public Vector3 spawnOffsetDirection;
	
	public bool preserveZPosition = true;
	
	// UNITY CALLBACKS

	protected virtual void Awake ()
	{
	}

	public virtual Transform Spawn (SpawnDirector.Spawnable spawnable)
	{
		Vector3 position = this.transform.position;
		GameObject instance = spawnable.ReleaseInstance(position);

		// HACK modify pos - put it behind and offset in a direction
		Collider collider = instance.GetComponentInChildren<Collider>();
		if(collider != null)
		{
			instance.transform.position += Vector3.Scale(this.spawnOffsetDirection.normalized, collider.bounds.extents);
		}
		
		return instance.transform;
	}
	
	public void Respawn (Transform instanceToRespawn)
	{
		Vector3 destPos = this.transform.position;
		// When preserveZPosition is set the object keeps its depth; otherwise it takes this
		// point's z.
		instanceToRespawn.position = new Vector3(this.transform.position.x, this.transform.position.y, (this.preserveZPosition) ? instanceToRespawn.position.z : destPos.z);
		
		// HACK modify pos - put it behind and offset in a direction
		Collider collider = instanceToRespawn.GetComponentInChildren<Collider>();
		if(collider != null)
		{
			// The offset is applied after the z choice, so a nonzero z in spawnOffsetDirection
			// still shifts depth.
			instanceToRespawn.position += Vector3.Scale(this.spawnOffsetDirection.normalized, collider.bounds.extents);
		}
	}
	
}
