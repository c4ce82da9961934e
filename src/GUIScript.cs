using UnityEngine;

/// <summary>
/// Class name differs from the file name, so Unity cannot attach it as a component.
/// </summary>
public class GUIScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
