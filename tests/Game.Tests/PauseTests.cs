using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PauseTests
{
	[Fact]
	public void PauseStopsPlayUntilResumedAndRestartsOrQuitsTheLevel()
	{
		GameRun game = Given.Unlocked("Chapter 1Level2");
		string[] paused = null;
		Func<string[]> stage = () => game.Screen().Where(line => line.StartsWith("stage ")).ToArray();
		game.Play("wait 22", "click Menu/Main/Story", "wait 1", "click Menu/Chapters/Chapter 1", "wait 1", "click Menu/Levels/Grid/Level 2/Button", "wait 4",
			"click Menu/Skip", "wait 9", "click HUD/Pause", "wait 1", "screen", (Action)(() => paused = stage()), "wait 2", "screen", (Action)(() => {
				Assert.Contains("label Menu/Pause/Panel/Title: Paused", game.Screen());
				Assert.Equal(paused, stage());
			}), "click Menu/Pause/Panel/Resume", "wait 1", "screen", (Action)(() => {
				Assert.DoesNotContain("label Menu/Pause/Panel/Title: Paused", game.Screen());
				Assert.NotEqual(paused, stage());
			}), "key escape", "wait 1", "screen", (Action)(() => Assert.Contains("button Menu/Pause/Panel/Restart", game.Screen())),
			"click Menu/Pause/Panel/Restart", "wait 4", "click Menu/Skip", "wait 9", "key escape", "wait 1", "click Menu/Pause/Panel/Quit", "wait 3", "screen");
		Assert.Equal(2, Regex.Matches(game.Output, "Flurry: startedLevel-1-2").Count);
		Assert.Contains("button Menu/Main/Story", game.Screen());
		game.AssertNoError();
	}
}
