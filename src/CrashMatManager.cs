using UnityEngine;

/// <summary>
/// Pools its own object once every mat has finished fading.
/// </summary>
public class CrashMatManager : MonoBehaviour 
{
	public CrashMat[] crashMats;
	private int crashMatsLeft;
	
	void Awake()
	{
		foreach(CrashMat crashMat in crashMats)
		{
			// One handler a mat for the object's life; crashMatsLeft is set again on each spawn.
			crashMat.onFadeOutComplete += ()=>
			{
				crashMatsLeft --;
				if(crashMatsLeft <= 0)
				{
					SpawnDirector.PoolObject(gameObject);
				}
			};
		}
	}
	
	void OnSpawn()
	{
		crashMatsLeft = crashMats.Length;
		foreach(CrashMat crashMat in crashMats)
		{
			crashMat.Reset();
		}
	}
}
