/*
 * Plays Chapter 1 levels to their end screen and checks its choices. Continue and Retry each start
 * level 1-2. LevelHop costs 250 coins when they suffice and otherwise is refused, leaving the
 * coins and the level unchanged.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class LevelEndTests
{
	/// <summary>
	/// Prefs text with one tab-separated key and value per line, unlocking levels 1 to 4 of Chapter
	/// 1 so a test can start at level 4.
	/// </summary>
	const string level4Unlocked = "Chapter 1Level1.unlocked\t1\nChapter 1Level2.unlocked\t1\nChapter 1Level3.unlocked\t1\nChapter 1Level4.unlocked\t1\n";

	[Fact]
	public void ContinueStartsTheNextLevelAndRetryReplaysIt()
	{
		GameRun game = new GameRun();
		game.Play(CampaignTests.Level(game, 1), game.Catching(45), "wait 5", "click Menu/LevelEnd/Continue", "wait 60", "click Menu/LevelEnd/Retry", "wait 5");
		// Continue starts 1-2 once and Retry starts it again, so the event appears twice.
		Assert.Equal(2, Regex.Matches(game.Output, "startedLevel-1-2").Count);
		game.AssertNoError();
	}

	[Fact]
	public void LevelHopBoughtWithCoinsStartsTheNextLevel()
	{
		GameRun game = new GameRun();
		File.WriteAllText(game.prefsPath, level4Unlocked);
		game.Play(CampaignTests.Level(game, 4), "wait 60", "click Menu/LevelEnd/LevelHop", "wait 1", "screen", "click Menu/Message/Confirm", "wait 5");
		Assert.Contains("label Menu/Message/Text: You can hop into the next level for 250 coins", game.Screen());
		Assert.Contains("\nChapter 1Level5\n", game.Output);
		// The hop's price of 250 has been paid, and 250 coins remain.
		Assert.Equal(250, game.Prefs()["coins"]);
		game.AssertNoError();
	}

	[Fact]
	public void LevelHopRefusedWithoutCoinsThenExitToTheMainMenu()
	{
		GameRun game = new GameRun();
		// 100 coins is below the hop's price of 250, so the final check expects exactly 100 to be
		// left; giftedForVersion_1.0 is written alongside.
		File.WriteAllText(game.prefsPath, level4Unlocked + "coins\t100\ngiftedForVersion_1.0\t1\n");
		string[] refused = null;
		game.Play(CampaignTests.Level(game, 4), "wait 60", "click Menu/LevelEnd/LevelHop", "wait 1", "click Menu/Message/Confirm", "wait 1", "screen",
			(Action)(() => refused = game.Screen()), "click Menu/Message/Cancel", "click Menu/LevelEnd/Exit", "wait 5", "screen");
		Assert.Contains(refused, line => line.StartsWith("label Menu/Message/Text: You don't have enough coins."));
		Assert.DoesNotContain("startedLevel-1-5", game.Output);
		Assert.Equal(100, game.Prefs()["coins"]);
		Assert.Contains("button Menu/Main/Story", game.Screen());
		game.AssertNoError();
	}
}
