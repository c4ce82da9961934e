/*
 * Keeps a global mute flag, saved in PlayerPrefs under muteSound and applied by setting the
 * attached AudioSource's volume to zero or one.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour
{
	public static SoundController instance;
	
	bool _mute = false;
	public bool mute
	{
		get{return _mute;}
		set
		{
			if(_mute != value)
			{
				_mute = value;

				PlayerPrefs.SetInt("muteSound", value ? 1 : 0);
				
				audio.volume = value ? 0f : 1f;
			}
		}
	}

	void Awake()
	{
		instance = this;

		mute = PlayerPrefs.GetInt("muteSound", 0) == 1;
	}
}
