using System;
using System.IO;
using System.Linq;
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
		// the last bunny took the bar past the marks of two stars at once: both lit
		dynamic hud = game.Instance("HUD");
		Assert.Equal(new[] { "hud_1_star_on", "hud_2_star_on", "hud_3_star_on" }, new[] { 0, 1, 2 }.Select(i => (string)hud.successBarStars[i].spriteName));
		game.AssertNoError();

		// a replay that earns three stars where level 2 already holds one gets the three-star achievement
		GameRun again = Given.Prefs("Chapter 1Level1.passed\t1", "Chapter 1Level1.stars\t2", "Chapter 1Level2.unlocked\t1", "Chapter 1Level2.passed\t1", "Chapter 1Level2.stars\t1");
		again.Play(Level(again, 1), again.Catching(45), "wait 5");
		Assert.Equal(3, again.Prefs()["Chapter 1Level1.stars"]);
		Assert.Equal(100, again.Prefs()["achievement star3Lvl"]);
		again.AssertNoError();
	}

	[Fact]
	public void ACutSceneSkippedWhileItsActorTalksGoesOnToPlay()
	{
		// chapter 1 level 6: the clown says its line when Skip is clicked
		GameRun game = Given.Unlocked("Chapter 1Level6");
		game.Play(Level(game, 6), "wait 1", "click Menu/Equip/Go", "wait 4", "screen",
			(Action)(() => Assert.Contains("label HUD/Speech/Bubble/Label: Honk honk! Catch me if you can!", game.Screen())), "click Menu/Skip", "wait 5");
		Assert.Contains("BunnyClown was forced to stop talking", game.Output);
		Assert.Contains("ENTERING GAMEPLAY MODE", game.Output);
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
