/*
 * Walks one run of Chapter 1 level 5 through the pause menu. Pausing freezes the stage and
 * resuming lets it move. The pause panel's Store holds play still until Go on the equip menu uses
 * a crash mat and play goes on. Escape reopens the panel, Restart starts the level again and Quit
 * returns to the main menu.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PauseTests
{
	[Fact]
	public void PauseStopsPlayUntilResumedOpensTheStoreMidGameAndRestartsOrQuitsTheLevel()
	{
		GameRun game = Given.Unlocked("Chapter 1Level5");
		string[] paused = null;
		// Keeps only stage entries and HUD labels, so two snapshots compare equal exactly when
		// play stood still between them, whatever the menus around it did.
		Func<string[]> stage = () => game.Screen().Where(line => line.StartsWith("stage ") || line.StartsWith("label HUD/")).ToArray();
		game.Play("wait 22", "click Menu/Main/Story", "wait 1", "click Menu/Chapters/Chapter 1", "wait 1", "click Menu/Levels/Grid/Level 5/Button", "wait 1",
			"click Menu/Equip/Go", "wait 4", "click Menu/Skip", "wait 9", "click HUD/Pause", "wait 1", "screen", (Action)(() => paused = stage()), "wait 2", "screen", (Action)(() => {
				Assert.Contains("label Menu/Pause/Panel/Title: Paused", game.Screen());
				Assert.Equal(paused, stage());
			}), "click Menu/Pause/Panel/Resume", "wait 1", "screen", (Action)(() => {
				Assert.DoesNotContain("label Menu/Pause/Panel/Title: Paused", game.Screen());
				Assert.NotEqual(paused, stage());
			}),
			// the pause panel's Store: play stands still in the store, Back leads to the equip menu, and Go uses the item and lets play go on
			"click HUD/Pause", "click Menu/Pause/Panel/Store", "wait 1", "screen", (Action)(() => paused = stage()), "click Menu/Store/Crash Mats", "wait 3", "screen", (Action)(() => {
				Assert.Contains("button Menu/Store/Back", game.Screen());
				Assert.DoesNotContain("label Menu/Pause/Panel/Title: Paused", game.Screen());
				Assert.Equal(paused, stage());
			}), "click Menu/Store/Back", "wait 1", "click Menu/Equip/Crash Mats", "click Menu/Equip/Go", "wait 1", "screen", (Action)(() => {
				Assert.Contains("Flurry: usedCrashMats", game.Output);
				Assert.Contains("stage CrashMatSet(Clone) (480, 80)", game.Screen());
				Assert.DoesNotContain("label Menu/Pause/Panel/Title: Paused", game.Screen());
				Assert.NotEqual(paused, stage());
			}), "key escape", "wait 1", "screen", (Action)(() => Assert.Contains("button Menu/Pause/Panel/Restart", game.Screen())),
			"click Menu/Pause/Panel/Restart", "wait 4", "click Menu/Skip", "wait 9", "key escape", "wait 1", "click Menu/Pause/Panel/Quit", "wait 3", "screen");
		// One start from the level grid and one from Restart give two startedLevel-1-5 events.
		Assert.Equal(2, Regex.Matches(game.Output, "Flurry: startedLevel-1-5").Count);
		Assert.Contains("button Menu/Main/Story", game.Screen());
		game.AssertNoError();
	}
}
