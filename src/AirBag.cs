/*
 * Catches airborne bunnies: each trigger contact with an AirborneBunny-tagged object spends one
 * use, spawns an unpaused Bunny there and pools the airborne one.
 */
using UnityEngine;

public class AirBag : MonoBehaviour
{
	public Transform bunnyBallPrefab;
	public SpawnDirector spawnDirector;
	
	private int _uses;
	private float heightPerUse = 0.25f;
	
	public int uses {
		get { return _uses; }
		set {
			_uses = value;
			Vector3 scale = transform.localScale;
			// Height follows the remaining uses: 4 uses give a y-scale of 1.0, which shrinks by
			// 0.25 per catch.
			transform.localScale = new Vector3(scale.x, heightPerUse*_uses, scale.z);
		}
	}
	
	void Start()
	{
		spawnDirector = GameObject.Find("SpawnDirector").GetComponent<SpawnDirector>();
		uses = 4;
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "AirborneBunny" && uses > 0)
		{
			uses--;
			
			Transform newBunny = spawnDirector.SpawnAtWorldPosition("Bunny", col.transform.position);
			newBunny.GetComponent<BunnyHop>().pause = false;
			
			SpawnDirector.PoolObject(col.gameObject);
		}
	}
}
