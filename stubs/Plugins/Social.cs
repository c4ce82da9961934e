// Stand-in for the Prime31 sign-in and sharing bindings: Game Center (not available: this is Android),
// Facebook and Twitter. Nobody is ever signed in, so nothing is shared; the calls log what they are given.
using System;
using UnityEngine;

/// <summary>
/// Game Center: not available here.
/// </summary>
public class GameCenterBinding
{
	public static bool isGameCenterAvailable()
	{
		return false;
	}

	public static bool isPlayerAuthenticated()
	{
		return false;
	}

	public static void authenticateLocalPlayer()
	{
	}

	public static void reportScore(long score, string leaderboardId)
	{
		Debug.Log("Game Center: reportScore " + score + " " + leaderboardId + " (not available)");
	}

	public static void reportAchievement(string identifier, float percentComplete)
	{
		Debug.Log("Game Center: reportAchievement " + identifier + " " + percentComplete + "% (not available)");
	}

	public static void showAchievements()
	{
		Debug.Log("Game Center: showAchievements (not available)");
	}

	public static void showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope timeScope, string leaderboardId)
	{
		Debug.Log("Game Center: showLeaderboard " + leaderboardId + " (not available)");
	}
}

public enum GameCenterLeaderboardTimeScope
{
	AllTime
}

/// <summary>
/// Facebook sign-in: the session is never valid.
/// </summary>
public class FacebookAndroid
{
	public static void init(string appId)
	{
	}

	public static void login()
	{
		Debug.Log("Facebook: login (nobody signs in here)");
	}

	public static bool isSessionValid()
	{
		return false;
	}
}

/// <summary>
/// Facebook events: never raised.
/// </summary>
public class FacebookManager
{
	public static Action loginSucceededEvent;
}

/// <summary>
/// Facebook requests: they answer with an error.
/// </summary>
public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	public void postMessageWithLink(string message, string link, string linkName, Action<string, object> completionHandler)
	{
		Debug.Log("Facebook: not posted (not signed in): " + message + " " + linkName + " " + link);
		completionHandler("not signed in", null);
	}
}

/// <summary>
/// Twitter sign-in: nobody is ever logged in.
/// </summary>
public class TwitterAndroid
{
	public static void init(string consumerKey, string consumerSecret)
	{
	}

	public static void showLoginDialog()
	{
		Debug.Log("Twitter: login dialog (nobody signs in here)");
	}

	public static bool isLoggedIn()
	{
		return false;
	}
}

/// <summary>
/// Twitter events: never raised.
/// </summary>
public class TwitterAndroidManager
{
	public static Action<string> loginDidSucceedEvent;
}

public class TwitterBinding
{
	public static void postStatusUpdate(string status)
	{
		Debug.Log("Twitter: not posted (not signed in): " + status);
	}
}
