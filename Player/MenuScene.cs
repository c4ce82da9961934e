// The host's part (not the game): scene 1 "Menu", the game itself, built in code as Unity would load
// it: the audio, Setup with its bank and shop, the managers, the stage (floor, camera, highwire,
// crowd, cannons, spawn lines and points), the player and the persistent characters, the object
// tagged GameController with the modes and the LevelDirector, then the HUD and Menu (MenuUI.cs) and
// the Intro. Objects are created in an order that lets each Awake and Start find what it reads.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds scene 1 and tells the Player's "screen" which objects are on stage.
/// </summary>
public static class MenuScene
{
	// the scene's own root objects that are not characters (set, stage, managers, UI)
	static HashSet<GameObject> scenery = new HashSet<GameObject>();

	/// <summary>
	/// A stage object: a root object in play (not pooled) that is not a fixed part of the scene, so
	/// the player, the persistent characters, the cannons, spawned objects and level subjects.
	/// </summary>
	public static bool IsStageObject(GameObject go)
	{
		return go.transform.parent == null && go.active && !scenery.Contains(go)
			&& go.layer != SpawnDirector.poolLayer && go.layer != SpawnDirector.poolLimboLayer;
	}

	static GameObject Scenery(string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = Make.Obj(name, null, x, y, z);
		scenery.Add(go);
		return go;
	}

	public static void Build()
	{
		// Audio first: TimeManager, the modes and the characters look up its sources when they wake.
		GameObject audio = Scenery("Audio");
		AudioRoot audioRoot = audio.AddComponent<AudioRoot>();
		GameObject sfx = Make.Obj("SFX", audio);
		sfx.AddComponent<SoundController>();
		audioRoot.sfxSource = sfx.GetComponent<AudioSource>();
		GameObject music = Make.Obj("MusicController", audio);
		MusicController musicController = music.AddComponent<MusicController>();
		musicController.clips = new[] {
			Make.Sound("Menu", 60), Make.Sound("Level 1", 60), Make.Sound("Level 3", 4), Make.Sound("FanfareWin", 3),
			Make.Sound("Level Fail Band", 3), Make.Sound("Level Fail Tuba", 3)
		};
		musicController.standardVolume = 1;
		audioRoot.musicSource = music.GetComponent<AudioSource>();

		GameObject setupObject = Scenery("Setup");
		setupObject.AddComponent<Setup>().appProductType = Setup.AppProductType.freemium;
		Bank bank = setupObject.AddComponent<Bank>();
		bank.items = new[] {
			new Bank.Item("Crash Mats", "Mats on the stage, each catches one falling bunny", 100, Bank.AvailableCurrency.inApp),
			new Bank.Item("Fire Jacket", "Takes the hit of one fireball", 100, Bank.AvailableCurrency.inApp),
			new Bank.Item("Rocket Fuel", "Your jet pack flies twice as fast", 100, Bank.AvailableCurrency.inApp),
			new Bank.Item("Level Hop", "Hop into the next level", 250, Bank.AvailableCurrency.inApp)
		};
		setupObject.AddComponent<GiftsForUpdates>().giftsForVersions = new[] {
			new GiftsForUpdates.GiftForVersion { version = "1.0", quantity = 500, isItInAppCurrency = true }
		};
		setupObject.AddComponent<Shop>();
		FreemiunChapterShop chapterShop = setupObject.AddComponent<FreemiunChapterShop>();

		Scenery("TimeManager").AddComponent<TimeManager>();
		Scenery("DepthManager").AddComponent<DepthManager>().sortedGroups = new List<DepthManager.SortedGroup>();

		GameObject floor = Scenery("Floor", 0, -5, 0);
		floor.tag = "Floor";
		floor.AddComponent<Floor>();
		Make.Mesh(floor);

		GameObject cameraObject = Scenery("Main Camera", 0, 0, -10);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>().orthographicSize = 6;
		cameraObject.AddComponent<CameraController>();
		Make.Obj("Background Camera", cameraObject).AddComponent<Camera>().orthographicSize = 6;

		GameObject stage = Scenery("Stage");
		TextureSwitch crowd = Make.Obj("Crowd", stage, 0, -3, 10).AddComponent<TextureSwitch>();
		crowd.textures = new[] { new Texture2D(), new Texture2D(), new Texture2D() };
		MeshRenderer shopFront = Make.Mesh(Make.Obj("ShopFront", stage, -25, -3, 5));
		shopFront.enabled = false;
		TextureSwitch backstage = Make.Obj("Backstage", stage, -25, 0, 10).AddComponent<TextureSwitch>();
		backstage.textures = new[] { new Texture2D(), new Texture2D() };
		backstage.useRandomTextureOnStart = false;

		GameObject highwireObject = Scenery("Highwire");
		Highwire highwire = highwireObject.AddComponent<Highwire>();
		highwire.leftBeam = Make.Obj("leftBeam", highwireObject, -6, 5).transform;
		highwire.rightBeam = Make.Obj("rightBeam", highwireObject, 6, 5).transform;

		Prefabs.Build(floor.transform);

		// The cannons wake before SpawnDirector (which finds their CannonSpawns) and start before
		// SceneDirector (which hides them once they have kept their home position).
		Cannon("cannonSpawnLeft", -8.5f, false);
		Cannon("cannonSpawnRight", 8.5f, true);

		GameObject spawnObject = Scenery("SpawnDirector");
		spawnObject.AddComponent<SpawnDirector>().prefabs = Prefabs.spawnables.ToArray();
		SpawnLine(spawnObject, "stageSpawn", 0, -5, 14, Vector3.up);
		SpawnLine(spawnObject, "highwireSpawn", 0, 5, 12, Vector3.zero);
		SpawnPoint(spawnObject, "outSpawn", 30, -5);
		SpawnPoint(spawnObject, "leftStage", -6, -5);
		SpawnPoint(spawnObject, "centreStage", 0, -5);
		SpawnPoint(spawnObject, "rightStage", 6, -5);

		GameObject shadows = Scenery("Shadows");
		Player(floor.transform, shadows.transform);
		Prefabs.PersistentCharacters();

		GameObject culler = Scenery("ExitScreenCuller");
		culler.AddComponent<BoxCollider>();
		culler.AddComponent<ExitScreenCuller>().tagsToCull = new[] { "Coin" };

		SceneDirector sceneDirector = Scenery("SceneDirector").AddComponent<SceneDirector>();
		sceneDirector.shopFrontRenderer = shopFront;
		sceneDirector.backstageBackgroundTextureSwitch = backstage;

		GameObject gameController = Scenery("GameController");
		gameController.tag = "GameController";
		gameController.AddComponent<GamemodeManager>();
		ArcadeMode arcade = gameController.AddComponent<ArcadeMode>();
		arcade.bunnyCaughtAudio = Make.Sounds("Bunny Caught", 3);
		arcade.bunnyKilledAudio = Make.Sounds("Bunny Killed", 3);
		arcade.lastBunnyKilledAudio = Make.Sound("Last Bunny Killed");
		CampaignMode campaign = gameController.AddComponent<CampaignMode>();
		campaign.bunnyCaughtAudio = arcade.bunnyCaughtAudio;
		campaign.bunnyKilledAudio = arcade.bunnyKilledAudio;
		campaign.crowdClaping = Make.Sound("Crowd Clapping", 3);
		gameController.AddComponent<LevelDirector>();

		// The HUD and the menus; Menu's chapter panels are the ones the chapter shop refreshes.
		GameObject menu = MenuUI.Build(Scenery("HUD", 0, 2000, 0), Scenery("Menu", 0, 1000, 0), audioRoot);
		chapterShop.chapterPanels = MenuUI.chapterPanels;

		// Intro starts after LevelDirector's Start (it runs the intro through LevelDirector.instance).
		Intro intro = Scenery("Intro").AddComponent<Intro>();
		intro.introActionSequence = (TextAsset)Resources.LoadAll("ActionSequences", typeof(TextAsset)).FirstOrDefault(asset => asset.name == "Intro");

		AndroidBackButton backButton = Scenery("AndroidBackButton").AddComponent<AndroidBackButton>();
		backButton.backButtonMessageTarget = menu;
		backButton.backButtonMessageTargetName = "Menu";
		backButton.backButtonMessage = "TogglePaused";
		Scenery("AndroidInterface").AddComponent<AndroidInterface>();
	}

	static void SpawnLine(GameObject spawnDirector, string name, float x, float y, float length, Vector3 offsetDirection)
	{
		SpawnLine line = Make.Obj(name, spawnDirector, x, y).AddComponent<SpawnLine>();
		line.lineLength = length;
		line.spawnOffsetDirection = offsetDirection;
	}

	// Points on the floor line lift what they place by its collider's half height, so it stands on
	// the floor.
	static void SpawnPoint(GameObject spawnDirector, string name, float x, float y)
	{
		Make.Obj(name, spawnDirector, x, y).AddComponent<SpawnPoint>().spawnOffsetDirection = Vector3.up;
	}

	/// <summary>
	/// A cannon: the root keeps CannonAnimator (and the mirroring of the right one); its barrel holds
	/// the CannonSpawn that turns and fires from the spawn point at its mouth.
	/// </summary>
	static void Cannon(string name, float x, bool mirrored)
	{
		GameObject root = Make.Obj(name, null, x, -4);
		if(mirrored)
			root.transform.localScale = new Vector3(-1, 1, 1);
		Make.Clips(root, 1f, "idle", "idle_opDir", "fire", "fire_opDir", "roll", "roll_opDir");
		CannonAnimator animator = root.AddComponent<CannonAnimator>();
		animator.oppositeDirection = mirrored;
		animator.wheelFromPositionX = mirrored ? 15 : -15;

		GameObject barrel = Make.Obj("barrel", root);
		Make.Mesh(barrel);
		CannonSpawn cannonSpawn = barrel.AddComponent<CannonSpawn>();
		cannonSpawn.spawnPoint = Make.Obj("spawnPoint", barrel, 0, 1).AddComponent<SpawnPoint>();
		GameObject sparks = Make.Obj("sparks", barrel, 0, 1);
		Make.Part(sparks, "sparks_mc");
		cannonSpawn.sparks = sparks.transform;
		cannonSpawn.crank = Make.Obj("crank", root, 0.5f, -0.5f).transform;
		cannonSpawn.fireSound = Make.Sound("Cannon Fire");
		cannonSpawn.fuseSound = Make.Sound("Cannon Fuse");
		cannonSpawn.crankSounds = Make.Sounds("Cannon Crank", 3);
		animator.explosionAnimation = Make.Clips(Make.Obj("explosion", barrel, 0, 1), 0.5f, "explode");
		animator.flashAnimation = Make.Clips(Make.Obj("flash", barrel, 0, 1), 0.3f, "fire");
	}

	/// <summary>
	/// The jet-pack bunny, tagged Player, with the cluster of bunnies it carries.
	/// </summary>
	static void Player(Transform floor, Transform shadows)
	{
		GameObject player = Make.Obj("Player", null, 0, -4.5f);
		player.tag = "Player";
		player.layer = Prefabs.playerLayer;
		player.AddComponent<SphereCollider>();
		Make.Clips(player, 1f, "idle", "alert", "tired", "happy_win", "onfire", "fly", "fall", "land", "hidden", "scared");
		Make.Parts(player, "body_mc", "arm_L_mc", "arm_R_mc", "foot_L_mc", "foot_R_mc", "jetpack_mc", "eye_L_mc", "eye_R_mc", "mouth_mc");
		player.AddComponent<JetBunnyAnimator>();

		JetPack jetPack = player.AddComponent<JetPack>();
		jetPack.floor = floor;
		jetPack.boostSound = Make.Sound("Boost");
		jetPack.landedSound = Make.Sound("Landed");
		GameObject smoke = Make.Obj("smoke", player, 0, -0.5f);
		jetPack.smokeTrailParticles = smoke.AddComponent<ParticleEmitter>();
		jetPack.smokeTrailParticles.emit = false;
		smoke.AddComponent<ParticleRenderer>();
		jetPack.flameTrails = new[] {
			Make.Obj("flame", player, 0, -0.5f).AddComponent<TrailRenderer>(),
			Make.Obj("flame_rocket", player, 0, -0.5f).AddComponent<TrailRenderer>()
		};

		GameObject cluster = Make.Obj("bunny_cluster", player);
		Make.Clips(cluster, 0.5f, "idle", "oneBunny", "twoBunny", "threeBunny", "fourBunny", "fiveBunny");
		cluster.AddComponent<BunnyClusterAnimator>();
		cluster.AddComponent<BunnyCluster>();

		// Play is off until a game enters gameplay; the modes switch it on and off.
		player.AddComponent<PlayerScript>().enabled = false;

		Shadow shadow = player.AddComponent<Shadow>();
		shadow.shadowPrefab = Prefabs.shadow;
		shadow.shadowHolder = shadows;
		shadow.floor = floor;

		Make.Obj("speechPoint", player, 0, 1.5f);
		player.AddComponent<Actor>();
	}
}
