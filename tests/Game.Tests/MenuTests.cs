/*
 * Checks menu behaviour that depends on saved prefs. A first run wins level 1 of the campaign and
 * leaves progress in a prefs file, or changes options. A second GameRun opened on the same
 * prefsPath then inspects the chapter stars, the level grid, the sound and music toggles or the
 * delete-progress dialog. What these tests assert is therefore what survived a restart.
 */
using System;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StoryShowsChapterStarsAndLevelLocksThenBackToTheMainMenu()
	{
		GameRun first = new GameRun();
		first.Play(CampaignTests.Level(first, 1), first.Catching(45), "wait 5");
		first.AssertNoError();
		GameRun game = new GameRun(first.prefsPath);
		string[] chapters = null, levels = null;
		game.Play("wait 22", "click Menu/Main/Story", "wait 1", "screen", (Action)(() => chapters = game.Screen()),
			"click Menu/Chapters/Chapter 1", "wait 1", "screen", (Action)(() => levels = game.Screen()),
			"click Menu/Levels/Back", "wait 1", "click Menu/Chapters/Back", "wait 1", "screen");
		Assert.Contains("label Menu/Chapters/Chapter 1/Stars: 03", chapters);
		Assert.Contains("label Menu/Chapters/Chapter 2/Stars: 00", chapters);
		// Winning level 1 unlocks level 2 only, so the grid has buttons for levels 1 and 2 but
		// none for level 3.
		Assert.Contains("button Menu/Levels/Grid/Level 1/Button", levels);
		Assert.Contains("button Menu/Levels/Grid/Level 2/Button", levels);
		Assert.DoesNotContain("button Menu/Levels/Grid/Level 3/Button", levels);
		Assert.Contains("button Menu/Main/Story", game.Screen());
		game.AssertNoError();
	}

	[Fact]
	public void SoundAndMusicOffAreKeptAcrossARestart()
	{
		GameRun first = new GameRun();
		first.Play("wait 22", "click Menu/Main/Options", "wait 1", "click Menu/Options/Sound", "click Menu/Options/Music");
		first.AssertNoError();
		GameRun game = new GameRun(first.prefsPath);
		game.Play("wait 22", "click Menu/Main/Options", "wait 1", "screen");
		Assert.Contains("label Menu/Options/Sound/Status: Off", game.Screen());
		Assert.Contains("label Menu/Options/Music/Status: Off", game.Screen());
		game.AssertNoError();
	}

	[Fact]
	public void DeleteProgressOnlyAfterItsConfirmation()
	{
		GameRun first = new GameRun();
		first.Play(CampaignTests.Level(first, 1), first.Catching(45), "wait 5");
		first.AssertNoError();
		GameRun game = new GameRun(first.prefsPath);
		// Read between Cancel and the second Delete, so it reflects the prefs after a cancelled
		// delete; the assertions after Play see them after Confirm.
		bool keptOnCancel = false;
		game.Play("wait 22", "click Menu/Main/Options", "wait 1", "click Menu/Options/Delete", "click Menu/Message/Cancel",
			(Action)(() => keptOnCancel = game.Prefs().ContainsKey("Chapter 1Level1.stars")),
			"click Menu/Options/Delete", "screen", "click Menu/Message/Confirm");
		Assert.True(keptOnCancel);
		Assert.Contains("label Menu/Message/Text: Are you sure you want to delete your progress in Story mode?", game.Screen());
		Assert.False(game.Prefs().ContainsKey("Chapter 1Level1.stars"));
		Assert.False(game.Prefs().ContainsKey("Chapter 1Level2.unlocked"));
		game.AssertNoError();
	}
}
