/*
 * Checks the hero's abilities, the explosive barrel and the upgrade menu by playing a campaign.
 * Most tests start a game with Play.Campaign and lay out the board with Play.Board. They then
 * drive the game with text commands (press a path, click a cell, wait, show) and check both the
 * printed screen and the game's objects. The rules tests call the hero's and the barrel's methods
 * directly instead of clicking. Screen checks depend on the exact spacing of the printed rows and
 * on labels such as "jump 2/3".
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AbilityTests
{
	[Fact]
	public void JumpArmsMarksTheLandingCellsAndSpendsACharge()
	{
		var game = Play.Campaign();
		Play.Board((2, 2), ("RedSoldier", 0, 7));
		game.Execute("press Canvas/JumpButton");
		game.Execute("wait 1");
		var screen = game.Execute("show");
		// Row 4 marks with o the cells an armed jump can land on: columns 0, 2 and 4, each two
		// columns from the hero's column 2, and not the cells next to it.
		Assert.Contains("  4  o  .  o  .  o  .", screen);
		Assert.Contains("jump Cancel", screen);
		// Clicking a marked landing cell jumps there, and the charge count drops from 3 to 2.
		game.Execute("click 2 4");
		game.Execute("wait 4");
		Assert.Equal(Play.At(2, 4), Play.Grid.Hero.Cell);
		Assert.Contains("jump 2/3", game.Execute("show"));
		Play.NoErrors();
	}

	[Fact]
	public void RangeShootsTheFirstEnemyInAnOpenLine()
	{
		var game = Play.Campaign();
		Play.Board((0, 0), ("YellowSoldier", 0, 3));
		game.Execute("press Canvas/RangeButton");
		game.Execute("wait 1");
		game.Execute("click 0 3");
		game.Execute("wait 3");
		var screen = game.Execute("show");
		// Y1 is the yellow soldier in row 3, left with one hit point after the shot; the digit
		// follows the unit's hit points, as Y2 does in the barrel test.
		Assert.Contains("  3 Y1", screen);
		Assert.Contains("range 2/3", screen);
		Play.NoErrors();
	}

	[Fact]
	public void HealRestoresAHitPointAndSpendsACharge()
	{
		var game = Play.Campaign();
		Play.Board((0, 0), ("RedSoldier", 5, 5));
		// Hit points are set one below the full three hearts so that the heal has something to
		// restore, and UpdateAbility is called after this direct change, before the press.
		Play.Grid.Hero.HitPoints = 2;
		Play.Grid.Hero.UpdateAbility();
		game.Execute("press Canvas/HealButton");
		game.Execute("wait 3");
		var screen = game.Execute("show");
		Assert.Contains("hearts 3/3", screen);
		Assert.Contains("heal 2/3", screen);
		Play.NoErrors();
	}

	[Fact]
	public void SteppingOnAnItemRefillsItsAbilityAndRemovesIt()
	{
		var game = Play.Campaign();
		Play.Board((0, 0), ("RedSoldier", 5, 5));
		// With one jump charge left, the Shoes pickup adds one, so 1 becomes "jump 2/3".
		Play.Grid.Hero.jump.Amount = 1;
		var shoes = Play.Item("Shoes", 1, 0);
		game.Execute("click 1 0");
		game.Execute("wait 3");
		Assert.Contains("jump 2/3", game.Execute("show"));
		// A destroyed Unity object converts to false, so this checks that the pickup's object is
		// gone.
		Assert.False(shoes);
		Assert.Equal("None", Play.At(1, 0).Item);
		Play.NoErrors();
	}

	[Fact]
	public void AnEmptyAbilitySpendsAStoredRestockOrElseOpensTheItemOverlay()
	{
		var game = Play.Campaign();
		Play.Board((0, 0), ("RedSoldier", 5, 5));
		Play.Grid.Hero.jump.Amount = 0;
		Play.Grid.Hero.range.Amount = 0;
		Play.Grid.Hero.UpdateAbility();
		// One stored restock: the first press on an empty ability spends it and fills jump to 3.
		// The second press, with none left, opens the FreeRestocks panel and leaves range at 0.
		PlayerPrefs.SetInt("Restocks", 1);
		game.Execute("press Canvas/JumpButton");
		game.Execute("wait 1");
		Assert.Equal(0, PlayerPrefs.GetInt("Restocks"));
		Assert.Equal(3, Play.Grid.Hero.jump.Amount);
		game.Execute("press Canvas/RangeButton");
		game.Execute("wait 1");
		Assert.Contains("panel FreeRestocks", game.Execute("show"));
		Assert.Equal(0, Play.Grid.Hero.range.Amount);
		Play.NoErrors();
	}
}

public class BarrelAndUpgradeTests
{
	[Fact]
	public void ShootingTheBarrelHurtsTheUnitsAroundItAndEndsTheTurn()
	{
		var game = Play.Campaign();
		Play.Board((2, 0), ("YellowSoldier", 1, 4), ("YellowSoldier", 3, 3), ("YellowSoldier", 4, 3));
		Play.Barrel(2, 3);
		game.Execute("click 2 3");
		// Before any shot, row 3 shows the barrel as XX at column 2, with two-hit-point soldiers
		// at columns 3 and 4.
		Assert.Contains("  3  .  ! XX Y2 Y2  .", game.Execute("show"));
		game.Execute("press Canvas/RangeButton");
		game.Execute("wait 1");
		game.Execute("click 2 3");
		game.Execute("wait 5");
		// Two of the three soldiers lose a hit point to the blast, and the third keeps its two.
		Assert.Equal(new[] { 1, 1, 2 }, Play.Grid.Units.OfType<Enemy>().Select(e => e.HitPoints).OrderBy(h => h));
		// The barrel is used up: the grid holds no explosives, its cell is no longer explosive,
		// and the exploded-barrels stack counts it once.
		Assert.True(Play.Grid.Explosives == null);
		Assert.False(Play.At(2, 3).IsExplosive);
		Assert.Equal(1, GameObject.Find("ExplodedBarrels").GetComponent<KillStacks>().KillCount);
		// Shooting the barrel still spends a range charge.
		Assert.Contains("range 2/3", game.Execute("show"));
		// This is the check that the turn ended: the unit left at two hit points has moved off (4,
		// 3), so the enemies have had their move.
		Assert.NotEqual(Play.At(4, 3), Play.Grid.Units.Find(u => u.HitPoints == 2).Cell);
		Play.NoErrors();
	}

	// The choices can be taken only from the open menu, a full ability's refill not at all; the
	// menu closed unused opens again with the same choices.
	[Fact]
	public void TheUpgradeTileOpensTheMenuAndAPickIsAppliedSavedAndListed()
	{
		var game = Play.Campaign();
		Play.Board((4, 0));
		// Before the tile is stepped on, the menu is closed, so its choices refuse a press.
		Assert.Contains("cannot be pressed", game.Execute("press Canvas/Upgrades/Choices/JumpButtons/Standard/Ability"));
		game.Execute("click 5 0");
		game.Execute("wait 3");
		var menu = UpgradeController.Instance;
		// Heal is full, so its refill choice carries that label and cannot be pressed.
		Assert.Contains("panel Upgrades [Canvas/Upgrades/Choices/HealButtons/Restock \"Heal is full\"", game.Execute("show"));
		Assert.Contains("cannot be pressed", game.Execute("press Canvas/Upgrades/Choices/HealButtons/Restock"));
		// The choices are copied before closing so that the reopened menu can be checked to offer
		// the very same buttons.
		var choices = menu.Buttons.ToList();
		game.Execute("press Canvas/Upgrades/Exit");
		game.Execute("wait 3");
		Assert.DoesNotContain("panel Upgrades", game.Execute("show"));
		game.Execute("click 5 0");
		game.Execute("wait 3");
		Assert.Contains("panel Upgrades", game.Execute("show"));
		Assert.Equal(choices, menu.Buttons);
		Assert.Equal(6, menu.Buttons.Count);
		var pick = menu.Buttons[3].GetComponent<Upgrades>();
		var ability = Play.Grid.Hero.FindAbility(pick.HeroAbility);
		// Totals are taken before the pick. Whichever one the pick raises (maximum, upgrade level,
		// pickup size or hearts), the four together must grow by exactly one.
		int max = ability.Max, upgrade = ability.Upgrade, pickup = ability.Pickup, hearts = Play.Grid.Hero.TotalHitPoints;
		var label = pick.GetComponentInChildren<UnityEngine.UI.Text>().text;
		game.Execute("press " + Play.Path(pick));
		game.Execute("wait 3");
		Assert.Equal(1, pick.Used);
		var kind = pick.Ability;
		Assert.Equal(max + upgrade + pickup + hearts + 1, ability.Max + ability.Upgrade + ability.Pickup + Play.Grid.Hero.TotalHitPoints);
		Assert.True(menu.UsedUpgrade);
		Assert.True(Play.At(5, 0).transform.Find("UpgradeTile/Used").gameObject.activeSelf);
		// The saved upgrades string begins with the picked button's name and its parent group's
		// name, joined by a comma.
		Assert.StartsWith(pick.name + "," + pick.transform.parent.name, DataManager.GetString(DataManager.HeroData.upgrades));
		var overview = UpgradeOverview.Instance;
		// The applied method's name must appear in one of the overview's three per-ability texts.
		Assert.Contains(pick.Method.ToString(), overview.HealTextStore + overview.JumpTextStore + overview.RangeTextStore);
		Assert.DoesNotContain("panel Upgrades", game.Execute("show"));
		game.Execute("press Canvas/OverviewButton");
		// The overview tab is chosen by the pick's ability kind, read after the press.
		game.Execute("press Canvas/UpgradeOverview/" + kind + "/Tab");
		game.Execute("wait 2");
		var screen = game.Execute("show");
		Assert.Matches("panel UpgradeOverview .*\"" + label + "\"", screen);
		Play.NoErrors();
	}

	[Fact]
	public void TheAdvancedUpgradeForcedOnLevelFiveIsListedInTheOverview()
	{
		var game = Play.Campaign();
		// Four exits bring the campaign to level 5, where the menu forces an advanced upgrade.
		Play.ReachExits(game, 4);
		Play.Board((4, 0));
		game.Execute("click 5 0");
		game.Execute("wait 3");
		var pick = UpgradeController.Instance.ForcedUpgrade.GetComponent<Upgrades>();
		Assert.Equal(Upgrades.Upgrade.AdvancedUpgrade1, pick.Method);
		var label = pick.GetComponentInChildren<UnityEngine.UI.Text>().text;
		game.Execute("press " + Play.Path(pick));
		game.Execute("wait 3");
		// Taking the forced pick sets the first Applied flag of the ability it belongs to.
		Assert.True(Play.Grid.Hero.FindAbility(pick.HeroAbility).Applied[0]);
		game.Execute("press Canvas/OverviewButton");
		game.Execute("press Canvas/UpgradeOverview/" + pick.Ability + "/Tab");
		game.Execute("wait 2");
		Assert.Matches("panel UpgradeOverview .*\"" + label + "\"", game.Execute("show"));
		Play.NoErrors();
	}
}

public class AbilityRulesTests
{
	// With one standard upgrade left and two advanced ones unlocked, the menu offers that one and
	// a single advanced one; the refills keep the counts they had.
	[Fact]
	public void TheUpgradeMenuOffersWhatIsLeftAndLeavesTheRefillsAsTheyWere()
	{
		var game = Play.Campaign();
		Play.Board((4, 0));
		var upgrades = Play.Grid.UpgradesParent.GetComponentsInChildren<Upgrades>(true);
		// Every standard upgrade except the refills is used up, then Capacity is set back to one
		// use so that it alone still has room.
		foreach (var upgrade in upgrades.Where(u => !u.advancedUpgrade && u.Method != Upgrades.Upgrade.Restock)) upgrade.Used = upgrade.Max;
		var left = upgrades.First(u => u.Method == Upgrades.Upgrade.Capacity);
		left.Used = 1;
		// Only the first two advanced upgrades are unlocked, yet the menu offers just one of them.
		foreach (var upgrade in upgrades.Where(u => u.advancedUpgrade).Take(2)) upgrade.Unlocked = true;
		game.Execute("click 5 0");
		game.Execute("wait 3");
		var menu = UpgradeController.Instance;
		Assert.Equal(5, menu.Buttons.Count);
		Assert.Contains(left.GetComponent<UnityEngine.UI.Button>(), menu.Buttons);
		// Opening the menu must not raise the use count of any refill.
		Assert.All(menu.Restocks, r => Assert.Equal(0, r.GetComponent<Upgrades>().Used));
		Play.NoErrors();
	}

	/// <summary>
	/// Returns the largest column-or-row gap, in offset coordinates, from the given cell to any
	/// cell in the list. For example, cells (2, 1) and (1, 3) measured from (0, 0) give 2 and 3, so
	/// the result is 3. An empty list throws, through Max.
	/// </summary>
	static int Farthest(System.Collections.Generic.List<Cell> cells, Cell from)
	{
		return cells.Max(c => (int)System.Math.Max(Mathf.Abs(c.OffsetCoord.x - from.OffsetCoord.x), Mathf.Abs(c.OffsetCoord.y - from.OffsetCoord.y)));
	}

	[Fact]
	public void JumpAndRangeReachGrowWithTheirUpgrade()
	{
		Play.Campaign();
		Play.Board((0, 0));
		var hero = Play.Grid.Hero;
		hero.State = MyHero.States.Jump;
		// Jump reaches two cells at base and skips the adjacent cell; each upgrade adds one, as it
		// also does for range, from three to four.
		Assert.Equal(2, Farthest(hero.GetMoveDestination(Play.Grid.Cells), hero.Cell));
		Assert.DoesNotContain(Play.At(1, 0), hero.GetMoveDestination(Play.Grid.Cells));
		hero.jump.Upgrade++;
		Assert.Equal(3, Farthest(hero.GetMoveDestination(Play.Grid.Cells), hero.Cell));
		hero.State = MyHero.States.RangeAttack;
		Assert.Equal(3, Farthest(hero.FindAttackPath(Play.Grid.Cells), hero.Cell));
		hero.range.Upgrade++;
		Assert.Equal(4, Farthest(hero.FindAttackPath(Play.Grid.Cells), hero.Cell));
	}

	[Fact]
	public void AnObstacleBlocksAShotAtTheEnemyBehindIt()
	{
		var game = Play.Campaign();
		Play.Board((0, 0), ("YellowSoldier", 0, 3), ("YellowSoldier", 3, 0));
		// The rock stands at (0, 2), between the hero at (0, 0) and the soldier at (0, 3).
		Play.At(0, 2).IsTaken = true;
		Play.At(0, 2).Obstacle = "Rock";
		var hero = Play.Grid.Hero;
		hero.State = MyHero.States.RangeAttack;
		var open = hero.RemoveObstaclesFrom(hero.FindRangeAttackPath(Play.Grid.Cells), Play.Grid.Units.Select(u => u.Cell).ToList());
		Assert.DoesNotContain(Play.At(0, 3), open);
		Assert.Contains(Play.At(3, 0), open);
		// The rock's own cell stays in the list; only the cell behind it is dropped.
		Assert.Contains(Play.At(0, 2), open);
	}

	[Theory]
	[InlineData(2, 3)]
	public void TheBarrelHitsEveryUnitWithinItsRadiusInRings(int radius, int hit)
	{
		Play.Campaign();
		Play.Board((0, 0), ("YellowSoldier", 3, 4), ("YellowSoldier", 2, 2), ("YellowSoldier", 1, 3), ("RedSoldier", 3, 6));
		var barrel = Play.Barrel(3, 3);
		barrel.Radius = radius;
		// With the barrel at (3, 3), the soldiers at (3, 4), (2, 2) and (1, 3) are within two
		// cells. The soldier at (3, 6) and the hero at (0, 0) are three away, so 3 units are hit.
		Assert.Equal(hit, barrel.GetAllUnitsInRange().Count);
	}
}
