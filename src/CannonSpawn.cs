/*
 * Turns a cannon toward a requested direction over a countdown, then fires a spawned object along
 * its up axis. AimAndFire stores the payload, speed and duration and starts the countdown. Update
 * eases the barrel, turns the sparks and crank with it, and fires when the time runs out. Reset,
 * hooked to BaseGamemode.Reset while enabled, and TerminateCountdown both stop the countdown
 * without firing.
 */
using UnityEngine;

public class CannonSpawn : MonoBehaviour
{
	public SpawnPoint		spawnPoint;
	
	AudioSource				audioSource;
	public AudioClip		fireSound;
	public AudioClip		fuseSound;
	public AudioClip[]		crankSounds;
	float					timeTillNextCrankSound;
	int						crankSoundIndex;
	
	private SpawnDirector.Spawnable	spawnableToFire;
	private Vector3					targetDirection;

	private float					secondsTillFire = 0;
	private float					transitionDuration;
	private float					progress_1_0;

	private float					fireSpeed;

	private float					startAngle;
	private float					targetAngle;

	bool _countingDown = false;
	public bool countingDown
	{
		get{return _countingDown;}
		protected set
		{
			_countingDown = value;
		}
	}

	public Transform sparks;
	public Transform crank;

	private CannonAnimator cannonAnimator;
	
	void OnEnable()
	{
		BaseGamemode.Reset += Reset;
	}

	void OnDisable()
	{
		BaseGamemode.Reset -= Reset;
	}

	void Start()
	{
		audioSource = GameObject.Find("Audio/SFX").GetComponent<AudioSource>();

		cannonAnimator = transform.root.gameObject.GetComponent<CannonAnimator>();

		startAngle = transform.localEulerAngles.z;
	}
	
	void Update()
	{
		if(_countingDown)
		{
			// Fires once the remaining time is zero or below, so a zero duration fires on the next
			// frame without ever dividing by it.
			if(secondsTillFire <= 0)
			{
				Transform spawnedObject = spawnPoint.Spawn(spawnableToFire);
				
				AirborneBody airborneBody = spawnedObject.GetComponent<AirborneBody>();
				if(airborneBody != null)
				{
					airborneBody.enabled = true;

					// The velocity follows the barrel's current up axis, which has been eased to
					// or near the target angle.
					Vector2 velocity = (Vector2)transform.up * fireSpeed;
					airborneBody.SetMomentum(velocity);
				}
				cannonAnimator.PlayAnimation("hideSparks");
				cannonAnimator.PlayAnimation("fire");
				audioSource.PlayOneShot(fireSound);
				_countingDown = false;
			}
			else
			{
				// This falls from 1 to 0 over the countdown. For example, 1 s left of 2 s gives
				// 0.5, the halfway angle. Because LerpAngle's ends are swapped, 0 reaches
				// targetAngle.
				progress_1_0 = secondsTillFire / transitionDuration;
				float _x = Mathf.SmoothStep(0f,1f,progress_1_0);

				float oldAngle = transform.localEulerAngles.z;
				transform.localEulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(targetAngle, startAngle, _x));

				// The shortest difference, so a crossing of 0/360 does not count as a full turn.
				float angleDelta = Mathf.DeltaAngle(oldAngle, transform.localEulerAngles.z);
				sparks.localEulerAngles += Vector3.forward * angleDelta * transform.root.localScale.x;

				crank.transform.localEulerAngles += Vector3.forward * -angleDelta * 12f;
				timeTillNextCrankSound -= Time.deltaTime;
				// Crank clicks play only while the angle grows, at most one per clip length,
				// cycling through crankSounds and wrapping to the first.
				if(angleDelta > 0f && timeTillNextCrankSound <= 0f)
				{
					audioSource.PlayOneShot(crankSounds[crankSoundIndex]);
					timeTillNextCrankSound = crankSounds[crankSoundIndex].length;
					crankSoundIndex = crankSoundIndex == crankSounds.Length - 1 ? 0 : crankSoundIndex + 1;
				}
			}

			secondsTillFire -= Time.deltaTime;
		}
	}
	
	public void AimAndFire(SpawnDirector.Spawnable spawnableToFire, Vector2 direction, float secondsTillFire, float fireSpeed)
	{
		this.spawnableToFire = spawnableToFire;
		targetDirection = direction.normalized;

		transitionDuration = this.secondsTillFire = secondsTillFire;
		this.fireSpeed = fireSpeed;

		_countingDown = true;

		startAngle = transform.localEulerAngles.z;
		// The angle from up runs from 0 to 180 and is signed by the root's x scale, so a mirrored
		// cannon turns the other way. For example, direction (1,0) with scale 1 gives -90.
		targetAngle = Vector3.Angle(Vector3.up, targetDirection) * -transform.root.localScale.x;
		
		cannonAnimator.PlayAnimation("sparking");
	}

	/// <summary>
	/// Resets the cannon to a neutral state.
	/// </summary>
	public void Reset()
	{
		Debug.Log("cannon reset");
		_countingDown = false;
		cannonAnimator.StopAnimation();
	}

	/// <summary>
	/// Terminates the countdown and does not fire.
	/// </summary>
	public void TerminateCountdown()
	{
		Debug.Log("cannon countdown terminated");
		_countingDown = false;
		cannonAnimator.StopAnimation();
	}
}
