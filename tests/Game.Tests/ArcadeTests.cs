using System;
using System.Text.RegularExpressions;
using Xunit;

public class ArcadeTests
{
	[Fact]
	public void ArcadeIsLockedUntilChapter2EndsThenPlaysToGameOverAndReportsItsScore()
	{
		GameRun game = Given.Unlocked("Chapter 2Level8");
		game.Play("wait 22", "click Menu/Main/Arcade", "screen",
			(Action)(() => Assert.Contains("label Menu/Message/Text: Arcade Mode is locked. Finish Chapter 2 of Story Mode to unlock it.", game.Screen())),
			"click Menu/Message/OK", (Action)(() => game.Next(Given.ArcadeUnlocked(game))));
		game.AssertNoError();

		// the next start goes to arcade from the intro's menu stage
		GameRun again = new GameRun(game.prefsPath);
		again.Play("wait 22", "click Menu/Main/Arcade", "wait 1", "click Menu/Equip/Go", "wait 10", "screen",
			// the player flies only where it is sent: the menu's autopilot is off
			(Action)(() => Assert.Contains("stage Player (480, 80)", again.Screen())),
			// a game paused for 5 s and quit: the next one does not count that time, so it does not run slowed
			"click HUD/Pause", "wait 5", "click Menu/Pause/Panel/Quit", "wait 5", "click Menu/Main/Arcade", "wait 1", "click Menu/Equip/Go", "wait 10",
			(Action)(() => Assert.True((float)again.Instance("TimeManager").defaultTimeScale >= 1)),
			again.Catching(150), "screen");
		Assert.Contains("label HUD/Lives: 4", again.Output);
		Assert.Contains("label Multiplier(Clone)/Label: x2", again.Output);
		Assert.Matches("label HUD/Score: [1-9]", again.Output);
		int score = int.Parse(Regex.Match(again.Output, @"Game Center: reportScore (\d+) arcadeChart").Groups[1].Value);
		Assert.Contains("label Menu/LevelEnd/Score/Value: " + score, again.Screen());
		again.AssertNoError();
	}
}
