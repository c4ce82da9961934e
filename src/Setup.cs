using UnityEngine;
using System.Globalization;

public class Setup : MonoBehaviour 
{
	public static Setup instance = null;
	
	public AppProductType			appProductType;

	public static NumberFormatInfo	nfi;

	public enum AppProductType
	{
		paid		= 0,
		freemium	= 1
	};

	void Awake()
	{
		Setup.instance = this; //singleton

		// Keeps the screen awake during play, which has no regular touch input to reset the timer.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		//always replace number formate info local decimal separator with a dot ".";
		Setup.nfi = new NumberFormatInfo ();
		// NumberFormatInfo built fresh so parsing and formatting with nfi always use "." as
		// decimal separator, whatever the device culture.
		Setup.nfi.NumberDecimalSeparator = ".";

		// Game Center Stuff
		if( GameCenterBinding.isGameCenterAvailable() )
		{
			// if automatic authenticate
			if( !GameCenterBinding.isPlayerAuthenticated() )
			{
				// Only called when Game Center exists and no player is signed in yet.
				GameCenterBinding.authenticateLocalPlayer();
				AchievementManager.Instance.GameCenterInitialized();
			}
		}
		
		// flurry tracking
		FlurryBinding.startSession( "YOUR_FLURRY_API_KEY" );
	}
}
