using System;
using System.IO;
using Xunit;

public class CampaignTests
{
	/// <summary>
	/// A step that goes from the start of the game to chapter 1's level n.
	/// </summary>
	public static Action Level(GameRun game, int n)
	{
		return () => game.Next("wait 22", "click Menu/Main/Story", "wait 1", "click Menu/Chapters/Chapter 1", "wait 1", "click Menu/Levels/Grid/Level " + n + "/Button");
	}

	[Fact]
	public void Level1PlayedByTappingIsPassedWithItsStarsAndUnlocksLevel2()
	{
		GameRun game = new GameRun();
		game.Play(Level(game, 1), game.Catching(45), "wait 5", "screen");
		Assert.Contains("label Menu/LevelEnd/Saved: 8 [ca934d]of[-] 8", game.Screen());
		Assert.Contains("button Menu/LevelEnd/Continue", game.Screen());
		Assert.Equal(3, game.Prefs()["Chapter 1Level1.stars"]);
		Assert.True(game.Prefs().ContainsKey("Chapter 1Level1.passed"));
		Assert.True(game.Prefs().ContainsKey("Chapter 1Level2.unlocked"));
		game.AssertNoError();
	}

	[Fact]
	public void LevelPlayedWithoutTappingIsFailedAndNotStored()
	{
		GameRun game = new GameRun();
		File.WriteAllText(game.prefsPath, "Chapter 1Level1.unlocked\t1\nChapter 1Level2.unlocked\t1\n");
		game.Play(Level(game, 2), "wait 60", "screen");
		Assert.Contains("button Menu/LevelEnd/Retry", game.Screen());
		Assert.DoesNotContain("button Menu/LevelEnd/Continue", game.Screen());
		Assert.False(game.Prefs().ContainsKey("Chapter 1Level2.passed"));
		Assert.False(game.Prefs().ContainsKey("Chapter 1Level3.unlocked"));
		game.AssertNoError();
	}
}
