using System;
using UnityEngine;

/// <summary>
/// Plays the named music clips on its AudioSource. Muting is kept in PlayerPrefs, as SoundController does.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicController : MonoBehaviour
{
	public static MusicController instance;
	
	public AudioClip[] clips; // the music, found by clip name
	
	float _standardVolume = 1f;
	public float standardVolume // the volume while not muted
	{
		get{return _standardVolume;}
		set
		{
			_standardVolume = value;
			if(!_mute)
				audio.volume = value;
		}
	}
	
	bool _mute = false;
	public bool mute
	{
		get{return _mute;}
		set
		{
			_mute = value;
			PlayerPrefs.SetInt("muteMusic", value ? 1 : 0);
			audio.volume = value ? 0f : _standardVolume;
		}
	}
	
	void Awake()
	{
		instance = this;
		mute = PlayerPrefs.GetInt("muteMusic", 0) == 1;
	}
	
	public void PlayMusic(string clipName, bool loop)
	{
		PlayMusic(clipName, loop, null);
	}
	
	/// <summary>
	/// onComplete is called once the clip has played through once, in real time, as music plays on while paused.
	/// </summary>
	public void PlayMusic(string clipName, bool loop, Action onComplete)
	{
		StopMusic();
		audio.clip = Array.Find(clips, clip => clip.name == clipName);
		audio.loop = loop;
		audio.Play();
		if(onComplete != null)
			StartCoroutine(UsefulRoutines.DoAfterRealSeconds(audio.clip.length, onComplete));
	}
	
	/// <summary>
	/// Stops the music and drops a pending onComplete.
	/// </summary>
	public void StopMusic()
	{
		StopAllCoroutines();
		audio.Stop();
	}
}
