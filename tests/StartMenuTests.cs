/*
 * Checks the start menu: its opening panel, the overlay after a level is reached, and what a
 * bought game shows on the next run.
 */
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

public class StartMenuTests
{
	[Fact]
	public void TheHostStartsTheStartMenuAndTheOpeningZoomsInThenHides()
	{
		var game = Play.NewGame();
		var first = game.Execute("show");
		Assert.Contains("scene _StartMenu", first);
		Assert.Contains("panel Opening", first);
		game.Execute("wait 1");
		// After one second the opening's scale lies between 15 and 25, and two seconds later the
		// panel is gone.
		Assert.Matches("panel Opening, scale (1[5-9]|2[0-5])", game.Execute("show"));
		game.Execute("wait 2");
		Assert.DoesNotContain("Opening", game.Execute("show"));
	}

	[Fact]
	public void TheDayOverlayLightsTheIconsOfTheLandsReachedOnly()
	{
		var game = Play.Campaign();
		// One level is completed and the run saved by going back to the menu before it is started
		// again.
		Play.ReachExits(game, 1);
		Play.BackToMenu(game);
		game.Execute("press Canvas/StartButton");
		var marker = Object.FindObjectOfType<MoveMarker>();
		Assert.True(marker.p1.transform.GetChild(0).gameObject.activeSelf);
		Assert.False(marker.p2.transform.GetChild(0).gameObject.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void TheNextStartOfABoughtGameShowsSurvivorModeWithoutItsUnlockHint()
	{
		var prefs = Path.GetTempFileName();
		try
		{
			File.Delete(prefs);
			var game = Play.NewGame(prefs);
			game.Execute("wait 2");
			// AnswersPaid makes the purchase succeed. The prefs file carries it into the next run,
			// which offers survivor mode and no longer shows the level 2 unlock hint.
			Store.AnswersPaid = true;
			game.Execute("press Canvas/PurchaseButton");
			game.Execute("wait 1");
			game.Execute("quit");
			game = Play.NewGame(prefs);
			game.Execute("wait 2");
			var screen = game.Execute("show");
			Assert.Contains("button SurvivorMode \"SURVIVOR\"", screen);
			Assert.DoesNotContain("Reach level 2", screen);
		}
		finally { File.Delete(prefs); }
	}
}
