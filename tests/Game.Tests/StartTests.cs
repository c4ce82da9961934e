/*
 * Checks that after a wait of 22 the splash and intro have loaded scene 1 and the main menu shows
 * its Story and Arcade buttons.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashAndIntroLeadToTheMainMenu()
	{
		GameRun game = new GameRun();
		game.Play("wait 22", "screen");
		Assert.Contains("Loading scene 1", game.Output);
		Assert.Contains("button Menu/Main/Story", game.Screen());
		Assert.Contains("button Menu/Main/Arcade", game.Screen());
		game.AssertNoError();
	}
}
