/*
 * Sends the configured message to a target object whenever Unity reports the Escape key, which is
 * how the Android back button arrives; the target is looked up by name in Start if it is not set.
 */
using UnityEngine;

public class AndroidBackButton : MonoBehaviour {

	public GameObject backButtonMessageTarget;
	public string backButtonMessageTargetName;
	public string backButtonMessage;
	
	void Start () {
		if (backButtonMessageTarget == null)
			backButtonMessageTarget = GameObject.Find (backButtonMessageTargetName);
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			backButtonMessageTarget.SendMessage (backButtonMessage);
		}
	}
}
