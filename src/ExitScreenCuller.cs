using UnityEngine;
using System;

/*
	The PoolBox is an object that is placed close to the edge of the screen
*/
public class ExitScreenCuller : MonoBehaviour {
	public string[] tagsToCull;
	private BoxCollider boxCollider;
	
	void Start () {
		boxCollider = gameObject.GetComponent<BoxCollider>();
		// I need to work with an orthographic camera right now, this way I
		// don't really have to depend on the distance between the camera and the box.
		boxCollider.size = new Vector3(Camera.main.orthographicSize * 3, Camera.main.orthographicSize * 2, Camera.main.farClipPlane);
		// The center should be the middle point between the camera and the box end.
		// That way, we don't have to move the PoolBox around when we move the camera, we
		// only have to recalculate.
		boxCollider.center = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z + Camera.main.farClipPlane / 2);
	}
	
	void OnTriggerExit (Collider col) {
		if(!enabled) return;
        // Only objects whose tag is listed are pooled. Leaving the box is the trigger, so an
        // object that spawns outside it is never culled.
        if (Array.IndexOf(tagsToCull, col.gameObject.tag) >= 0) {
            SpawnDirector.PoolObject(col.gameObject);
        }
	}
}
