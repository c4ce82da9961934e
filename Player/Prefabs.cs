// The host's part (not the game): the prefabs of scene 1 and its two persistent characters, built in
// code. Every spawnable that the code and the spawn data name, and every subject that the level data
// brings in, is a prefab of the SpawnDirector named as the data names it, with the components its
// scripts need and the named sprite parts their animators look up. SpawnDirector sends OnPool to what
// it pools, and SendMessage wants a receiver, so each spawnable has a component that answers it (the
// OnSpawn sent to what it spawns may go unanswered). Art, sound and animation clips are blank.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the prefabs (Build) and the RingMaster and WiseBunny of the scene (PersistentCharacters).
/// </summary>
public static class Prefabs
{
	public const int playerLayer = 8;

	public static Transform shadow;
	public static List<Transform> spawnables = new List<Transform>();

	static readonly string[] bunnyClips = { "idle", "hop", "falling", "falling_fast", "flying", "run_scared", "dead1", "dead2", "dead3",
		"tightrope_calm", "tightrope_panic", "juggling" };

	public static void Build(Transform floor)
	{
		spawnables.Clear();
		GameObject shadowObject = new GameObject("Shadow");
		Make.Mesh(shadowObject);
		shadow = Engine.Prefab(shadowObject).transform;

		// what the code spawns
		Spawnable(Bunny("Bunny", false));

		GameObject ghost = new GameObject("BunnyGhost");
		Make.Mesh(ghost);
		// the ghost rises and, at the end of its clip, pools itself
		Make.ClipWithEvents(ghost, "ascend", 1.5f, "PoolIt", 1.5f);
		ghost.AddComponent<BunnyGhostAnimator>();
		ghost.AddComponent<PoolOnScreenExit>().enabled = false;
		Spawnable(ghost);

		GameObject coin = new GameObject("Coin");
		coin.tag = "Coin";
		coin.AddComponent<SphereCollider>();
		Make.Part(coin, "sprite");
		coin.AddComponent<CoinAnimator>();
		coin.AddComponent<CoinPickup>();
		Spawnable(coin);

		GameObject multiplier = new GameObject("Multiplier");
		Make.Label("Label", multiplier, "x1");
		multiplier.AddComponent<Multiplier>();
		multiplier.AddComponent<PoolOnScreenExit>().enabled = false;
		Spawnable(multiplier);

		GameObject crashMats = new GameObject("CrashMatSet");
		CrashMat[] mats = new CrashMat[3];
		for(int i = 0; i < 3; i++)
		{
			GameObject mat = Make.Obj("Mat " + (i + 1), crashMats, -6 + 6 * i);
			Make.Mesh(mat);
			mat.AddComponent<BoxCollider>().size = new Vector3(4, 1, 1);
			mats[i] = mat.AddComponent<CrashMat>();
			mats[i].usedSound = Make.Sound("Crash Mat");
		}
		crashMats.AddComponent<CrashMatManager>().crashMats = mats;
		crashMats.AddComponent<PoolOnScreenExit>().enabled = false;
		Spawnable(crashMats);

		GameObject highwireBunny = Bunny("HighwireBunny", false);
		Shadow highwireShadow = highwireBunny.AddComponent<Shadow>();
		highwireShadow.shadowPrefab = shadow;
		highwireShadow.floor = floor;
		Spawnable(highwireBunny);

		GameObject lionAttack = new GameObject("lion_attack");
		Make.Mesh(lionAttack);
		Make.Clips(lionAttack, 0.5f, "attack");
		lionAttack.AddComponent<LionAttackAnimator>();
		Spawnable(lionAttack);

		GameObject fireProp = new GameObject("FireJuggleProp");
		Make.Parts(fireProp, "core", "glow");
		Make.Clips(fireProp, 0.5f, "burning");
		fireProp.AddComponent<FireAnimator>();
		Spawnable(fireProp);

		// what the spawn sequences fire; the cannons switch their AirborneBody on
		GameObject airborneBunny = Bunny("AirborneBunny", true);
		airborneBunny.AddComponent<AirborneBunny>();
		Spawnable(airborneBunny);

		GameObject fireball = new GameObject("Fireball");
		fireball.tag = "Fireball";
		fireball.AddComponent<SphereCollider>();
		Make.Part(fireball, "sprite");
		fireball.AddComponent<FireballSpriteAnimator>();
		fireball.AddComponent<AirborneFireball>();
		Spawnable(fireball);

		GameObject carrot = new GameObject("BulletTimeCarrot");
		carrot.tag = "BulletTime";
		carrot.AddComponent<SphereCollider>();
		Make.Parts(carrot, "blur", "carrot");
		GameObject trail = Make.Obj("trail", carrot);
		CarrotAnimator carrotAnimator = carrot.AddComponent<CarrotAnimator>();
		carrotAnimator.particleEmitter = trail.AddComponent<ParticleEmitter>();
		carrotAnimator.particleRenderer = trail.AddComponent<ParticleRenderer>();
		AirborneBody carrotBody = carrot.AddComponent<AirborneBody>();
		carrotBody.rotate = true;
		carrotBody.destroyOnLand = true;
		Spawnable(carrot);

		// the level data's subjects
		Spawnable(Character<BunnyClownAnimator>("BunnyClown", bunnyClips, "eye_L_mc", "eye_R_mc", "mouth_mc"));
		Spawnable(Character<BunnyDancerAnimator>("Dancer", bunnyClips, "eye_L_mc", "eye_R_mc", "mouth_mc"));
		Spawnable(Character<BunnyStrongmanAnimator>("Strongman", bunnyClips, "eye_L_mc", "eye_R_mc", "mouth_mc"));

		GameObject juggler = Character<BunnyJugglerAnimator>("Juggler", bunnyClips, "eye_L_mc", "eye_R_mc", "ear_L_mc", "ear_R_mc", "mouth_mc");
		Make.Clips(juggler, 1f, "juggling_loop");
		Make.Clips(juggler, 0.5f, "juggling_start");
		GameObject pattern = Make.Obj("pattern", juggler, 0, 0.5f);
		juggler.GetComponent<BunnyJugglerAnimator>().jugglingPatternAnimation = Make.Clips(pattern, 1f, "juggling_start", "juggling_loop");
		Juggler jugglerScript = juggler.AddComponent<Juggler>();
		jugglerScript.propDummies = new[] {
			Make.Obj("prop 1", pattern, -0.5f, 0.5f).transform, Make.Obj("prop 2", pattern, 0, 1).transform, Make.Obj("prop 3", pattern, 0.5f, 0.5f).transform
		};
		Spawnable(juggler);

		GameObject fox = Fox("Fox");
		Spawnable(fox);

		GameObject foxCannon = new GameObject("FoxCannon");
		foxCannon.transform.localScale = new Vector3(-1, 1, 1);
		Make.Mesh(foxCannon);
		Make.Clips(foxCannon, 1f, "idle", "idle_opDir", "fireFox", "fireFox_opDir", "roll", "roll_opDir");
		Make.Part(Make.Obj("sparks", foxCannon, 0, 1), "sparks_mc");
		FoxCannonAnimator foxCannonAnimator = foxCannon.AddComponent<FoxCannonAnimator>();
		foxCannonAnimator.oppositeDirection = true;
		foxCannonAnimator.wheelFromPositionX = 15;
		foxCannonAnimator.explosionAnimation = Make.Clips(Make.Obj("explosion", foxCannon, 0, 1), 0.5f, "explode");
		foxCannonAnimator.flashAnimation = Make.Clips(Make.Obj("flash", foxCannon, 0, 1), 0.3f, "fire");
		Spawnable(foxCannon);

		GameObject lion = new GameObject("Lion");
		lion.AddComponent<SphereCollider>().radius = 0.75f;
		Make.Mesh(lion);
		Make.Part(lion, "head_mc");
		Make.Clips(lion, 1f, "stand", "walk", "walk_attack", "idle", "hidden", "shown");
		LionAnimator lionAnimator = lion.AddComponent<LionAnimator>();
		lionAnimator.preycastOrigin = Make.Obj("preycastOrigin", lion, 0.5f, 0).transform;
		lionAnimator.preyLayer = 1 << playerLayer;
		lionAnimator.fightSound = Make.Sound("Lion Fight");
		lionAnimator.directionChangeSound = Make.Sound("Lion Turn");
		lionAnimator.spyPreySound = Make.Sound("Lion Roar");
		Spawnable(lion);

		GameObject bunnyBall = new GameObject("BunnyBall");
		bunnyBall.AddComponent<SphereCollider>();
		Make.Mesh(bunnyBall);
		bunnyBall.AddComponent<BunnyBall>();
		Spawnable(bunnyBall);

		GameObject crowd = new GameObject("Crowd");
		Crowd crowdScript = crowd.AddComponent<Crowd>();
		crowdScript.crowdMemberPrefab = highwireBunny.transform;
		crowdScript.numberInCrowd = 5;
		crowdScript.spacing = 1.5f;
		Spawnable(crowd);

		GameObject formation = new GameObject("BunnyFormation");
		BunnyFormation formationScript = formation.AddComponent<BunnyFormation>();
		formationScript.spawnableName = "HighwireBunny";
		formationScript.localFormationPositions = new[] {
			new Vector2(-1.5f, 0), new Vector2(0, 0), new Vector2(1.5f, 0), new Vector2(-0.75f, 1.5f), new Vector2(0.75f, 1.5f), new Vector2(0, 3)
		};
		Spawnable(formation);
	}

	/// <summary>
	/// The RingMaster (a fox, tagged RingMaster) and the WiseBunny, kept off stage at first.
	/// </summary>
	public static void PersistentCharacters()
	{
		GameObject ringMaster = Fox("RingMaster");
		ringMaster.tag = "RingMaster";
		ringMaster.transform.position = new Vector3(30, -4.5f, 0);

		GameObject wiseBunny = Make.Obj("WiseBunny", null, 30, -4.5f);
		wiseBunny.AddComponent<SphereCollider>();
		Make.Mesh(wiseBunny);
		Make.Part(wiseBunny, "eye_R");
		Make.Clips(wiseBunny, 1f, "idle", "talk", "preach", "appear", "hidden");
		wiseBunny.AddComponent<WiseBunnyAnimator>();
		Make.Obj("speechPoint", wiseBunny, 0, 1.5f);
		wiseBunny.AddComponent<Actor>();
	}

	static Transform Spawnable(GameObject go)
	{
		Engine.Prefab(go);
		spawnables.Add(go.transform);
		return go.transform;
	}

	/// <summary>
	/// A bunny: BunnyAnimator with its parts and two dark eyes, a collider, and PoolOnScreenExit
	/// (which the code switches on when the bunny hops away).
	/// </summary>
	static GameObject Bunny(string name, bool cannonBunny)
	{
		GameObject go = new GameObject(name);
		go.tag = "Bunny";
		go.AddComponent<SphereCollider>();
		Make.Clips(go, 1f, bunnyClips);
		Make.Parts(go, "body_mc", "ear_L_mc", "ear_R_mc", "eye_L_mc", "eye_R_mc", "mouth_mc");
		BunnyAnimator animator = go.AddComponent<BunnyAnimator>();
		animator.isCannonBunny = cannonBunny;
		animator.blackEyes = new Renderer[] { Make.Mesh(Make.Obj("black_eye_L", go)), Make.Mesh(Make.Obj("black_eye_R", go)) };
		animator.blackEyes[0].enabled = animator.blackEyes[1].enabled = false;
		go.AddComponent<PoolOnScreenExit>().enabled = false;
		return go;
	}

	/// <summary>
	/// A character that talks: its animator, named parts, clips, an Actor with a speech point, and a
	/// collider to stand on the floor with.
	/// </summary>
	static GameObject Character<T>(string name, string[] clips, params string[] parts) where T : CharacterAnimator
	{
		GameObject go = new GameObject(name);
		go.AddComponent<SphereCollider>();
		Make.Mesh(go);
		Make.Parts(go, parts);
		Make.Clips(go, 1f, clips);
		go.AddComponent<T>();
		Make.Obj("speechPoint", go, 0, 1.5f);
		go.AddComponent<Actor>();
		return go;
	}

	static GameObject Fox(string name)
	{
		// the walks step on each foot in turn
		GameObject fox = Character<FoxAnimator>(name, new[] { "idle", "talk", "eyes_right", "reading", "ta_da", "angry", "laugh", "angry_cannon", "hidden" },
			"eye_L_mc", "eye_R_mc", "mouth_mc", "arm_L_mc", "arm_R_mc", "body_mc", "hat_mc");
		Make.ClipWithEvents(fox, "walk", 1f, "PlayFootstepSound", 0.25f, 0.75f);
		Make.ClipWithEvents(fox, "ta_da_walk", 1f, "PlayFootstepSound", 0.25f, 0.75f);
		fox.GetComponent<FoxAnimator>().footstepSounds = Make.Sounds("Footstep", 2);
		return fox;
	}
}
