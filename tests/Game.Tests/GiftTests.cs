/*
 * Runs the game twice on one prefs file, and both runs show 500 coins in the store, so the second
 * run does not add the gift again.
 */
using Xunit;

public class GiftTests
{
	[Fact]
	public void TheUpdateGiftIsGivenOnce()
	{
		GameRun first = new GameRun();
		first.Play("wait 22", "click Menu/Main/Store", "wait 1", "screen");
		Assert.Contains("label Menu/Coins/Label: 500", first.Screen());
		first.AssertNoError();
		GameRun again = new GameRun(first.prefsPath);
		again.Play("wait 22", "click Menu/Main/Store", "wait 1", "screen");
		Assert.Contains("label Menu/Coins/Label: 500", again.Screen());
		Assert.Equal(500, again.Prefs()["coins"]);
		again.AssertNoError();
	}
}
