using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the splash sequence on fixed timers, then loads the next scene additively and removes
/// itself.
/// </summary>
public class Startup : MonoBehaviour 
{
	public Renderer curtainsRenderer;
	public UISprite stuntBunniesLogoSprite;
	public TweenColor bittenTweenColor;
	public TweenColor presentsTweenColor;
	public TweenColor jalsalioTween;
	public UIPanel jalsalioSplashPanel;
	public UIPanel dornerexSplashPanel;
	public GameObject splashRootObject;
	public Transform loadbarFill;
	public AudioSource bittenAudioSource;
	
	// Use this for initialization
	IEnumerator Start ()
	{
		// fade in first logo
		yield return new WaitForSeconds(2.0f);
		this.bittenTweenColor.enabled = true;
		this.bittenAudioSource.Play();
		this.presentsTweenColor.enabled = true;
		
		// hide first logo whilst curtains are up
		yield return new WaitForSeconds(2.0f);
		this.dornerexSplashPanel.enabled = false;
		this.curtainsRenderer.enabled = true;
		this.stuntBunniesLogoSprite.enabled = true;
		
		// show stunt bunnies logo until curtains have closed
		yield return new WaitForSeconds(2.0f);
		this.curtainsRenderer.enabled = false;
		this.stuntBunniesLogoSprite.enabled = false;
		
		yield return new WaitForSeconds(0.5f);
		this.jalsalioSplashPanel.enabled = true;
		this.jalsalioTween.enabled = true;
		
		// wait for arches to look nice
		yield return new WaitForSeconds(2.0f);
		this.jalsalioSplashPanel.enabled = false;
		// Destroyed immediately so its assets are unreferenced before UnloadUnusedAssets runs on
		// the next frame.
		DestroyImmediate(this.splashRootObject);
		
		yield return null;
		
		Resources.UnloadUnusedAssets();
		
		// The timers here are scaled time, so a timeScale of 0 would stall the sequence.
		this.animation.Play();
		yield return new WaitForSeconds(2.0f);
		
		Debug.Log ("Loading scene 1");
		// Additive, so this loading screen stays up and can drive the loadbar until the scene is
		// in.
		AsyncOperation loadUIOp = Application.LoadLevelAdditiveAsync(Application.loadedLevel + 1);

		while(loadUIOp.isDone == false)
		{
			// animate loadbar equal to load progress of current scene
			this.loadbarFill.localScale = new Vector3(loadUIOp.progress, this.loadbarFill.localScale.y, this.loadbarFill.localScale.z);
			yield return null;
		}
		
		// delete loading canvas
		DestroyImmediate(this.transform.root.gameObject);
	}
}
