/*
 * Spawns one copy of the assigned prefab four seconds after this object starts, at a fixed point
 * with no rotation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InstantiatePrefab : MonoBehaviour {
	
	public Transform prefab;
	
	IEnumerator Start () {
	
		yield return new WaitForSeconds(4);
		
		Instantiate(prefab, new Vector3(2.5f, -5f), Quaternion.identity);
	}
}
