using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PickupTests
{
	// The steps from the start to that level's button, then the given ones.
	static object[] ToLevel(int level, params object[] then)
	{
		return new object[] { "wait 22", "click Menu/Main/Story", "wait 1", "click Menu/Chapters/Chapter 1", "wait 1", "click Menu/Levels/Grid/Level " + level + "/Button", "wait 1" }.Concat(then).ToArray();
	}

	// Where the screen shows that stage object (x, y), or null.
	static int[] At(GameRun game, string name)
	{
		Match found = game.Screen().Select(line => Regex.Match(line, "^stage " + Regex.Escape(name) + @" \((-?\d+), (-?\d+)\)")).FirstOrDefault(match => match.Success);
		return found == null ? null : new[] { int.Parse(found.Groups[1].Value), int.Parse(found.Groups[2].Value) };
	}

	// A step that taps at the named stage object whenever it shows, from its first showing for that many seconds (a minute at most).
	static Action Chase(GameRun game, string name, float seconds, float limit = 60, bool seen = false)
	{
		return () => game.Next("wait 0.25", "screen", (Action)(() => {
			int[] found = At(game, name);
			seen = seen || found != null;
			Action next = seconds > 0 && limit > 0 ? Chase(game, name, seen ? seconds - 0.25f : seconds, limit - 0.25f, seen) : () => { };
			game.Next(found == null ? new object[] { next } : new object[] { "tap " + found[0] + " " + found[1], next });
		}));
	}

	// A step that taps across the stage at the player's height and gives how far the player flew towards it in a quarter second.
	static Action Flight(GameRun game, Action<int> pixels)
	{
		return () => game.Next("screen", (Action)(() => {
			int[] start = At(game, "Player");
			int side = start[0] < 480 ? 1 : -1;
			game.Next("tap " + (480 + side * 420) + " " + start[1], "wait 0.25", "screen", (Action)(() => pixels(side * (At(game, "Player")[0] - start[0]))));
		}));
	}

	[Fact]
	public void ACoinRaisesTheBank()
	{
		GameRun game = Given.Unlocked("Chapter 1Level3");
		game.Play(ToLevel(3, "wait 4", "click Menu/Skip", game.Catching(60), "wait 5"));
		int collected = int.Parse(Regex.Match(game.Output, @"Flurry: finishedLevel-1-3 \{.*coins collected=(\d+)").Groups[1].Value);
		Assert.True(collected > 0);
		// the update gift's 500 and the coins picked up
		Assert.Equal(500 + collected, game.Prefs()["coins"]);
		game.AssertNoError();
	}

	[Fact]
	public void ABulletTimeCarrotSlowsTime()
	{
		GameRun game = Given.Unlocked("Chapter 1Level3");
		int slow = 0, normal = 0;
		game.Play(ToLevel(3, "wait 4", "click Menu/Skip", Chase(game, "BulletTimeCarrot(Clone)", 2), Flight(game, pixels => slow = pixels), "wait 8", Flight(game, pixels => normal = pixels)));
		Assert.InRange(slow, 1, normal / 2);
		game.AssertNoError();
	}

	[Fact]
	public void TheFireJacketTakesAFireballThatOtherwiseSetsThePlayerOnFire()
	{
		Assert.InRange(FlightAfterAFireball(true), 200, 500);
		Assert.InRange(FlightAfterAFireball(false), -500, 50);
	}

	static int FlightAfterAFireball(bool jacket)
	{
		GameRun game = Given.Unlocked("Chapter 1Level8");
		int flight = 0;
		game.Play(ToLevel(8, jacket ? Given.Bought(game, "Menu/Equip", "Fire Jacket") : () => { }, "click Menu/Equip/Fire Jacket", "click Menu/Equip/Go", "wait 4", "click Menu/Skip",
			Chase(game, "Fireball(Clone)", 1), Flight(game, pixels => flight = pixels)));
		game.AssertNoError();
		return flight;
	}
}
