/*
 * Plays "ascend" on spawn; PoolIt stops it and pools the object.
 */
using UnityEngine;

public class BunnyGhostAnimator : MonoBehaviour
{
	void OnSpawn(){
		animation.Play("ascend");
	}
	
	public void PoolIt(){
		animation.Stop();
		SpawnDirector.PoolObject(this.gameObject);
	}
}
