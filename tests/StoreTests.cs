/*
 * Tests the in-game store, free restocks, revives and the survivor unlock. EmptyAbility sets the
 * hero's jump to zero so that pressing its button opens an offer instead of jumping.
 * Store.AnswersPaid decides whether a purchase succeeds. The PlayerPrefs counts Restocks, Revives,
 * FreeRestocks and PurchasedGame are read and set directly.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class StoreTests
{
	static Host.Game EmptyAbility()
	{
		var game = Play.Campaign();
		Play.Board((0, 0), ("RedSoldier", 5, 5));
		// UpdateAbility is called after zeroing the jump so the ability display matches the new
		// count.
		Play.Grid.Hero.jump.Amount = 0;
		Play.Grid.Hero.UpdateAbility();
		return game;
	}

	// The free restocks are claimed, so an empty ability opens the overlay with the paid offers.
	static Host.Game OffersOverlay()
	{
		var game = EmptyAbility();
		PlayerPrefs.SetInt("FreeRestocks", 1);
		game.Execute("press Canvas/JumpButton");
		game.Execute("wait 1");
		return game;
	}

	[Fact]
	public void AnUnpaidPurchaseGrantsNothingAndLeavesTheOverlayOpen()
	{
		var game = OffersOverlay();
		// Unpaid, the overlay shows the full game at USD 0.99. Pressing restock10 leaves Restocks
		// at 0 and the overlay open.
		Assert.Contains("panel ItemOverlay \"FULL GAME\" \"<size=25>USD</size> 0.99\"", game.Execute("show"));
		game.Execute("press Canvas/ItemOverlay/restock10");
		game.Execute("wait 1");
		Assert.Equal(0, PlayerPrefs.GetInt("Restocks"));
		Assert.Contains("panel ItemOverlay ", game.Execute("show"));
		Play.NoErrors();
	}

	[Fact]
	public void APaidPurchaseGrantsItsGoodsAndClosesTheOverlay()
	{
		var game = OffersOverlay();
		Store.AnswersPaid = true;
		game.Execute("press Canvas/ItemOverlay/restock10");
		game.Execute("wait 1");
		// Paid, restock10 adds 10 restocks, closes the overlay and shows "10x" in the Restocks
		// panel.
		Assert.Equal(10, PlayerPrefs.GetInt("Restocks"));
		var screen = game.Execute("show");
		Assert.DoesNotContain("panel ItemOverlay", screen);
		Assert.Contains("panel Restocks \"10<size=30>x</size>\"", screen);
		Play.NoErrors();
	}

	[Fact]
	public void BuyingTheFullGameInPlayHidesTheOffersForAnUnboughtGame()
	{
		var game = OffersOverlay();
		Store.AnswersPaid = true;
		game.Execute("press Canvas/ItemOverlay/FullGame");
		game.Execute("wait 1");
		// Buying the full game sets PurchasedGame to 1 and also grants 10 restocks. Once the
		// restocks are zeroed again, the empty jump opens ItemOverlay2 instead of ItemOverlay.
		Assert.Equal(1, PlayerPrefs.GetInt("PurchasedGame"));
		Assert.Equal(10, PlayerPrefs.GetInt("Restocks"));
		Assert.DoesNotContain("panel ItemOverlay ", game.Execute("show"));
		PlayerPrefs.SetInt("Restocks", 0);
		game.Execute("press Canvas/JumpButton");
		game.Execute("wait 1");
		Assert.Contains("panel ItemOverlay2 ", game.Execute("show"));
		Play.NoErrors();
	}

	[Fact]
	public void TheFreeRestocksAreGivenOnlyOnce()
	{
		// With FreeRestocks unset, the first empty press offers free restocks. Claiming them gives
		// 3, and the next empty press goes straight to the paid overlay.
		var game = EmptyAbility();
		game.Execute("press Canvas/JumpButton");
		game.Execute("wait 1");
		game.Execute("press Canvas/FreeRestocks/Claim");
		game.Execute("wait 1");
		Assert.Equal(3, PlayerPrefs.GetInt("Restocks"));
		PlayerPrefs.SetInt("Restocks", 0);
		game.Execute("press Canvas/JumpButton");
		game.Execute("wait 1");
		var screen = game.Execute("show");
		Assert.DoesNotContain("panel FreeRestocks", screen);
		Assert.Contains("panel ItemOverlay ", screen);
		Play.NoErrors();
	}

	[Fact]
	public void AReviveIsSpentAndPlayGoesOnFromTheSameBoard()
	{
		// With 2 revives, death offers Continue with "2 LEFT". Reviving spends one, leaving 1,
		// restores the hearts to 3/3 and lets the hero move from 3,3 to 2,3.
		var game = Play.ShotDead(1, 2);
		Assert.Contains("panel Continue \"REVIVE\" \"GIVE UP\" \"2 LEFT\"", game.Execute("show"));
		game.Execute("press Canvas/Continue/Revive");
		game.Execute("wait 4");
		Assert.Equal(1, PlayerPrefs.GetInt("Revives"));
		Assert.Contains("hearts 3/3", game.Execute("show"));
		game.Execute("click 2 3");
		game.Execute("wait 4");
		Assert.Equal(Play.At(2, 3), Play.Grid.Hero.Cell);
		Play.NoErrors();
	}

	[Fact]
	public void WithoutRevivesTheOverlayForAnUnboughtGameShows()
	{
		// With FreeRevives at 1 and Revives at 0, the full game revive overlay shows instead of
		// Continue. Compare 659, where FreeRevives at 0 gives the FreeRevives panel.
		var game = Play.ShotDead(1);
		var screen = game.Execute("show");
		Assert.Contains("panel ReviveOverlayFG", screen);
		Assert.DoesNotContain("panel Continue", screen);
	}

	[Fact]
	public void SurvivorModeStaysClosedUntilTheGameIsBought()
	{
		var game = Play.NewGame();
		game.Execute("wait 2");
		// Pressing a disabled button returns a "cannot be pressed" message, and an unpaid purchase
		// leaves the button disabled.
		Assert.Contains("cannot be pressed", game.Execute("press Canvas/SurvivorMode"));
		game.Execute("press Canvas/PurchaseButton");
		game.Execute("wait 1");
		Assert.Contains("cannot be pressed", game.Execute("press Canvas/SurvivorMode"));
		Store.AnswersPaid = true;
		game.Execute("press Canvas/PurchaseButton");
		game.Execute("wait 1");
		var screen = game.Execute("show");
		// After a paid purchase, the purchase button and the banner are gone.
		Assert.DoesNotContain("PurchaseButton", screen);
		Assert.DoesNotContain("Banner", screen);
		game.Execute("press Canvas/SurvivorMode");
		game.Execute("wait 4");
		// Survivor mode loads Quick0 with the CellGridQuick grid and stores level 1 under the
		// Quick level key.
		Assert.Contains("scene Quick0", game.Execute("show"));
		Assert.Equal("CellGridQuick", Play.Grid.name);
		Assert.Equal(1, PlayerPrefs.GetInt("QuickDataManager+SaveDatalevel"));
		Play.NoErrors();
	}
}

public class SurvivorTests
{
	// Lands reached without upgrading or killing earn their achievements on the way.
	[Fact]
	public void AFirstBoughtSurvivorRunGoesOnToItsFourthLandAndEarnsTheLevelAchievements()
	{
		var game = Play.NewGame();
		game.Execute("wait 2");
		Store.AnswersPaid = true;
		game.Execute("press Canvas/PurchaseButton");
		game.Execute("wait 1");
		game.Execute("press Canvas/SurvivorMode");
		game.Execute("wait 4");
		// Three exits take the run from Quick0 to Quick3 at level 4. NoUpgrade1 is earned and
		// NoYellow is not.
		Play.ReachExits(game, 3);
		var screen = game.Execute("show");
		Assert.Contains("scene Quick3", screen);
		Assert.Contains("level 4,", screen);
		Assert.False(AchievementManager.DoesNotHaveAchievement(DataManager.Achievements.NoUpgrade1));
		Assert.True(AchievementManager.DoesNotHaveAchievement(DataManager.Achievements.NoYellow));
		Play.NoErrors();
	}
}
