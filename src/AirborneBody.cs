/*
 * Base for objects that drop onto the floor. Each physics step it optionally spins, then moves
 * down by the game fall speed divided by drag plus a decaying momentum. When the sphere's bottom
 * comes within one step of the floor, it snaps down and calls OnLanded. Subclasses override the
 * virtual hooks for spawning, pooling, landing and the moment extra momentum has faded.
 */
using UnityEngine;

public class AirborneBody : MonoBehaviour
{
	public Vector2 randomRotationSpeedRange = new Vector2(60, 120);
	public float drag = 1.0f;
	private Transform floor;
	
	#region Properties
	
	public bool _rotate;
	public bool rotate
	{
		get { return _rotate; }
		set { _rotate = value; }
	}
	
	protected SphereCollider sphereCollider;
	public bool destroyOnLand;
	private float rotationSpeed;
	
	#endregion
	
	protected Vector2 momentum = Vector2.zero;
	
	protected Vector3 defaultScale;
	
	protected virtual void Awake()
	{
		floor = GameObject.FindWithTag("Floor").transform;
		sphereCollider = gameObject.GetComponent<SphereCollider>();
		sfxSource = GameObject.Find("Audio/SFX").GetComponent<AudioSource>();
		
		defaultScale = transform.localScale;
	}
	
	protected virtual void OnPool()
	{
		doUpdate = false;
		momentum = Vector2.zero;
		isFalling = false;
		doUpdate = false;
	}
	
	protected virtual void OnSpawn()
	{
		doUpdate = true;
		
		// Spin speed is drawn from the range with a random sign, for example 60 to 120 degrees per
		// second in either direction.
		rotationSpeed = Random.Range(randomRotationSpeedRange.x, randomRotationSpeedRange.y) * (Random.value > 0.5f ? 1 : -1);
	}
	
	private bool isFalling = true;
	
	protected bool doUpdate = true;
	
	void FixedUpdate()
	{
		if(!doUpdate) return;
		
		// rotate
		if(rotate)
		{
			transform.eulerAngles += Vector3.forward * rotationSpeed * Time.deltaTime;
		}
		
		// fall
		float fall = (GameSettings.fallSpeed / drag) * Time.deltaTime;
		// The distance is measured from the bottom of the sphere collider, whose radius is
		// multiplied by the y-scale.
		float distanceFromGround = Mathf.Abs(floor.position.y - (transform.position.y - sphereCollider.radius * transform.localScale.y));
		
		if(distanceFromGround < fall) //objects have been allowed to penetrate slightly into the floor
		{
			transform.position -= Vector3.up * distanceFromGround;
			OnLanded();
		}
		else
		{
			// fade momentum back towards the static fall speed in a frame-rate-independent way (60fps)
			const float FALL_EASE = 0.005153775f;
			// Because the exponent is the step time, the factors over one second of steps multiply
			// to FALL_EASE. That leaves about 0.5 percent of the momentum, whatever the step size.
			momentum *= Mathf.Pow(FALL_EASE, Time.deltaTime);
			
			// set position
			transform.position += (Vector3)momentum * Time.deltaTime - Vector3.up * fall;
			
			// determine when secondary momentum has gone down far enough to consider the body actually falling
			if(!isFalling && (momentum.y-GameSettings.fallSpeed)/60.0f < 0.01f)
			{
				isFalling = true;
				OnBeganFalling();
			}
		}
		
		// stop from sinking below floor
		if(transform.position.y < floor.position.y)
		{
			transform.position = new Vector3(transform.position.x, floor.position.y + sphereCollider.radius * transform.localScale.y, transform.position.z);
		}
	}
	
	// sound effect
	protected AudioSource sfxSource;
	public AudioClip[] landSounds;
	
	protected virtual void OnLanded()
	{
		// This stops all further FixedUpdate steps, so a landed body stays where it is.
		doUpdate = false;
		
		// play sound
		if(landSounds != null && landSounds.Length > 0)
		{
			sfxSource.PlayOneShot(landSounds[Random.Range(0, landSounds.Length)]);
			// GamemodeManager is told whether the landing was silent, which is true only when no
			// land sounds are assigned.
			GamemodeManager.instance.AirborneBodyLanded(gameObject, false);
		}
		else
		{
			GamemodeManager.instance.AirborneBodyLanded(gameObject, true);
		}
		
		// pool, if necessary
		if(destroyOnLand)
		{
			SpawnDirector.PoolObject(gameObject);
		}
	}
	
	public virtual void SetMomentum(Vector2 _momentum)
	{
		momentum = _momentum;
		// Clearing isFalling lets OnBeganFalling fire again once this new momentum has faded.
		isFalling = false;
	}
	
	protected virtual void OnBeganFalling()
	{
		
	}
}
