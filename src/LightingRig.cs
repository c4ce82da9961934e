/*
 * Eases a shared darkness material's alpha toward a target level and retargets every child
 * spotlight, doing neither while useLightingRig is false.
 */
using UnityEngine;

public class LightingRig : MonoBehaviour {

	public bool useLightingRig = false;
	private SpotLight[] spotlights;
	private float targetDarkness;
	public Material darknessMaterial;

	// Use this for initialization
	void Start () {
		spotlights = gameObject.GetComponentsInChildren<SpotLight>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!useLightingRig) {
			return;
		}

		// Each frame moves a share of 2 × deltaTime toward the target, so alpha approaches it
		// gradually; colour is forced to black.
		darknessMaterial.color = Color.Lerp(darknessMaterial.color, new Color(0,0,0,targetDarkness), Time.deltaTime * 2f);
	}

	public void SetTargetForAll(Transform target) {
		if (!useLightingRig) {
			return;
		}
		
		foreach(SpotLight spotlight in spotlights) {
			spotlight.SetTarget(target);
		}
	}

	public void SetDarknessLevel(double targetDarkness) {
		this.targetDarkness = (float)targetDarkness;
	}

}
