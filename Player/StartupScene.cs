// The host's part (not the game): scene 0 "Startup", built in code as Unity would load it. One root
// holds the Startup script with its splash panels, color tweens, curtains, logo, load bar and audio
// source; Startup plays the splash on its timers, loads scene 1 additively and then destroys this root.
using UnityEngine;

/// <summary>
/// Builds scene 0: the splash and the load bar.
/// </summary>
public static class StartupScene
{
	public static void Build()
	{
		GameObject root = Make.Obj("Startup", null);
		Startup startup = root.AddComponent<Startup>();
		Make.Clips(root, 0.5f, "ShowLoadbar");

		GameObject splash = Make.Obj("Splash", root);

		GameObject studioSplash = Make.Obj("Studio Splash", splash);
		startup.dornerexSplashPanel = studioSplash.AddComponent<UIPanel>();
		UISprite studioLogo = Make.Sprite("Studio Logo", studioSplash, "studio_logo");
		startup.bittenTweenColor = studioLogo.gameObject.AddComponent<TweenColor>();
		startup.bittenTweenColor.enabled = false;
		startup.bittenAudioSource = studioLogo.gameObject.AddComponent<AudioSource>();
		startup.bittenAudioSource.clip = Make.Sound("Studio Jingle", 2f);
		UISprite presents = Make.Sprite("Presents", studioSplash, "presents");
		startup.presentsTweenColor = presents.gameObject.AddComponent<TweenColor>();
		startup.presentsTweenColor.enabled = false;

		GameObject curtains = Make.Obj("Curtains", splash);
		startup.curtainsRenderer = Make.Mesh(curtains);
		startup.curtainsRenderer.enabled = false;

		startup.stuntBunniesLogoSprite = Make.Sprite("Game Logo", splash, "game_logo");
		startup.stuntBunniesLogoSprite.enabled = false;

		GameObject publisherSplash = Make.Obj("Publisher Splash", splash);
		startup.jalsalioSplashPanel = publisherSplash.AddComponent<UIPanel>();
		startup.jalsalioSplashPanel.enabled = false;
		UISprite publisherLogo = Make.Sprite("Publisher Logo", publisherSplash, "publisher_logo");
		startup.jalsalioTween = publisherLogo.gameObject.AddComponent<TweenColor>();
		startup.jalsalioTween.enabled = false;

		startup.splashRootObject = splash;

		GameObject loadbar = Make.Obj("Loadbar", root);
		Make.Sprite("Frame", loadbar, "loadbar_frame");
		startup.loadbarFill = Make.Sprite("Fill", loadbar, "loadbar_fill").transform;
		startup.loadbarFill.localScale = new Vector3(0, 1, 1);
	}
}
