using UnityEngine;

/// <summary>
/// While enabled, returns its object to the spawn pool once it has left the main camera's view.
/// Code enables it on a bunny that hops away; pooling switches it off again.
/// </summary>
public class PoolOnScreenExit : MonoBehaviour
{
	void Update()
	{
		Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
		if(screenPosition.x < 0 || screenPosition.x > Screen.width || screenPosition.y < 0 || screenPosition.y > Screen.height)
			SpawnDirector.PoolObject(gameObject);
	}
	
	void OnPool()
	{
		enabled = false;
	}
}
