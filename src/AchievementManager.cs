using UnityEngine;

/// <summary>
/// Keeps the best progress (percent) of each achievement and a count for each logged event in PlayerPrefs,
/// and reports achievements to Game Center when a player is signed in.
/// </summary>
public class AchievementManager
{
	static AchievementManager instance;
	public static AchievementManager Instance
	{
		get
		{
			if(instance == null)
				instance = new AchievementManager();
			return instance;
		}
	}
	
	// the achievements the game reports, for GameCenterInitialized to send again what was kept
	static readonly string[] ids = {
		"useCrashMat", "useFireJacket", "useRockFuel", "save20streak", "save30streak", "bt2Lvl", "improveLvl",
		"compCh1", "compCh2", "compCh3", "compCh4", "compCh5", "allStarCh1", "allStarCh2", "allStarCh3",
		"allStarCh4", "allStarCh5", "star3Lvl", "useLevelHop", "visitShop", "socialPost"
	};
	
	public void Achievement(string id)
	{
		Achievement(id, 100f);
	}
	
	public void Achievement(string id, float percent)
	{
		if(percent <= PlayerPrefs.GetInt("achievement " + id, 0))
			return;
		PlayerPrefs.SetInt("achievement " + id, (int)percent);
		Report(id, percent);
	}
	
	/// <summary>
	/// Once a player has signed in, sends the progress kept so far.
	/// </summary>
	public void GameCenterInitialized()
	{
		foreach(string id in ids)
		{
			if(PlayerPrefs.HasKey("achievement " + id))
				Report(id, PlayerPrefs.GetInt("achievement " + id, 0));
		}
	}
	
	public void LogEvent(string name, int amount)
	{
		PlayerPrefs.SetInt("event " + name, PlayerPrefs.GetInt("event " + name, 0) + amount);
	}
	
	void Report(string id, float percent)
	{
		if(GameCenterBinding.isPlayerAuthenticated())
			GameCenterBinding.reportAchievement(id, percent);
	}
}
