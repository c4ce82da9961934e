using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The rules the game rests on: stars and pass thresholds, progress in PlayerPrefs, the capacity of
/// five, the arcade's difficulty steps, the XML paths, and the waits and skip of action sequences.
/// </summary>
public class RuleTests
{
	[Fact]
	public void StarsFollowTheThresholdsAndTheBestIsKept()
	{
		GameRun game = new GameRun();
		game.Play("wait 22");
		dynamic chapters = game.Instance("LevelDirector").chapters;
		// chapter 1 level 7 fires 10 bunnies: 80% passes with one star, 90% gives two, all three
		dynamic level = chapters[0].levels[6];
		Assert.Equal(0, (int)level.StarsForBunniesSaved(7));
		Assert.False(game.Prefs().ContainsKey("Chapter 1Level7.passed"));
		Assert.Equal(new[] { 1, 2, 3 }, new[] { 8, 9, 10 }.Select(saved => (int)level.StarsForBunniesSaved(saved)));
		Assert.True(game.Prefs().ContainsKey("Chapter 1Level7.passed"));
		// chapter 3 level 1 fires 11: chapters 3 to 5 pass at 85% and give two stars at 93%
		dynamic hard = chapters[2].levels[0];
		Assert.Equal(new[] { 0, 1, 3 }, new[] { 9, 10, 11 }.Select(saved => (int)hard.StarsForBunniesSaved(saved)));
		// a worse result keeps the best
		level.StoreLevelResults(10);
		level.StoreLevelResults(8);
		Assert.Equal(3, game.Prefs()["Chapter 1Level7.stars"]);
		Assert.Equal(10, game.Prefs()["Chapter 1Level7.bunniesSaved_best"]);
		game.AssertNoError();
	}

	[Fact]
	public void ProgressIsKeptAndDeleteLeavesChapterUnlocks()
	{
		// a previous game passed chapter 1 level 1 with two stars and unlocked level 2; this one buys chapter 2, then deletes progress
		GameRun game = Given.Prefs("Chapter 1Level1.passed\t1", "Chapter 1Level1.stars\t2", "Chapter 1Level1.bunniesSaved_best\t7", "Chapter 1Level2.unlocked\t1");
		game.Play("wait 22", (Action)(() => game.Call("IABAndroid", "MarkPaidForTest", "chapt2")), "click Menu/Main/Story", "wait 1", "screen",
			(Action)(() => Assert.Contains("label Menu/Chapters/Chapter 1/Stars: 02", game.Screen())),
			"click Menu/Chapters/Chapter 2", "click Menu/Message/Confirm", "click Menu/Message/Cancel", "wait 1",
			"click Menu/Chapters/Chapter 1", "wait 1", "screen",
			(Action)(() => Assert.Contains("button Menu/Levels/Grid/Level 2/Button", game.Screen())),
			"click Menu/Levels/Back", "wait 1", "click Menu/Chapters/Back", "wait 1", "click Menu/Main/Options", "wait 1",
			"click Menu/Options/Delete", "click Menu/Message/Confirm", "wait 1");
		Assert.Equal(new[] { "Chapter 1.unlocked", "Chapter 1Level1.unlocked", "Chapter 2.unlocked" }, game.Prefs().Keys.Where(key => key.StartsWith("Chapter")).OrderBy(key => key));
		game.AssertNoError();

		// after a restart the stars are gone, level 2 is locked again and chapter 2 opens without a purchase
		GameRun again = new GameRun(game.prefsPath);
		again.Play("wait 22", "click Menu/Main/Story", "wait 1", "screen",
			(Action)(() => Assert.Contains("label Menu/Chapters/Chapter 1/Stars: 00", again.Screen())),
			"click Menu/Chapters/Chapter 2", "wait 1", "click Menu/Levels/Back", "wait 1", "click Menu/Chapters/Chapter 1", "wait 1", "screen");
		Assert.Contains("Switching menu state to levelSelect\nselectedChapter = 1", again.Output);
		Assert.Contains("button Menu/Levels/Grid/Level 1/Button", again.Screen());
		Assert.DoesNotContain("button Menu/Levels/Grid/Level 2/Button", again.Screen());
		again.AssertNoError();
	}

	[Fact]
	public void FiveBunniesAreCarriedAtMost()
	{
		GameRun game = Given.Unlocked("Chapter 2Level8");
		// the game is on 6 s after Go: the player flies up, and six airborne bunnies come at once where it is
		game.Play("wait 22", (Action)(() => game.Next(Given.ArcadeUnlocked(game))), "click Menu/Main/Arcade", "wait 1", "click Menu/Equip/Go", "wait 6.5", "tap 480 500", "wait 0.3", (Action)(() => {
			dynamic player = game.Call("UnityEngine.GameObject", "FindWithTag", "Player");
			// enabled as a cannon's shot is
			for(int i = 0; i < 6; i++)
				game.Instance("SpawnDirector").SpawnAtWorldPosition("AirborneBunny", player.transform.position).GetComponent(game.Type("AirborneBunny")).enabled = true;
		}), "wait 0.1", "screen");
		// five are caught and shown on the capacity meter, the sixth flies on
		Assert.Contains("label HUD/Safe: 5", game.Screen());
		Assert.Single(game.Screen(), line => line.StartsWith("stage AirborneBunny(Clone)"));
		dynamic meter = game.Instance("HUD").capacityMeter;
		Assert.Equal("hud_capacity_on", meter.FindChild("Icon 5").GetComponent(game.Type("UISprite")).spriteName);
		game.AssertNoError();
	}

	[Fact]
	public void ArcadeDifficultyRisesWithSequencesRun()
	{
		// Harder sequences fire faster: a shot every 3 s or so at difficulty 1, 1.7 to 2.1 s at 2,
		// 1.1 to 1.3 s at 3, 0.8 to 0.9 s at 4 and 0.6 to 0.7 s at 5 (the hardest).
		GameRun game = Given.Unlocked("Chapter 2Level8");
		List<int> difficulties = new List<int>();
		float start = -1;
		int fired = 0, before = 0;
		Action mark = () => {
			start = (float)game.Call("UnityEngine.Time", "get_time");
			fired = Regex.Matches(game.Output, "Cannon Fire").Count;
		};
		Action onSequenceComplete = () => {
			float pace = ((float)game.Call("UnityEngine.Time", "get_time") - start) / (Regex.Matches(game.Output, "Cannon Fire").Count - fired);
			if(start >= 0)
				difficulties.Add(pace > 2.5 ? 1 : pace > 1.5 ? 2 : pace > 1 ? 3 : pace > 0.75 ? 4 : 5);
			mark();
		};
		game.Play("wait 22", (Action)(() => game.Next(Given.ArcadeUnlocked(game))),
			(Action)(() => game.Type("SpawnDirector").GetEvent("onSequenceComplete").AddEventHandler(null, onSequenceComplete)),
			"click Menu/Main/Arcade", "wait 1", "click Menu/Equip/Go",
			// a game that no lost bunny ends, so that it runs long enough
			(Action)(() => game.Type("BaseGamemode").GetField("failsPerGame", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game.Instance("ArcadeMode"), 1000)),
			"wait 200", "click HUD/Pause", "click Menu/Pause/Panel/Quit", "wait 5",
			(Action)(() => {
				mark();
				before = fired;
				game.Instance("SpawnDirector").RunRandomSequenceWithDifficulty(9);
			}), "wait 15");
		// sequences 2 to 18 of a game: five at 1, then 2 on every other one, from the 10th on 2, then
		// from the 17th 1 and 3 in turn
		int[] steps = { 1, 1, 1, 1, 2, 1, 2, 1, 2, 2, 2, 2, 2, 2, 2, 1, 3 };
		Assert.True(difficulties.Count > steps.Length);
		Assert.Equal(steps, difficulties.Take(steps.Length));
		// past the hardest, the hardest: only difficulty 5's sequences fire more than ten shots
		Assert.True(Regex.Matches(game.Output, "Cannon Fire").Count - before > 10);
		game.AssertNoError();
	}

	[Fact]
	public void XmlPathsFindListsAndValues()
	{
		XMLNode document = new XMLParser().Parse("<root><action method=\"A\"><arg value=\"1\"/><arg value=\"2\"/></action><action method=\"B\"/></root>");
		XMLNodeList actions = document.GetNodeList("root>0>action");
		Assert.Equal(2, actions.length);
		Assert.Equal("B", document.GetValue("root>0>action>1>@method"));
		Assert.Equal("2", actions[0].GetValue("arg>1>@value"));
		Assert.Equal(new[] { "A", "B" }, actions.Cast<XMLNode>().Select(action => action.GetValue("@method")));
		// a missing step, or an index past the end, gives null; a missing list is empty
		Assert.Null(actions[1].GetValue("arg>0>@value"));
		Assert.Null(actions[1].GetValue("@class"));
		Assert.Null(document.GetValue("root>0>action>2>@method"));
		Assert.Null(document.GetNodeList("root>1>action"));
		Assert.Equal(0, actions[1].GetNodeList("arg").length);
	}

	// An action that brings in a Strongman named name at that spawn point.
	static string Spawn(string point, string name, string attributes = "")
	{
		return "<action class=\"LevelDirector\" method=\"SpawnSubject\"" + attributes + "><arg value=\"" + point + "\"/><arg value=\"Strongman\"/><arg value=\"" + name + "\"/></action>";
	}

	[Fact]
	public void ActionSequencesWaitSkipAndStop()
	{
		GameRun game = new GameRun();
		bool completed = false, stoppedCompleted = false;
		Action<string, Action> run = (actions, onComplete) => game.Instance("LevelDirector").RunNewActionSequence(
			((dynamic)Activator.CreateInstance(game.Type("XMLParser"))).Parse("<root>" + actions + "</root>"), onComplete);
		Func<string, bool> shows = start => game.Screen().Any(line => line.StartsWith(start));
		game.Play("wait 22", (Action)(() => run(Spawn("leftStage", "One", " wait=\"2\"")
			+ "<action subject=\"WiseBunny\" class=\"Actor\" method=\"SayLines\" wait=\"onActorTalkComplete\"><arg type=\"System.Array\"><element value=\"Hold on while I say this line.\"/></arg></action>"
			+ Spawn("centreStage", "Two") + "<action cutscene=\"begin\"/><action class=\"Menu\" method=\"ShowSkipOption\" wait=\"30\"/>" + Spawn("rightStage", "Skipped")
			+ "<action cutscene=\"end\"/>" + Spawn("rightStage", "Three"), () => completed = true)),
			// a numeric wait holds the next action for its seconds
			"wait 1", "screen", (Action)(() => Assert.True(shows("stage One ") && !shows("label HUD/Speech"))),
			// an event wait holds it until the event: the actor has said the line (3 s)
			"wait 2", "screen", (Action)(() => Assert.True(shows("label HUD/Speech/Bubble/Label: Hold on") && !shows("stage Two "))),
			// a skip jumps to the end of the cut-scene and the sequence goes on from there
			"wait 3", "click Menu/Skip", "wait 0.5", "screen", (Action)(() => {
				Assert.True(shows("stage Two ") && shows("stage Three ") && !shows("stage Skipped ") && completed);
				run("<action wait=\"3\"/>" + Spawn("leftStage", "Late"), () => stoppedCompleted = true);
			}),
			// a stopped level ends the sequence at once, and its completion is not raised
			"wait 1", (Action)(() => game.Instance("LevelDirector").StopLevel()), "wait 3", "screen");
		Assert.False(shows("stage Late ") || stoppedCompleted);
		game.AssertNoError();
	}
}
