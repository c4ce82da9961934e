/*
 * Drives a game run to the locked Chapter 2 and checks three things. First, the purchase prompt
 * appears. Second, confirming it before payment brings a Purchase Failed alert and leaves the
 * level list closed. Third, once IABAndroid is marked paid for chapt2, the same clicks open the
 * level list and the prefs store Chapter 2.unlocked as 1.
 */
using System;
using Xunit;

public class ChapterPurchaseTests
{
	[Fact]
	public void ALockedChapterOffersItsPurchaseAndOpensOnceItIsPaid()
	{
		GameRun game = new GameRun();
		game.Play("wait 22", "click Menu/Main/Story", "wait 1", "click Menu/Chapters/Chapter 2", "screen", (Action)(() =>
				Assert.Contains("label Menu/Message/Text: Would you like to buy this chapter from the Google Play Store?", game.Screen())),
			"click Menu/Message/Confirm", "click Menu/Message/Cancel", "click Menu/Chapters/Chapter 2", "wait 1", "screen", (Action)(() => {
				Assert.Contains("Alert: Purchase Failed", game.Output);
				Assert.Contains("label Menu/Message/Text: Would you like to buy this chapter from the Google Play Store?", game.Screen());
				Assert.DoesNotContain("button Menu/Levels/Back", game.Screen());
				game.Call("IABAndroid", "MarkPaidForTest", "chapt2");
			}), "click Menu/Message/Confirm", "click Menu/Message/Cancel", "click Menu/Chapters/Chapter 2", "wait 1", "screen");
		Assert.Contains("button Menu/Levels/Back", game.Screen());
		Assert.Equal(1, game.Prefs()["Chapter 2.unlocked"]);
		game.AssertNoError();
	}
}
