/*
 * Checks achievements through play and through calls to AchievementManager. Earned achievements
 * are read back with DoesNotHaveAchievement and DataManager. Reports to the platform are read from
 * Social.Reports and Social.Progress, which keep what ReportProgress was given while the user is
 * signed in. The hero-unlock tests check PlayerPrefs flags and the character screen, and the
 * played tests end with Play.NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	// The hero steps between two stunned enemies and kills both at once.
	static Host.Game DoubleKill()
	{
		var game = Play.Campaign();
		Play.Board((2, 2), ("YellowSoldier", 1, 3), ("YellowSoldier", 3, 3), ("RedSoldier", 0, 7));
		// Both soldiers on row 3 are set to one hit point and stunned, so the single move to (2,
		// 3) between them kills the two together.
		foreach (var enemy in Play.Grid.Units.OfType<Enemy>().Where(e => e.Cell.OffsetCoord.y == 3)) { enemy.HitPoints = 1; enemy.Stunned = true; }
		game.Execute("click 2 3");
		game.Execute("wait 4");
		return game;
	}

	[Fact]
	public void AnAchievementEarnedInPlayIsStoredAndReportedOnce()
	{
		var game = DoubleKill();
		// The text stored under Achievements.Triple is the double-kill text; the check uses the
		// name as it stands.
		Assert.Equal("Perform a double kill", DataManager.GetString(DataManager.Achievements.Triple));
		Assert.Equal(1, Social.Reports.Count(r => r == "ACHIEVEMENT_ID_DOUBLE_KILL"));
		// The list holds the first remaining enemy twice, then the rest, each set to one hit
		// point. Calling MultiKill again must not report the double kill a second time.
		AchievementManager.Instance.MultiKill(Play.Grid.Units.OfType<Enemy>().Take(1).Concat(Play.Grid.Units.OfType<Enemy>()).Select(e => { e.HitPoints = 1; return e; }).ToList());
		Assert.Equal(1, Social.Reports.Count(r => r == "ACHIEVEMENT_ID_DOUBLE_KILL"));
		Play.NoErrors();
	}

	[Fact]
	public void TheListTicksEarnedAchievementsAndTheGameCenterButtonShowsTheReportedOnes()
	{
		var game = DoubleKill();
		Play.BackToMenu(game);
		game.Execute("press Canvas/AchievementsButton");
		game.Execute("wait 3");
		var screen = game.Execute("show");
		// "Completed 3.03%" is one earned achievement out of 33: 1 / 33 = 0.0303.
		Assert.Contains("[x]\"Perform a double kill\"", screen);
		Assert.Contains("[ ]\"Perform a triple kill\"", screen);
		Assert.Contains("\"Completed 3.03%\"", screen);
		game.Execute("press Canvas/Achievements/Close");
		game.Execute("wait 3");
		Assert.DoesNotContain("panel Achievements", game.Execute("show"));
		// The Game Center button opens Social's achievements screen, which prints the reported
		// progress.
		game.Execute("press Canvas/GCButton");
		Assert.Contains("achievements screen: ACHIEVEMENT_ID_DOUBLE_KILL 100%", game.Execute("show"));
		Play.NoErrors();
	}

	[Fact]
	public void ALockedHeroStaysLockedAndAnUnlockedOneIsChosenForTheNextLevel()
	{
		var game = Play.NewGame();
		// Even with Character3Unlocked set, The Hustler still shows its day-6 condition and its
		// Select refuses the press.
		PlayerPrefs.SetInt("Character3Unlocked", 1);
		game.Execute("wait 2");
		game.Execute("press Canvas/CharacterButton");
		game.Execute("wait 3");
		Assert.Contains("panel The Hustler \"Reach day 6 to unlock\"", game.Execute("show"));
		Assert.Contains("cannot be pressed", game.Execute("press Canvas/The Hustler/Unlocked/Select"));
		game.Execute("press Canvas/The Detective/Unlocked/Select");
		game.Execute("wait 2");
		Assert.Contains("panel The Detective \"SELECTED\"", game.Execute("show"));
		game.Execute("press Canvas/Back");
		game.Execute("wait 2");
		game.Execute("press Canvas/StartButton");
		// The main tutorial is skipped so that the level starts and the screen names the chosen
		// hero.
		game.Execute("press Canvas/StartTutorialMain/Skip");
		game.Execute("wait 4");
		Assert.Contains("hero Detective", game.Execute("show"));
		Play.NoErrors();
	}
}

public class AchievementRulesTests
{
	[Theory]
	[InlineData(3, DataManager.Achievements.Quadra)]
	public void AMultiKillCountsOnlyTheEnemiesThatDie(int dying, DataManager.Achievements earned)
	{
		Play.Campaign();
		Play.Board((0, 0), ("YellowSoldier", 1, 3), ("YellowSoldier", 2, 3), ("YellowSoldier", 3, 3), ("YellowSoldier", 4, 3), ("YellowSoldier", 5, 3));
		var enemies = Play.Grid.Units.OfType<Enemy>().ToList();
		// Only the first dying soldiers are set to one hit point; the others survive the
		// MultiKill.
		for (int i = 0; i < dying; i++) enemies[i].HitPoints = 1;
		AchievementManager.Instance.MultiKill(enemies);
		// Each value from 0 to 32 is cast to an achievement, and exactly the expected one must be
		// held afterwards.
		Assert.Equal(new[] { earned }, Enumerable.Range(0, 33).Select(i => (DataManager.Achievements)i).Where(a => !AchievementManager.DoesNotHaveAchievement(a)));
	}

	// The four lands of day 1 played, the campaign started again on day 2 unlocks that day's hero.
	[Fact]
	public void AHeroUnlocksWhenTheCampaignStartsOnItsDay()
	{
		var game = Play.Campaign();
		// Four exits finish day 1, which moves CurrentDay to 2.
		Play.ReachExits(game, 4);
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentDay"));
		Play.BackToMenu(game);
		// The flag is still 0 back at the menu; it turns 1 only when the campaign starts again,
		// while Character5Unlocked stays 0.
		Assert.Equal(0, PlayerPrefs.GetInt("Character6Unlocked"));
		game.Execute("press Canvas/StartButton");
		game.Execute("wait 4");
		Assert.Equal(1, PlayerPrefs.GetInt("Character6Unlocked"));
		Assert.Equal(0, PlayerPrefs.GetInt("Character5Unlocked"));
		Play.NoErrors();
	}

	// The colour goals are Campaign-mode goals: a first campaign reaching level 4 with no kills earns them.
	[Fact]
	public void ACampaignReachedWithoutKillingAColourEarnsItsAchievement()
	{
		var game = Play.Campaign();
		// Three exits reach level 4 without killing any enemy.
		Play.ReachExits(game, 3);
		Assert.Contains("level 4,", game.Execute("show"));
		Assert.False(AchievementManager.DoesNotHaveAchievement(DataManager.Achievements.NoYellow));
		Assert.False(AchievementManager.DoesNotHaveAchievement(DataManager.Achievements.NoRed));
		Play.NoErrors();
	}

	[Fact]
	public void AShotKillReportsItsProgressUnderTheIdThatTheAchievementIsCompletedUnder()
	{
		var game = Play.Campaign();
		Play.Board((0, 0), ("YellowSoldier", 0, 3));
		Play.Grid.Units.OfType<Enemy>().Single().HitPoints = 1;
		game.Execute("press Canvas/RangeButton");
		game.Execute("wait 1");
		game.Execute("click 0 3");
		game.Execute("wait 3");
		// Only the yellow range achievement gets progress: 20, compared to three decimal places.
		Assert.Equal(new[] { "ACHIEVEMENT_ID_RANGE_YELLOW" }, Social.Progress.Keys);
		Assert.Equal(20, Social.Progress["ACHIEVEMENT_ID_RANGE_YELLOW"], 3);
		Play.NoErrors();
	}

	[Fact]
	public void BarrelKillsAddUpAndEarnTheBarrelAchievements()
	{
		var game = Play.Campaign();
		Play.Board((2, 0), ("YellowSoldier", 1, 4), ("YellowSoldier", 3, 3));
		foreach (var enemy in Play.Grid.Units.OfType<Enemy>()) enemy.HitPoints = 1;
		Play.Barrel(2, 3);
		game.Execute("press Canvas/RangeButton");
		game.Execute("wait 1");
		game.Execute("click 2 3");
		game.Execute("wait 5");
		// Both soldiers die in the one blast, so the barrel-kill tracker reaches 2. That earns the
		// first barrel kill and the first barrel multi-kill, but not the second barrel kill.
		Assert.Equal(2, DataManager.GetInt(AchievementManager.Trackers.barrelKills));
		Assert.False(AchievementManager.DoesNotHaveAchievement(DataManager.Achievements.BarrelKill1));
		Assert.False(AchievementManager.DoesNotHaveAchievement(DataManager.Achievements.BarrelMultiKill1));
		Assert.True(AchievementManager.DoesNotHaveAchievement(DataManager.Achievements.BarrelKill2));
		Play.NoErrors();
	}
}
