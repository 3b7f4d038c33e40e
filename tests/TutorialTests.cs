/*
 * Drives a first-run game through the tutorial with text commands sent to the game host, then
 * checks the "show" report, scene objects and the tutorial manager's step counter. Each test
 * starts from FirstRunTutorial. The Lands scripts must be replayed in order, because each land's
 * commands assume the earlier lands have already run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	// Each step's prompt with the click or button it asks for, land by land.
	static readonly string[][] Lands =
	{
		new[] { "wait 6", "click 3 1", "wait 5", "click 3 3", "wait 4", "click 3 1", "wait 4", "click 3 2", "wait 6", "click 3 6", "wait 12" },
		new[] { "click 3 1", "wait 5", "click 0 1", "wait 4", "press Canvas/JumpButton", "wait 4", "click 1 1", "wait 5", "click 3 6", "wait 12" },
		new[] { "click 4 0", "wait 5", "press Canvas/HealButton", "wait 6", "click 4 1", "wait 5", "press Canvas/RangeButton", "wait 4", "click 2 3", "wait 6", "click 3 6", "wait 12" },
		new[] { "click 3 1", "wait 5", "press Canvas/RangeButton", "wait 4", "click 3 3", "wait 6", "click 3 2", "wait 5", "click 3 3", "wait 5", "click 3 6", "wait 12" },
	};

	/// <summary>
	/// Returns a game in which the tutorial has just been chosen from the start menu, pressing the
	/// start button first and the tutorial entry second.
	/// </summary>
	static Host.Game FirstRunTutorial()
	{
		var game = Play.NewGame();
		game.Execute("wait 2");
		game.Execute("press Canvas/StartButton");
		game.Execute("press Canvas/StartTutorialMain/Tutorial");
		return game;
	}

	[Fact]
	public void TheTutorialPlaysThroughFromTheStartMenuIntoTheMainGame()
	{
		var game = FirstRunTutorial();
		string[] scenes = { "Tutorial1", "Tutorial2", "Tutorial3", "Main0" };
		// These are the step counts expected after each of the first three lands; for example, the
		// step is 4 after Lands[0]. There is no entry for the last land, because the manager is
		// gone once Main0 loads.
		int[] steps = { 4, 8, 13 };
		for (int land = 0; land < 4; land++)
		{
			foreach (var command in Lands[land])
			{
				// The last step has faded in the arrow to the exit.
				if (land == 3 && command == "click 3 6") Assert.Equal(1, GameObject.Find("Canvas/MoveArrow").GetComponent<UnityEngine.UI.Image>().color.a);
				// Every scripted command must return an empty reply.
				Assert.Equal("", game.Execute(command));
			}
			Assert.Contains("scene " + scenes[land], game.Execute("show"));
			if (land < 3) Assert.Equal(steps[land], TutorialManager.Instance.Step);
		}
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone"));
		Assert.True(TutorialManager.Instance == null);
		// After the tutorial, the main game opens at level 1 with full hearts, jump, range and
		// heal, and it is the hero's turn.
		Assert.Contains("level 1, hearts 3/3, jump 3/3,range 3/3,heal 3/3, turn hero", game.Execute("show"));
		Play.NoErrors();
	}

	[Fact]
	public void AStepsPromptFadesInAndItsIconHidesWhileTheHeroMoves()
	{
		var game = FirstRunTutorial();
		game.Execute("wait 6");
		Assert.Contains("panel Steps \"Swipe up\"", game.Execute("show"));
		var icon = GameObject.Find("Step1").transform.Find("Icon").GetComponent<UnityEngine.UI.Image>();
		Assert.True(icon.enabled && icon.color.a > 0.9f);
		game.Execute("click 3 1");
		// The icon is hidden 0.2 seconds into the move and is back 5 seconds later, and by then
		// the "Swipe up" prompt has moved on.
		game.Execute("wait 0.2");
		Assert.False(icon.enabled);
		game.Execute("wait 5");
		Assert.True(icon.enabled);
		Assert.DoesNotContain("\"Swipe up\"", game.Execute("show"));
	}

	[Fact]
	public void AClickOnACellTheStepDoesNotAskForChangesNothing()
	{
		var game = FirstRunTutorial();
		game.Execute("wait 6");
		game.Execute("click 2 0");
		game.Execute("click 3 2");
		game.Execute("wait 3");
		// Neither (2,0) nor (3,2) moves the hero off (3,0), and the step stays at 1. Only (3,1),
		// the cell the step asks for, moves him.
		Assert.Equal(Play.At(3, 0), Play.Grid.Hero.Cell);
		Assert.Equal(1, TutorialManager.Instance.Step);
		game.Execute("click 3 1");
		game.Execute("wait 3");
		Assert.Equal(Play.At(3, 1), Play.Grid.Hero.Cell);
	}

	[Fact]
	public void AStepThatWaitsForAButtonIgnoresItsCellUntilTheButtonIsPressed()
	{
		var game = FirstRunTutorial();
		// This replays land 0 and the first four commands of land 1, which leaves the tutorial at
		// step 6, where the jump button is needed before cell (1,1).
		foreach (var command in Lands[0].Concat(Lands[1].Take(4))) game.Execute(command);
		Assert.Equal(6, TutorialManager.Instance.Step);
		game.Execute("click 1 1");
		game.Execute("wait 3");
		Assert.Equal(Play.At(3, 1), Play.Grid.Hero.Cell);
		game.Execute("press Canvas/JumpButton");
		game.Execute("wait 4");
		game.Execute("click 1 1");
		game.Execute("wait 3");
		Assert.Equal(Play.At(1, 1), Play.Grid.Hero.Cell);
		// The step goes from 6 to 7 only after the button is pressed and then the cell is clicked.
		Assert.Equal(7, TutorialManager.Instance.Step);
	}
}
