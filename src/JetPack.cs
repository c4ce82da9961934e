/*
 * Moves the player toward assigned targets and lets it fall back to the floor. AssignTarget sets a
 * target and the flying state; FixedUpdate flies toward it, then falls with decaying momentum
 * until touching the floor and calling PlayerScript.OnLanded. Each tick the position is clamped
 * above the floor, and to the screen edges while PlayerScript is enabled. Autopilot keeps
 * assigning random targets while it runs.
 */
using UnityEngine;
using System.Collections;

public class JetPack : MonoBehaviour {
	private PlayerScript playerScript;
	private SphereCollider sphereCollider;
	
	public ParticleEmitter smokeTrailParticles;
	
	public AudioClip boostSound;
	public AudioClip landedSound;
	private AudioSource audioSource;
	
	private JetBunnyAnimator jetBunnyAnimator;
	
	private float _flySpeed = 30f;
	public double flySpeed {
		get {
			return _flySpeed;
		}
		set {
			_flySpeed = (float)value;
		}
	}
	/// <summary>
	/// Screen-pixel inset kept clear on every edge when Autopilot picks a random target.
	/// </summary>
	private float noFlyBoarder = 100;
	
	public bool _flying = false;
	public bool flying {
		get {
			return _flying;
		}
	}
	
	public bool _onFloor = false;
	public bool onFloor {
		get {
			return _onFloor;
		}
		protected set {
			_onFloor = value;
		}
	}
	
	private Vector3 targetPosition;
	
	private Vector3 _momentum;
	public Vector3 momentum {
		get {
			return _momentum;
		}
	}
	
	public bool paused = false;
	
	public Transform floor;
	
	// SFX VARIABLES
	public TrailRenderer[] flameTrails;
	
	void Start () {
		playerScript = GetComponent<PlayerScript>();
		audioSource = GameObject.Find("Audio/SFX").GetComponent<AudioSource>();
		sphereCollider = gameObject.GetComponent<SphereCollider>();
		
		jetBunnyAnimator = GetComponent<JetBunnyAnimator>();
		
		// Trails and smoke take the render queue of the first mesh under the root so they draw in
		// the same queue as the body.
		int renderQueue = transform.root.GetComponentInChildren<MeshRenderer>().sharedMaterial.renderQueue;
		
		for(int i = 0; i < flameTrails.Length; i++) {
			flameTrails[i].material.renderQueue = renderQueue;
		}
		
		smokeTrailParticles.renderer.material.renderQueue = renderQueue;
	}
	
	public void Reset() {
		_flySpeed = 30f;
		
		SetFlame(0);
		
		_flying = false;
	}
	
	public void SetFlame(int flameIndex) {
		for(int i = 0; i < flameTrails.Length; i++) {
			// Only the trail at flameIndex is enabled with a 0.15 trail time; an index outside the
			// array disables them all.
			bool active = i == flameIndex;
			
			flameTrails[i].enabled = active;
			flameTrails[i].time = active ? 0.15f : 0;
		}
	}

	void FixedUpdate () {
		if(paused)
			return;
		
		if(_flying) {
			Vector3 direction = (targetPosition - transform.position).normalized;
			float tickSpeed = _flySpeed * Time.deltaTime;
			float distToTarget = Vector3.Distance(transform.position, targetPosition);
			
			_momentum = direction * tickSpeed;
			
			// When the remaining distance is shorter than one step, snap onto the target instead
			// of overshooting and switch to falling.
			if(distToTarget < tickSpeed) {
				transform.position += direction * distToTarget;
				transform.rotation = Quaternion.identity;
				jetBunnyAnimator.PlayAnimation("fall");
				_flying = false;
				smokeTrailParticles.emit = false;
			} else {
				transform.position += direction * tickSpeed;
				smokeTrailParticles.emit = true;
			}
		} else if(!_onFloor) {
			float tickSpeed = GameSettings.fallSpeed * 1.5f * Time.deltaTime;
			// Gap between the floor and the sphere's bottom, which sits radius times y scale below
			// the centre.
			float distToFloor = Mathf.Abs(floor.position.y - (transform.position.y - sphereCollider.radius * transform.localScale.y));
			
			if(distToFloor <= tickSpeed) {
				_onFloor = true;
				transform.position -= Vector3.up * distToFloor;
				
				if(!playerScript.onFire)
					smokeTrailParticles.emit = false;
				
				playerScript.OnLanded();
				audioSource.PlayOneShot(landedSound);
			} else {
				transform.position += _momentum - Vector3.up * tickSpeed;
			}
			
			// Raising the constant to deltaTime makes momentum shrink by the same factor per
			// second whatever the step length.
			_momentum *= Mathf.Pow(5.6632166e-07f, Time.deltaTime);
		}
		
		if(transform.position.y - collider.bounds.extents.y < floor.position.y) {
			transform.position = new Vector3(transform.position.x, floor.position.y + sphereCollider.radius * transform.localScale.y, transform.position.z);
		}
		
		//bound at screen edges
		if(playerScript.enabled) {
			float leftBound = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
			float rightBound = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x;
			
			if(transform.position.x < leftBound) {
				transform.position = new Vector3(leftBound, transform.position.y, transform.position.z);
			} else if(transform.position.x > rightBound) {
				transform.position = new Vector3(rightBound, transform.position.y, transform.position.z);
			}
		}
	}
	
	public void AssignTarget(Vector3 target) {
		paused = false;
		// Target y is raised to at least the height where the sphere rests on the floor, and z
		// stays at the current depth.
		targetPosition = new Vector3(target.x, Mathf.Max(target.y, floor.position.y + sphereCollider.radius*transform.localScale.y), transform.position.z);
		
		_flying = true;
		_onFloor = false;
		
		transform.rotation = (Quaternion.FromToRotation(Vector3.up, targetPosition - new Vector3(transform.position.x, transform.position.y, transform.position.z)));
		// Scale x becomes -1 when the target is not to the right, mirroring the model.
		transform.localScale = (transform.position.x < targetPosition.x) ? Vector3.one : new Vector3(-1,1,1);
		
		audioSource.PlayOneShot(boostSound);
		
		jetBunnyAnimator.PlayAnimation("fly");
	}
	
	public void Fall() {
		_flying = false;
	}
	
	public void RunAutopilot() {
		// Started by name so StopCoroutine with the same string can stop it.
		StartCoroutine("Autopilot");
	}
	
	public void StopAutopilot() {
		StopCoroutine("Autopilot");
	}
	
	IEnumerator Autopilot() {
		while(true) {
			while(_flying)
				yield return null;
			
			yield return new WaitForSeconds(Random.Range(0.5f, 2));
			
			// Targets a random screen point inset by noFlyBoarder on each edge; while on fire this
			// pass assigns nothing.
			if(!playerScript.onFire) //don't fly if the player is engulfed in flames
				AssignTarget(Camera.main.ScreenToWorldPoint(new Vector3(Random.Range(noFlyBoarder, Screen.width - noFlyBoarder), Random.Range(noFlyBoarder, Screen.height - noFlyBoarder))));
			yield return null;
		}
	}
}
