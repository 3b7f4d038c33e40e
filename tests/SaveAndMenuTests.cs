/*
 * Tests saving and resuming, the menus, and the score and scene rules, mostly through host
 * commands and PlayerPrefs keys. Resume tests give Play.NewGame a temporary file so that a second
 * run reads what the first one saved. Other tests start from an emptied store. Assertions read the
 * "show" text, PlayerPrefs values and DataManager state directly.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveAndResumeTests
{
	// The board and the status line of "show".
	static string Board(string screen)
	{
		var lines = screen.Split('\n');
		// Skips the first two lines of the screen text and keeps the rows up to the first panel or
		// button line.
		return string.Join("\n", lines.Skip(2).TakeWhile(l => !l.StartsWith("panel") && !l.StartsWith("button")));
	}

	[Theory]
	[InlineData("de-DE")]
	public void AQuitMidLevelIsResumedOnTheSameBoardOnTheNextRun(string culture)
	{
		var saved = CultureInfo.CurrentCulture;
		// The run uses de-DE, where decimals are written with a comma, so save and load are
		// exercised under a non-invariant number format. The culture is restored in finally.
		CultureInfo.CurrentCulture = new CultureInfo(culture);
		var prefs = Path.GetTempFileName();
		try
		{
			// GetTempFileName creates the file, so deleting it makes the first run start with no
			// saved prefs.
			File.Delete(prefs);
			var game = Play.Campaign(prefs);
			Play.Board((2, 2), ("YellowSoldier", 2, 4), ("BlueSoldier", 4, 5));
			game.Execute("click 2 3");
			game.Execute("wait 4");
			// The lowered stats are set by hand, and the ability and heart displays are refreshed,
			// so the board captured before quitting shows them.
			Play.Grid.Hero.HitPoints = 2;
			Play.Grid.Hero.jump.Amount = 1;
			Play.Grid.Hero.UpdateAbility();
			Play.Grid.Lives.UpdateHealth();
			game.Execute("wait 1");
			var before = Board(game.Execute("show"));
			game.Execute("quit");

			game = Play.NewGame(prefs);
			game.Execute("wait 2");
			// A run with a save on file offers CONTINUE on the start button.
			Assert.Contains("button StartButton \"CONTINUE\"", game.Execute("show"));
			game.Execute("press Canvas/StartButton");
			game.Execute("wait 4");
			Assert.Equal(before, Board(game.Execute("show")));
			// The resumed board must match what was shown before quitting, including the hit
			// yellow soldier shown as Y1, its stun and the hero's position at 2,3.
			Assert.Contains("Y1", before);
			Assert.True(((Enemy)Play.Grid.Units.Find(u => u.name == "YellowSoldier")).Stunned);
			Assert.Equal(Play.At(2, 3).transform.position, Play.Grid.Hero.transform.position);
			// After resuming, input still works: the hero moves from 2,3 to 1,3.
			game.Execute("click 1 3");
			game.Execute("wait 3");
			Assert.Equal(Play.At(1, 3), Play.Grid.Hero.Cell);
			Play.NoErrors();
		}
		finally
		{
			CultureInfo.CurrentCulture = saved;
			File.Delete(prefs);
		}
	}
}

public class SaveRulesTests
{
	// A saved world that cannot be read is dropped: its error is logged and a fresh level starts.
	[Fact]
	public void AnUnreadableSavedWorldStartsAFreshLevel()
	{
		var game = Play.Campaign();
		Play.BackToMenu(game);
		// Writes a value the loader cannot read under the saved world key; compare the longer
		// value at 643. Continuing then logs exactly one error and starts a fresh level 1 with a
		// single hero.
		PlayerPrefs.SetString("MainDataManager+SaveDataworld", "0,0,None");
		game.Execute("press Canvas/StartButton");
		game.Execute("wait 6");
		var screen = game.Execute("show");
		Assert.Contains("level 1, hearts 3/3, jump 3/3,range 3/3,heal 3/3, turn hero", screen);
		Assert.Single(Play.Grid.Units.OfType<MyHero>());
		Assert.Single(StandIn.Engine.Errors);
	}
}

public class MenuTests
{
	[Fact]
	public void PauseOpensAndResumeGoesBackToPlay()
	{
		var game = Play.Campaign();
		Play.Board((0, 0), ("RedSoldier", 5, 5));
		game.Execute("press Canvas/PauseButton");
		game.Execute("wait 3");
		// Pausing opens the PAUSED panel, and Resume removes it.
		Assert.Contains("panel PauseMenu \"PAUSED\"", game.Execute("show"));
		game.Execute("press Canvas/PauseMenu/Buttons/Resume");
		game.Execute("wait 3");
		Assert.DoesNotContain("PauseMenu", game.Execute("show"));
		// Clicks reach the board again after resuming: the hero moves from 0,0 to 1,0.
		game.Execute("click 1 0");
		game.Execute("wait 3");
		Assert.Equal(Play.At(1, 0), Play.Grid.Hero.Cell);
		Play.NoErrors();
	}

	[Fact]
	public void BackToTheMenuSavesTheRun()
	{
		var game = Play.Campaign();
		game.Execute("press Canvas/PauseButton");
		game.Execute("wait 3");
		game.Execute("press Canvas/PauseMenu/Buttons/Menu");
		game.Execute("wait 2");
		var screen = game.Execute("show");
		Assert.Contains("scene _StartMenu", screen);
		Assert.Contains("\"CONTINUE\"", screen);
		// Going back to the menu sets the load flag to "True". A death, checked at 660, sets it to
		// "False".
		Assert.Equal("True", PlayerPrefs.GetString("MainDataManager+SaveDataload"));
		// Resumed with nothing killed and no shield broken, both stacks count none.
		game.Execute("press Canvas/StartButton");
		game.Execute("wait 4");
		Assert.Equal(0, GameObject.Find("KilledEnemies").GetComponent<KillStacks>().KillCount);
		Assert.Equal(0, GameObject.Find("DestroyedShields").GetComponent<KillStacks>().KillCount);
		Play.NoErrors();
	}

	[Fact]
	public void ASettingIsStoredAndShownWhenTheMenuOpensAgain()
	{
		var game = Play.NewGame();
		game.Execute("wait 2");
		game.Execute("press Canvas/SettingsButton");
		game.Execute("wait 3");
		// A new store starts with arrow movement off.
		Assert.Contains("arrow:off", game.Execute("show"));
		game.Execute("press Canvas/Settings/Buttons/arrow");
		// Pressing frame sets 30 fps. Sliding FrameRate to 1 and closing stores fps 1 and sets 60
		// fps.
		game.Execute("press Canvas/Settings/Buttons/frame");
		Assert.Equal(30, Application.targetFrameRate);
		game.Execute("slide Canvas/Settings/Buttons/FrameRate 1");
		game.Execute("press Canvas/Settings/Cross");
		game.Execute("wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("fps"));
		Assert.Equal(60, Application.targetFrameRate);
		game.Execute("press Canvas/SettingsButton");
		game.Execute("wait 3");
		Assert.Contains("arrow:on", game.Execute("show"));
		Assert.Equal("True", PlayerPrefs.GetString("arrow"));
		Play.NoErrors();
	}

	[Fact]
	public void DeletingAllDataWipesThePrefsAndReloadsTheStartMenu()
	{
		var game = Play.Campaign();
		game.Execute("quit");
		game = Play.NewGame();
		// A restock count and a saved world are written so there is something to wipe. Delete
		// followed by Yes clears the keys, and the start button reverts to NEW CAMPAIGN.
		PlayerPrefs.SetInt("Restocks", 5);
		PlayerPrefs.SetString("MainDataManager+SaveDataworld", "0,0,None,None,0,0,None,False,False,False,False");
		game.Execute("wait 2");
		game.Execute("press Canvas/SettingsButton");
		game.Execute("wait 3");
		game.Execute("press Canvas/Settings/Buttons/Delete");
		game.Execute("press Canvas/Settings/Confirm/Yes");
		game.Execute("wait 1");
		Assert.False(PlayerPrefs.HasKey("Restocks"));
		Assert.Contains("\"NEW CAMPAIGN\"", game.Execute("show"));
		Play.NoErrors();
	}

	[Fact]
	public void DyingOffersARevivalAndGivingUpShowsTheScoresAndRetryStartsAFreshRun()
	{
		var game = Play.ShotDead();
		// With free revives and revives both at zero, death opens the FreeRevives panel and clears
		// the load flag.
		Assert.Contains("panel FreeRevives", game.Execute("show"));
		Assert.Equal("False", PlayerPrefs.GetString("MainDataManager+SaveDataload"));
		game.Execute("press Canvas/FreeRevives/Close");
		game.Execute("wait 3");
		var over = game.Execute("show");
		Assert.Contains("panel GameOverMenu", over);
		// Closing the panel shows the game over scores, with a level 1 run listed first at a $1000
		// bounty.
		Assert.Contains("1.\tBOUNTY: $1000", over);
		Assert.DoesNotContain("FreeRevives", over);
		game.Execute("press Canvas/GameOverMenu/Retry");
		game.Execute("wait 4");
		var screen = game.Execute("show");
		Assert.Contains("scene Main0", screen);
		Assert.Contains("level 1, hearts 3/3", screen);
		Assert.DoesNotContain("GameOverMenu", screen);
		Play.NoErrors();
	}

	[Fact]
	public void TheScoreMenuShowsTheBreakdown()
	{
		var game = Play.Campaign();
		game.Execute("press Canvas/PauseButton");
		game.Execute("wait 3");
		game.Execute("press Canvas/PauseMenu/Buttons/Score");
		game.Execute("wait 3");
		// The score panel lists the level and a total of 1000 for level 1.
		Assert.Matches("panel ScoreMenu .*Level: 1.*Total: 1000", game.Execute("show"));
		Play.NoErrors();
	}
}

public class ScoreAndSceneRulesTests
{
	[Fact]
	public void TheLeaderBoardKeepsTheBestScoresFirstUpToItsMaximum()
	{
		Play.Campaign();
		// Levels 2, 5, 1 and 4 give 3000, 9000, 1000 and 7000, which is 2000 per level minus 1000.
		// With a maximum of 3, the level 1 score is dropped. The last entry, level 4, ranks
		// second.
		DataManager.Instance.LeaderBoardMax = 3;
		foreach (var level in new[] { 2, 5, 1, 4 })
		{
			DataManager.SetValue(DataManager.SaveData.level, level);
			DataManager.Instance.UpdateLeaderBoard();
		}
		Assert.Equal(new[] { "9000,5", "7000,4", "3000,2" }, DataManager.Instance.GetLeaderBoard());
		Assert.Equal(2, DataManager.Instance.LeaderBoardPosition);
	}

	/// <summary>
	/// Levels 1 and 7 both load Main0, and level 3 loads Quick2, so the scene variants wrap around.
	/// </summary>
	[Theory]
	[InlineData(1, "Main0")]
	[InlineData(7, "Main0")]
	[InlineData(3, "Quick2")]
	public void TheLevelPicksTheSceneVariant(int level, string scene)
	{
		var game = Play.Campaign();
		DataManager.SetValue(DataManager.SaveData.level, level);
		// Both the Main and Quick level values are set, so whichever loader runs reads the same
		// level.
		PlayerPrefs.SetInt("QuickDataManager+SaveDatalevel", level);
		if (scene.StartsWith("Main")) SceneChecker.Instance.LoadMain();
		else SceneChecker.Instance.LoadQuick();
		game.Execute("wait 0.1");
		Assert.Equal(scene, StandIn.Engine.ActiveScene);
	}
}
