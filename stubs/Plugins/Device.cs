// Stand-in for the Prime31 Etcetera (device dialogs) binding and the AdMob banner: dialogs are logged,
// the banner shows nothing.
using UnityEngine;

/// <summary>
/// Native dialogs: logged as one line each.
/// </summary>
public class EtceteraAndroid
{
	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log("Alert: " + title + " / " + message);
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Debug.Log("Email: " + subject + " / " + text + " / to: " + toAddress);
	}
}

/// <summary>
/// The AdMob banner: a component reachable through its instance; it shows no ad.
/// </summary>
public class AndroidAdMobBanner : MonoBehaviour
{
	public static AndroidAdMobBanner instance;

	void Awake()
	{
		instance = this;
	}
}
