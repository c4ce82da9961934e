using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Small coroutines that run an action later; start them with StartCoroutine.
/// </summary>
public static class UsefulRoutines
{
	public static IEnumerator DoAfterSeconds(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	/// <summary>
	/// Waits in real time, so the wait also ends while the game is paused (timeScale 0).
	/// </summary>
	public static IEnumerator DoAfterRealSeconds(float seconds, Action action)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
			yield return null;
		action();
	}

	public static IEnumerator DoNextFrame(Action action)
	{
		yield return null;
		action();
	}
}

/// <summary>
/// The same routines started on a behaviour, and an animation clip played with a callback when it ends.
/// Outside any namespace, as the scripts call them without a using.
/// </summary>
public static class UsefulExtensions
{
	/// <summary>
	/// realTime: UI waits that must also end while the game is paused pass true.
	/// </summary>
	public static Coroutine DoAfterSeconds(this MonoBehaviour behaviour, float seconds, Action action, bool realTime = false)
	{
		return behaviour.StartCoroutine(realTime ? UsefulRoutines.DoAfterRealSeconds(seconds, action) : UsefulRoutines.DoAfterSeconds(seconds, action));
	}

	public static Coroutine DoNextFrame(this MonoBehaviour behaviour, Action action)
	{
		return behaviour.StartCoroutine(UsefulRoutines.DoNextFrame(action));
	}

	/// <summary>
	/// Plays the clip and calls onComplete (when given) once its length has passed; realTime as in DoAfterSeconds.
	/// </summary>
	public static IEnumerator Play(this Animation animation, string clipName, bool realTime, Action onComplete)
	{
		animation.Play(clipName);
		float length = animation[clipName].length;
		yield return realTime ? UsefulRoutines.DoAfterRealSeconds(length, () => {}) : new WaitForSeconds(length);
		if (onComplete != null)
			onComplete();
	}
}

// BunnyAnimator names this namespace in a using; nothing in it is called.
namespace UsefulFunctions
{
}
