/*
 * Switches the shared stage between its menu and store looks by toggling renderers, textures and
 * the two cannons. Start sets the static instance and finds both cannon animators and the crowd
 * switch by scene path, and every later call relies on those lookups. SetupMenuScene caches the
 * player's jet pack, which ExitMenuScene then stops, so setup must run before exit.
 */
using UnityEngine;

public class SceneDirector : MonoBehaviour {

	public static SceneDirector instance;

	private Transform highwireWalker;
	private Transform jugglerBunny;
	
	private Transform player;
	private JetPack jetPack;
	
	private CannonAnimator leftCannonAnimator;
	private CannonAnimator rightCannonAnimator;
	
	private TextureSwitch crowdTexSwitch;

	public Renderer shopFrontRenderer;
	public TextureSwitch backstageBackgroundTextureSwitch;

	void Start() {
		// The static instance is only assigned here, so it stays null until this Start has run.
		instance = this;
		leftCannonAnimator = GameObject.Find("cannonSpawnLeft").GetComponent<CannonAnimator>();
		rightCannonAnimator = GameObject.Find("cannonSpawnRight").GetComponent<CannonAnimator>();
		HideCannons();

		crowdTexSwitch = GameObject.Find("Stage/Crowd").GetComponent<TextureSwitch>();

	}

	public void SetupMenuScene() {
		SpawnDirector.instance.PoolAll();
		player = GameObject.FindWithTag("Player").transform;
		jetPack = player.GetComponent<JetPack>();
		jetPack.Reset();
		jetPack.RunAutopilot();
		highwireWalker = SpawnDirector.instance.SpawnOnSpawnLine("highwireSpawn", "HighwireBunny", 0.5);
		// Raises the spawned walker half a unit above its spawn-line point.
		highwireWalker.position += Vector3.up * 0.5f;
		highwireWalker.GetComponent<BunnyAnimator>().PlayAnimation("highwireWalk");

		HideCannons();
		// ExitMenuScene turns the crowd back on and gives it a random texture.
		crowdTexSwitch.renderer.enabled = false;

		LevelDirector.instance.HidePersistentCharacters();
	}

	public void ExitMenuScene() {
		jetPack.StopAutopilot();
		crowdTexSwitch.renderer.enabled = true;
		crowdTexSwitch.SetRandomTexture();
	}

	public void WheelInCannons(double duration) {
		leftCannonAnimator.WheelIntoDefaultPosition((float)duration);
		rightCannonAnimator.WheelIntoDefaultPosition((float)duration);
	}

	public void HideCannons() {
		leftCannonAnimator.Hide();
		rightCannonAnimator.Hide();
	}

	public void ShowCannons() {
		leftCannonAnimator.SetToDefaultPosition();
		rightCannonAnimator.SetToDefaultPosition();
	}

	public void SetupStoreScene() {
		shopFrontRenderer.enabled = true;
		// Texture index 1 is the store backdrop, and ExitStoreScene puts index 0 back.
		backstageBackgroundTextureSwitch.SetTexture(1);
	}

	public void ExitStoreScene() {
		shopFrontRenderer.enabled = false;
		backstageBackgroundTextureSwitch.SetTexture(0);
	}
}
