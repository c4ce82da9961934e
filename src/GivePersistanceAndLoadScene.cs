/*
 * Marks the listed objects to survive scene changes, then loads the named scene straight away.
 */
using UnityEngine;

public class GivePersistanceAndLoadScene : MonoBehaviour {

	public GameObject[] objectsToPersist;
	public string nameOfSceneToLoad;

	void Start () {
		foreach (GameObject go in objectsToPersist)
			DontDestroyOnLoad (go);
		Application.LoadLevel (nameOfSceneToLoad);
	}
}
