using UnityEngine;

public class Shadow : MonoBehaviour
{
	bool _hidden = false;

	public bool hidden
	{
		get{return _hidden;}
		set
		{
			_hidden = value;
			// Requires Awake to have created shadowInstance first.
			shadowInstance.renderer.enabled = !value;
		}
	}
	public Transform shadowPrefab;
	public Transform shadowHolder;

	public Transform floor;
	
	private Transform shadowInstance;

	private bool doUpdate = true;

	void Awake()
	{
		if (floor == null)
		{
			floor = GameObject.FindWithTag("Floor").transform;
		}

		if (shadowHolder == null)
		{
			GameObject holder = GameObject.Find("Shadows");
			if (holder != null) {
				shadowHolder = holder.transform;
			} else {
				shadowHolder = new GameObject("Shadows").transform;
			}
		}

		// Shadow is a separate object under the holder, so it does not rotate or scale with this
		// object.
		shadowInstance = Instantiate(shadowPrefab, new Vector3(transform.position.x, floor.position.y, 0f), Quaternion.identity) as Transform;
		shadowInstance.parent = shadowHolder;
		// Render queue 0 draws the shadow before other geometry.
		shadowInstance.renderer.material.renderQueue = 0;
	}

	void FixedUpdate()
	{
		if(!doUpdate)
			return;

		//position
		shadowInstance.position = new Vector3(transform.position.x, floor.position.y, 0f);

		//scale and alpha, based on distance to floor
		float distanceFromFloor = Camera.main.WorldToScreenPoint(transform.position).y / Screen.height;
		// Fraction of screen height, so 0 at bottom edge, 1 at top; at 0.5 the shadow is scaled
		// 1.5 and tinted alpha 0.25.
		shadowInstance.localScale = Vector3.one + Vector3.one * distanceFromFloor;
		// Alpha (1 - d) * 0.5 goes negative if the object is above the top edge of the screen.
		shadowInstance.renderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, (1f - distanceFromFloor) * 0.5f));
	}

	void OnPool()
	{
		//avoid starting the update until OnSpawn is called, in case the spawnable is used again
		doUpdate = false;
		
		//if the shadowInstance has already been "pooled", put it on a hidden layer
		if(shadowInstance!=null){
			// Layer 13 is used to hide the shadow while pooled; OnSpawn restores layer 0.
			shadowInstance.gameObject.layer = 13;
		}
	}
	
	void OnSpawn()
	{
		//allow the updating
		doUpdate = true;
		
		//set position and scale to be able to pop up shadowInstance again
		shadowInstance.position = new Vector3(transform.position.x, floor.position.y, 0f);
		//scale and alpha, based on distance to floor
		float distanceFromFloor = Camera.main.WorldToScreenPoint(transform.position).y / Screen.height;
		shadowInstance.localScale = Vector3.one + Vector3.one * distanceFromFloor;
		shadowInstance.renderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, (1f - distanceFromFloor) * 0.5f));
		
		//shadowInstance comeback to visible layer
		shadowInstance.gameObject.layer = 0;
	}

	void OnDestroy()
	{
		//delete the simulated shadow only if this object is deleted
		if(shadowInstance!=null){
			Destroy(shadowInstance.gameObject);
		}
	}
}
