// Stand-in for the Prime31 Flurry analytics bindings (FlurryBinding, FlurryAndroid): each call logs
// one line, "Flurry: eventName {key=value, ...}".
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Flurry analytics: logged, not sent.
/// </summary>
public class FlurryBinding
{
	public static void startSession(string apiKey)
	{
		Debug.Log("Flurry: startSession " + apiKey);
	}

	public static void logEvent(string eventName, bool isTimed)
	{
		Debug.Log("Flurry: " + eventName);
	}

	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Debug.Log("Flurry: " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}
}

/// <summary>
/// Flurry analytics, Android binding: logged, not sent.
/// </summary>
public class FlurryAndroid
{
	public static void logEvent(string eventName, bool isTimed)
	{
		FlurryBinding.logEvent(eventName, isTimed);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		FlurryBinding.logEventWithParameters(eventName, parameters, isTimed);
	}
}
