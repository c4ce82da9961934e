/*
 * Keeps spawned fire props on animated dummy transforms so the juggler appears to juggle them.
 * SetNumberToJuggle spawns one prop per dummy index, FixedUpdate copies each dummy's x, y and z
 * rotation onto its prop and respawns pooled props, and the doJuggling flag gates all of it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Juggler : MonoBehaviour {
	private const float TwoPi = Mathf.PI * 2f;
	
	private CharacterAnimator characterAnimator;
	
	private List<string> propSpawnableNames;
	private List<Transform> propInstances;
	private List<float> propPhases;
	
	private float phaseBetweenThrows;
	
	public float _juggleHeight = 1f;
	public float juggleHeight {
		get {
			return _juggleHeight;
		}
		set {
			_juggleHeight = value;
			// Height is applied as the y scale of the first dummy's parent, stretching the dummies
			// under it vertically.
			propDummies[0].parent.localScale = new Vector3(propDummies[0].parent.localScale.x, value, propDummies[0].parent.localScale.z);
		}
	}
	
	private float ang = 0;
	public float juggleWidth = 0.7f;
	public float juggleYOffset = 0.3f;
	
	private float moveSpeed = 1;
	private Vector3 moveDirection;
	
	public bool _doMove = false;
	public bool doMove {
		get {
			return _doMove;
		}
		set {
			_doMove = value;
		}
	}
	
	private bool _doJuggling = false;
	public bool doJuggling {
		get {
			return _doJuggling;
		}
		set {
			_doJuggling = value;
			
			// The setter can run before Awake, so the animator is fetched on demand.
			if(characterAnimator == null)
				characterAnimator = GetComponent<CharacterAnimator>();
			
			if(value)
				characterAnimator.PlayAnimation("juggle");
			else
				characterAnimator.PlayAnimation("idle");
		}
	}
	
	public Transform[] propDummies;

	void Awake () {
		// Direction points toward x = 0; e.g. at x = 4 it is (-1, 0, 0), and at x = 0 it is zero
		// so the juggler never moves.
		moveDirection = (Vector3.right *- transform.position.x).normalized;
		characterAnimator = GetComponent<CharacterAnimator>();
		
		if(doJuggling)
			characterAnimator.PlayAnimation("juggle");
		else
			characterAnimator.PlayAnimation("idle");
	}
	
	public void PropSwap(string spawnableName) {
		// The two-argument Vector3 puts the new prop at z = 0; the old first prop goes back to the
		// pool.
		Transform props = SpawnDirector.instance.SpawnAtWorldPosition(spawnableName, new Vector3(propInstances[0].position.x, propInstances[0].position.y));
		
		SpawnDirector.PoolObject(propInstances[0].gameObject);
		propInstances[0] = props;
	}
	
	public void SetNumberToJuggle(int num) {
		Debug.Log("Setting " + num + " props to juggle");
		
		if(propInstances != null && propInstances.Count > 0) {
			foreach(Transform t in propInstances) {
				if(t != null)
					SpawnDirector.PoolObject(t.gameObject);
			}
			
			propInstances.Clear();
		}

		propInstances = new List<Transform>(num);

		// Props map to dummies by index, so num must not exceed propDummies.Length.
		for(int n = 0; n < num; n++) {
			Transform props = SpawnDirector.instance.SpawnAtWorldPosition("FireJuggleProp", propDummies[n].position);
			propInstances.Add(props);
		}
	}
	
	private void OnPool() {
		// Pool messages set the field directly, skipping the setter's animation change.
		_doJuggling = false;
	}
	
	private void OnSpawn() {
		_doJuggling = true;
	}
	
	void FixedUpdate () {
		if(!_doJuggling)
			return;
		
		if(_doMove) {
			float tickSpeed = moveSpeed * Time.deltaTime;
			transform.position += moveDirection * tickSpeed;
		}
		
		for(int i = 0; i < propInstances.Count; i++) {
			if(propInstances[i].gameObject.layer == SpawnDirector.poolLayer || propInstances[i].gameObject.layer == SpawnDirector.poolLimboLayer) {
				// A prop found in a pool layer is respawned only when its dummy's local y is below
				// 0.1, so it reappears low in the arc.
				if(propDummies[i].localPosition.y < 0.1f) {
					Transform prop = SpawnDirector.instance.SpawnAtWorldPosition("FireJuggleProp", propDummies[i].position);
					propInstances[i] = prop;
				}
			} else {
				propInstances[i].position = new Vector3(propDummies[i].position.x, propDummies[i].position.y, propInstances[i].position.z);
				propInstances[i].eulerAngles = new Vector3(0, 0, propDummies[i].eulerAngles.z);
			}
		}
	}
	
	private void OnDestroy() {
		if(propInstances == null)
			return;
		foreach(Transform t in propInstances) {
			if(t != null)
				SpawnDirector.PoolObject(t.gameObject);
		}
	}
}
