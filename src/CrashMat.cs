/*
 * Turns an airborne bunny that enters the mat's trigger into a caught one, hopping on the floor.
 * The mat allows one catch per use and fades out once its uses reach zero, then raises
 * onFadeOutComplete.
 */
using UnityEngine;
using System.Collections;

public class CrashMat : MonoBehaviour 
{
	public delegate void FadeOutCompleteHandler();
    public event FadeOutCompleteHandler onFadeOutComplete;
	
	public AudioClip usedSound;
	private AudioSource sfxSource;
	
	private int _uses = 0;
	public int uses
	{
		get {return _uses;}
		set
		{
			_uses = value;
			
			// Every assignment of zero or less starts a fade, including the decrement after a
			// catch.
			if(_uses <= 0)
			{
				StartCoroutine(FadeOut());
			}
		}
	}
	
	void Start()
	{
		sfxSource = GameObject.Find("Audio/SFX").GetComponent<AudioSource>();
		uses = 1;
	}
	
	public void Reset()
	{
		uses = 1;
		renderer.material.SetColor("_TintColor", new Color(1,1,1,1));
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "AirborneBunny" && uses > 0)
		{
			// Reports one caught bunny to the game mode before the use is spent.
			GamemodeManager.instance.BunnyCaught(1, true);
			uses --;
			
			sfxSource.PlayOneShot(usedSound);
			col.GetComponent<AirborneBunny>().enabled = false;
			// Places the bunny 0.5 above the floor, upright, and facing away from the centre.
			col.transform.position = new Vector3(col.transform.position.x, Floor.transform.position.y + .5f, col.transform.position.z);
			col.transform.rotation = Quaternion.identity;
			col.GetComponent<PoolOnScreenExit>().enabled = true;
			CharacterAnimator animator = col.GetComponent<CharacterAnimator>();
			animator.faceRight = (col.transform.position.x >= 0);
			animator.PlayAnimation("happy");
			animator.PlayAnimation("hop");
		}
	}
	
	IEnumerator FadeOut()
	{
		float alpha = 1;
		// Alpha drops 1 per second, so the fade lasts about a second and stops once the material's
		// alpha is 0 or below.
		while(renderer.material.GetColor("_TintColor").a > 0)
		{
			alpha -= Time.deltaTime;
			renderer.material.SetColor("_TintColor", new Color(1,1,1,alpha));
			yield return null;
		}

		if(onFadeOutComplete != null)
			onFadeOutComplete();
	}
}
