/*
 * Plays the first campaign level through host commands and checks the status line, the hero's hits
 * on shielded enemies, the enemies' turn and the move to the next level. Tests set the board with
 * Play.Board and act by clicking cells. They then wait long enough for the move and the enemies'
 * turn to finish before reading "show" or the units.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CampaignTests
{
	[Fact]
	public void ANewCampaignGeneratesALevelWhereTheHeroMovesFirst()
	{
		var game = Play.Campaign();
		var screen = game.Execute("show");
		Assert.Contains("scene Main0", screen);
		// The status line gives the level, the hearts and each ability's count over its maximum.
		// "turn hero" means the hero acts first.
		Assert.Contains("level 1, hearts 3/3, jump 3/3,range 3/3,heal 3/3, turn hero", screen);
		Play.NoErrors();
	}

	[Fact]
	public void MovingNextToAShieldedEnemyStunsItAndASecondHitKillsIt()
	{
		var game = Play.Campaign();
		Play.Board((2, 2), ("YellowSoldier", 2, 4));
		var enemy = (Enemy)Play.Grid.Units.Find(u => u is Enemy);
		// Stepping to 2,3 puts the hero beside the soldier at 2,4. This first hit leaves it with
		// one hit point and stunned.
		game.Execute("click 2 3");
		game.Execute("wait 3");
		Assert.Equal(1, enemy.HitPoints);
		Assert.True(enemy.Stunned);
		// The broken shield swells only a little on its way into the stack.
		Assert.InRange(GameObject.Find("DestroyedShields").transform.GetChild(0).localScale.x, 1f, 1.05f);
		// Moving to 1,3 and then 1,4 brings the hero beside the soldier again. The second hit
		// takes it to zero hit points, removes it from the units, moves it under KilledEnemies and
		// sets the saved kill count to 1.
		game.Execute("click 1 3");
		game.Execute("wait 3");
		game.Execute("click 1 4");
		game.Execute("wait 3");
		Assert.Equal(0, enemy.HitPoints);
		Assert.DoesNotContain(enemy, Play.Grid.Units);
		Assert.Equal("KilledEnemies", enemy.transform.parent.name);
		Assert.Equal(1, DataManager.GetInt(DataManager.SaveData.killCount));
		Play.NoErrors();
	}
}

public class EnemyTurnTests
{
	// The hero steps into the line of fire; on their turn the enemies shoot by their pattern.
	[Theory]
	[InlineData("RedSoldier", 3, 6)]
	[InlineData("BlueSoldier", 5, 5)]
	public void AnEnemyInReachShootsTheHeroOnItsTurn(string enemy, int x, int y)
	{
		// At 3,3 the hero is in reach of both soldiers. The red one at 3,6 is three cells up the
		// same column, and the blue one at 5,5 is two diagonal steps away. Either shot lowers the
		// hearts from 3 to 2.
		var game = Play.Campaign();
		Play.Board((3, 2), (enemy, x, y));
		game.Execute("click 3 3");
		game.Execute("wait 4");
		Assert.Equal(2, Play.Grid.Hero.HitPoints);
		Assert.Contains("hearts 2/3", game.Execute("show"));
		Play.NoErrors();
	}

	[Fact]
	public void AnEnemyOutOfReachStepsTowardsTheHero()
	{
		var game = Play.Campaign();
		Play.Board((0, 0), ("YellowSoldier", 4, 6), ("YellowSoldier", 0, 7));
		// The second enemy is boxed in: it has no move and keeps the way it faces.
		Play.At(0, 6).IsTaken = Play.At(1, 7).IsTaken = true;
		var boxed = ((Enemy)Play.Grid.Units.Find(u => u.Cell == Play.At(0, 7))).Animator.MoveDirection.transform;
		// Turning the boxed enemy to 90 degrees beforehand lets the test see that its facing is
		// unchanged after its turn.
		boxed.rotation = Quaternion.Euler(0, 0, 90);
		game.Execute("click 1 0");
		game.Execute("wait 4");
		var enemy = Play.Grid.Units.Find(u => u is Enemy && u.Cell != Play.At(0, 7));
		// The free soldier moves exactly one cell from 4,6.
		Assert.Equal(1, Vector2.Distance(enemy.Cell.OffsetCoord, new Vector2(4, 6)));
		Assert.Equal(90, boxed.eulerAngles.z, 1);
		Assert.True(enemy.Cell.GetDistance(Play.At(1, 0)) < 9);
		// No shot reached the hero, and play returned to the hero's turn.
		Assert.Equal(3, Play.Grid.Hero.HitPoints);
		Assert.Contains("turn hero", game.Execute("show"));
	}

	[Fact]
	public void ClickingAnEnemyShowsItsRange()
	{
		var game = Play.Campaign();
		Play.Board((0, 0), ("RedSoldier", 3, 4));
		// Clicking the red soldier marks its reach with "!" in the board text. Row 4 shows marks
		// on both sides of R2, and row 0 shows the hero H and the upgrade tile UP at 5,0.
		game.Execute("click 3 4");
		var screen = game.Execute("show");
		Assert.Contains("  4  !  !  ! R2  !  !", screen);
		Assert.Contains("  0  H  .  .  .  . UP", screen);
	}
}

public class LevelEndTests
{
	[Fact]
	public void ReachingTheExitLoadsTheNextLevelWithTheHerosStats()
	{
		var game = Play.Campaign();
		Play.Board((5, 6));
		// The lowered hearts and jump count are carried into level 2, which loads the Main1 scene.
		Play.Grid.Hero.HitPoints = 2;
		Play.Grid.Hero.jump.Amount = 1;
		game.Execute("click 5 7");
		game.Execute("wait 6");
		var screen = game.Execute("show");
		Assert.Contains("scene Main1", screen);
		Assert.Contains("level 2, hearts 2/3, jump 1/3,range 3/3,heal 3/3, turn hero", screen);
		Play.NoErrors();
	}
}
