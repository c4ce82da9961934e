// Stand-in for iTween: Hash, MoveTo, ScaleTo and StopByName. Each tween is a component on its target
// that moves or scales it linearly over the frames, in scaled time or, with "ignoretimescale", unscaled.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One running tween: from where its target was to the given position or scale in the given time.
/// </summary>
public class iTween : MonoBehaviour
{
	static List<iTween> tweens = new List<iTween>();

	string tweenName;
	bool isScale, isLocal, ignoreTimeScale;
	Vector3 from, to;
	float time, elapsed, lastRealTime;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for(int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	// keys: position, time, islocal, ignoretimescale, name
	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool isLocal = args.Contains("islocal") && (bool)args["islocal"];
		Launch(target, false, isLocal, isLocal ? target.transform.localPosition : target.transform.position, (Vector3)args["position"],
			(float)args["time"], args.Contains("ignoretimescale") && (bool)args["ignoretimescale"], args["name"] as string);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, true, true, target.transform.localScale, scale, time, false, null);
	}

	public static void StopByName(string name)
	{
		foreach(iTween tween in tweens.ToArray())
			if(tween.tweenName == name) tween.Stop();
	}

	static void Launch(GameObject target, bool isScale, bool isLocal, Vector3 from, Vector3 to, float time, bool ignoreTimeScale, string name)
	{
		// a new move (or scale) replaces the one running on the same object, as in iTween
		foreach(iTween running in tweens.ToArray())
			if(running.gameObject == target && running.isScale == isScale) running.Stop();

		iTween tween = target.AddComponent<iTween>();
		tween.isScale = isScale;
		tween.isLocal = isLocal;
		tween.from = from;
		tween.to = to;
		tween.time = time;
		tween.ignoreTimeScale = ignoreTimeScale;
		tween.tweenName = name;
		tween.lastRealTime = Time.realtimeSinceStartup;
		tweens.Add(tween);
	}

	void Update()
	{
		if(!tweens.Contains(this)) return; // stopped this frame

		if(ignoreTimeScale)
		{
			elapsed += Time.realtimeSinceStartup - lastRealTime;
			lastRealTime = Time.realtimeSinceStartup;
		}
		else elapsed += Time.deltaTime;

		float t = Mathf.Clamp01(elapsed / time);
		Vector3 value = Vector3.Lerp(from, to, t);
		if(isScale) transform.localScale = value;
		else if(isLocal) transform.localPosition = value;
		else transform.position = value;

		if(t >= 1f) Stop();
	}

	void Stop()
	{
		tweens.Remove(this);
		Destroy(this);
	}

	void OnDestroy()
	{
		tweens.Remove(this);
	}
}
