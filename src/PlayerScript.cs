using UnityEngine;
using System.Collections;

/// <summary>
/// The jet-pack bunny that the player steers. While enabled, a touch that begins flies it to that
/// point of the screen. Touching an airborne bunny catches it (five at most), landing saves the
/// bunnies it carries, a fireball sets it on fire unless a shield takes the hit, and coins and
/// bullet-time carrots are picked up. It raises GamemodeManager's player events for all of this.
/// A combo is a landing that saves more than one bunny: a run of catches in one flight. The modes
/// pay it with a coin above the player's head and a higher arcade multiplier, which a lost bunny or
/// a fireball hit resets, so it rewards staying up for more catches rather than landing after each.
/// Combo is raised before PlayerLand, so that landing already scores at the multiplier shown.
/// </summary>
public class PlayerScript : MonoBehaviour {
	private const int maxBunniesCarried = 5; // the HUD's capacity meter has five icons
	private const float fireDuration = 3f; // scaled seconds
	private const float bulletTimeDuration = 1.5f; // scaled seconds held at quarter speed, about 6 s
	
	private JetPack jetPack;
	private JetBunnyAnimator jetBunnyAnimator;
	private BunnyCluster bunnyCluster;
	private Vector3 startPosition;
	private bool shielded;
	
	private bool _onFire;
	public bool onFire {
		get {
			return _onFire;
		}
	}
	
	void Awake () {
		jetPack = GetComponent<JetPack>();
		jetBunnyAnimator = GetComponent<JetBunnyAnimator>();
		bunnyCluster = transform.FindChild("bunny_cluster").GetComponent<BunnyCluster>();
		startPosition = transform.position;
	}
	
	// Runs only while enabled, which is what makes enabled the player's control.
	void Update () {
		// No flight while burning, nor while time stands still (paused, or a tap-here instruction
		// that LevelDirector answers itself).
		if(_onFire || Time.timeScale == 0)
			return;
		
		if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
			Boost(Camera.main.ScreenToWorldPoint(Input.touches[0].position));
	}
	
	public void Boost(Vector3 worldTarget) {
		jetPack.AssignTarget(worldTarget);
		GamemodeManager.instance.PlayerFly();
	}
	
	// Called by JetPack on touching the floor.
	public void OnLanded() {
		int numBunnies = bunnyCluster.numBunnies;
		
		if(!_onFire)
			jetBunnyAnimator.PlayAnimation("land");
		
		if(numBunnies > 1)
			GamemodeManager.instance.Combo(transform.position);
		
		GamemodeManager.instance.PlayerLand(numBunnies);
		if(numBunnies > 0) {
			GamemodeManager.instance.BunniesSaved(numBunnies);
			bunnyCluster.Release(true);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.tag == "AirborneBunny") {
			if(bunnyCluster.numBunnies < maxBunniesCarried) {
				SpawnDirector.PoolObject(other.gameObject);
				bunnyCluster.AddBunny();
				GamemodeManager.instance.BunnyCaught(bunnyCluster.numBunnies, true);
			}
		}
		else if(other.GetComponent<AirborneFireball>() != null) {
			SpawnDirector.PoolObject(other.gameObject);
			GamemodeManager.instance.PlayerHitHazard();
			if(shielded)
				shielded = false;
			else
				CatchFire();
		}
		else if(other.tag == "Coin") {
			SpawnDirector.PoolObject(other.gameObject);
			Bank.instance.currency.quantity += CoinPickup.coinValue;
			GamemodeManager.instance.PlayerGotPickup("Coin");
		}
		else if(other.tag == "BulletTime") {
			SpawnDirector.PoolObject(other.gameObject);
			TimeManager.instance.DoBulletTime(bulletTimeDuration);
			GamemodeManager.instance.PlayerGotPickup("BulletTime");
		}
	}
	
	private void CatchFire() {
		_onFire = true;
		jetPack.Fall();
		// The smoke trail is the burn; JetPack keeps it on after landing while onFire.
		jetPack.smokeTrailParticles.emit = true;
		jetBunnyAnimator.PlayAnimation("onFire");
		StopCoroutine("Burn");
		StartCoroutine("Burn");
	}
	
	IEnumerator Burn() {
		yield return new WaitForSeconds(fireDuration);
		jetBunnyAnimator.PlayAnimation(jetPack.onFloor ? "idle" : "fall");
		StopFire();
	}
	
	// Puts the fire out without changing the animation, which the callers set themselves.
	public void StopFire() {
		StopCoroutine("Burn");
		if(_onFire) {
			_onFire = false;
			// JetPack turns it back on while flying.
			jetPack.smokeTrailParticles.emit = false;
		}
	}
	
	// The Fire Jacket: takes the next fireball hit.
	public void CreateShield() {
		shielded = true;
	}
	
	public void Reset() {
		transform.position = startPosition;
		transform.rotation = Quaternion.identity;
		bunnyCluster.Release(false);
		StopFire();
		shielded = false;
		jetPack.Reset();
		jetBunnyAnimator.PlayAnimation("idle");
	}
}
