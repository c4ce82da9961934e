using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Steps shared by the equip, arcade, pause and pickup tests.
/// </summary>
static class Given
{
	// A new run whose prefs hold one level unlocked before the start.
	public static GameRun Unlocked(string level)
	{
		return Prefs(level + ".unlocked\t1");
	}

	// A new run whose prefs hold these lines ("key<TAB>int") before the start.
	public static GameRun Prefs(params string[] lines)
	{
		GameRun game = new GameRun();
		File.WriteAllLines(game.prefsPath, lines);
		return game;
	}

	// Steps from the main menu of a run started on Unlocked("Chapter 2Level8") that unlock arcade as a player does: chapter 2,
	// made paid by the test's own call, is bought, and its last level passed with the items that let the tapping player save enough.
	public static object[] ArcadeUnlocked(GameRun game)
	{
		return new object[] { (Action)(() => game.Call("IABAndroid", "MarkPaidForTest", "chapt2")), Bought(game, "Menu/Main", "Rocket Fuel", "Fire Jacket", "Crash Mats"),
			"click Menu/Main/Story", "wait 1", "click Menu/Chapters/Chapter 2", "click Menu/Message/Confirm", "click Menu/Message/Cancel",
			"click Menu/Chapters/Chapter 2", "wait 1", "click Menu/Levels/Grid/Level 8/Button", "click Menu/Equip/Rocket Fuel", "click Menu/Equip/Fire Jacket",
			"click Menu/Equip/Crash Mats", "click Menu/Equip/Go", "wait 4", game.Catching(30), "screen",
			(Action)(() => Assert.Contains("label Menu/Message/Text: Congratulations! You have unlocked Arcade Mode!", game.Screen())),
			"click Menu/Message/OK", "click Menu/LevelEnd/Exit", "wait 5" };
	}

	// A step that buys one of each item with coins as a player does: the Store button of the menu shown (main or equip), the item rows, Back.
	public static Action Bought(GameRun game, string menu, params string[] itemNames)
	{
		return () => game.Next(new object[] { "click " + menu + "/Store", "wait 1" }.Concat(itemNames.Select(name => "click Menu/Store/" + name))
			.Concat(new object[] { "click Menu/Store/Back", "wait 1" }).ToArray());
	}
}

public class EquipStoreTests
{
	[Fact]
	public void TheStoreSellsAnItemForCoinsThatIsSpentAtTheLevelStartAndOneWithNoneLeftSendsYouToTheStore()
	{
		GameRun game = Given.Unlocked("Chapter 1Level5");
		game.Play("wait 22", "click Menu/Main/Store", "wait 1", "click Menu/Store/Crash Mats", "screen", (Action)(() => {
				Assert.Contains("label Menu/Coins/Label: 400", game.Screen());
				Assert.Equal(400, game.Prefs()["coins"]);
				Assert.Equal(1, game.Prefs()["Crash Mats"]);
			}), "click Menu/Store/Rocket Fuel", "click Menu/Store/Rocket Fuel", "click Menu/Store/Rocket Fuel", "click Menu/Store/Rocket Fuel",
			"click Menu/Store/Crash Mats", "screen", (Action)(() => {
				// the last buy is refused: no coins are left
				Assert.Contains("label Menu/Coins/Label: 0", game.Screen());
				Assert.Equal(0, game.Prefs()["coins"]);
				Assert.Equal(1, game.Prefs()["Crash Mats"]);
			}), "click Menu/Store/Back", "wait 1", "click Menu/Main/Story", "wait 1", "click Menu/Chapters/Chapter 1", "wait 1",
			"click Menu/Levels/Grid/Level 5/Button", "wait 1", "click Menu/Equip/Fire Jacket", "wait 1", "screen", (Action)(() => {
				Assert.Contains("button Menu/Store/Back", game.Screen());
				Assert.DoesNotContain("button Menu/Equip/Go", game.Screen());
			}), "click Menu/Store/Back", "wait 1", "screen", (Action)(() => Assert.Contains("label Menu/Equip/Crash Mats/Quantity: 1\\nLeft", game.Screen())),
			"click Menu/Equip/Crash Mats", "click Menu/Equip/Go", "wait 3", "screen");
		Assert.Contains("Flurry: usedCrashMats", game.Output);
		Assert.Contains("stage CrashMatSet(Clone) (480, 80)", game.Screen());
		Assert.Equal(0, game.Prefs()["Crash Mats"]);
		game.AssertNoError();

		// the mats of a retried level are the same set, taken from the pool: in each game all three catch a bunny that no tap saves
		GameRun again = Given.Prefs("Chapter 1Level5.unlocked\t1", "Crash Mats\t2");
		object[] matsOnly = { "click Menu/Equip/Crash Mats", "click Menu/Equip/Go", "wait 4", "click Menu/Skip", "wait 70" };
		again.Play(new object[] { CampaignTests.Level(again, 5), "wait 1" }.Concat(matsOnly).Concat(new object[] { "click Menu/LevelEnd/Retry", "wait 1" }).Concat(matsOnly).ToArray());
		Assert.Equal(6, Regex.Matches(again.Output, "Audio: play Crash Mat\n").Count);
		again.AssertNoError();
	}
}
