using UnityEngine;

/// <summary>
/// The Multiplier prefab: shows the arcade multiplier a combo has just reached, where the combo happened,
/// and goes back to the pool after a moment.
/// </summary>
public class Multiplier : MonoBehaviour
{
	const float showSeconds = 1f;
	
	public int multiplierValue
	{
		set
		{
			GetComponentInChildren<UILabel>().text = "x" + value;
		}
	}
	
	void OnSpawn()
	{
		StartCoroutine(UsefulRoutines.DoAfterSeconds(showSeconds, () => SpawnDirector.PoolObject(gameObject)));
	}
}
