/*
 * Drives the game through the host's text commands (wait, click, press, swipe, key, show) and
 * checks the camera, the input settings and the audio. Campaign tests lay out a board first, while
 * start-menu tests use NewGame alone. Most tests end with NoErrors, which asserts that the engine
 * logged no error.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CameraTests
{
	[Fact]
	public void TheCameraFollowsTheHeroAndTheViewButtonTurnsIt()
	{
		var game = Play.Campaign();
		Play.Board((0, 2));
		game.Execute("wait 2");
		var camera = CameraController.Instance.transform;
		var before = camera.localPosition;
		game.Execute("click 1 2");
		game.Execute("wait 3");
		// The hero steps from 0,2 to 1,2, so the camera that follows it moves to a larger x. The
		// 0.01 margin ignores tiny drift.
		Assert.True(camera.localPosition.x > before.x + 0.01f);
		game.Execute("press Canvas/ViewButton");
		game.Execute("wait 1");
		Assert.Contains("camera TopDown", game.Execute("show"));
		Play.NoErrors();
	}

	[Fact]
	public void TheStartMenuCameraGlidesInAndStops()
	{
		var game = Play.NewGame();
		var camera = GameObject.Find("Main Camera").transform;
		// The menu camera starts at z -1.5 and after eight seconds rests at -0.325, compared to
		// three decimals.
		Assert.Equal(-1.5f, camera.localPosition.z, 3);
		game.Execute("wait 8");
		Assert.Equal(-0.325f, camera.localPosition.z, 3);
	}
}

public class InputTests
{
	[Fact]
	public void ASwipeMovesTheHeroOnlyWhileTheSwipeSettingIsOn()
	{
		// On Android, the settings text includes the swipe option, and swiping up moves the hero
		// from 2,2 to 2,3.
		var game = Play.Campaign(null, RuntimePlatform.Android);
		Play.Board((2, 2));
		Assert.Contains("\"Swipe to move\"", game.Execute("show"));
		game.Execute("swipe up");
		game.Execute("wait 3");
		Assert.Equal(Play.At(2, 3), Play.Grid.Hero.Cell);
		// With swipe turned off, a right swipe leaves the hero on 2,3.
		DataManager.SetValue(DataManager.Settings.swipe, "False");
		game.Execute("swipe right");
		game.Execute("wait 3");
		Assert.Equal(Play.At(2, 3), Play.Grid.Hero.Cell);
		Play.NoErrors();
	}

	[Fact]
	public void AKeyMovesTheHeroOnlyWhileTheArrowSettingIsOn()
	{
		var game = Play.Campaign();
		Play.Board((2, 2));
		// On the default Windows platform there is no swipe option, and keys do nothing until the
		// arrow setting is on.
		Assert.DoesNotContain("Swipe to move", game.Execute("show"));
		game.Execute("key UpArrow");
		game.Execute("wait 3");
		Assert.Equal(Play.At(2, 2), Play.Grid.Hero.Cell);
		DataManager.SetValue(DataManager.Settings.arrow, "True");
		// The letter d moves the hero right as an arrow key would, from 2,2 to 3,2.
		game.Execute("key d");
		game.Execute("wait 3");
		Assert.Equal(Play.At(3, 2), Play.Grid.Hero.Cell);
		Play.NoErrors();
	}
}

public class SoundAndSceneryTests
{
	[Fact]
	public void AButtonClickPlaysTheClickAndAMovePlaysTheHerosStep()
	{
		var game = Play.Campaign();
		Play.Board((2, 2));
		var audio = AudioManager.Instance;
		// Clearing the general source's record first means any click sound found afterwards comes
		// from the pause press.
		audio.general.Played.Clear();
		game.Execute("press Canvas/PauseButton");
		Assert.Contains(audio.Button, audio.general.Played);
		game.Execute("wait 3");
		game.Execute("press Canvas/PauseMenu/Buttons/Resume");
		game.Execute("wait 3");
		game.Execute("click 2 3");
		game.Execute("wait 3");
		// The step sound is recorded on the hero's own audio source, not on the general one.
		Assert.Contains(audio.HeroMove, Play.Grid.Hero.Audio.Played);
		Play.NoErrors();
	}

	[Fact]
	public void TheAmbientSoundsRunAndStopWithTheAudioSetting()
	{
		var game = Play.NewGame();
		game.Execute("wait 2");
		var audio = AudioManager.Instance;
		// The background sound plays on the start menu. Pressing the audio setting stops both it
		// and the wind.
		Assert.True(audio.background.isPlaying);
		game.Execute("press Canvas/SettingsButton");
		game.Execute("wait 3");
		game.Execute("press Canvas/Settings/Buttons/audio");
		game.Execute("wait 1");
		Assert.False(audio.background.isPlaying);
		Assert.False(audio.wind.isPlaying);
		Play.NoErrors();
	}

	[Fact]
	public void ALevelRunsWithItsSceneryWithoutError()
	{
		var game = Play.Campaign();
		var windmill = GameObject.Find("Scenery/Windmill").transform;
		game.Execute("click 1 0");
		game.Execute("wait 20");
		// After twenty seconds the windmill has turned away from its zero rotation.
		Assert.NotEqual(Vector3.zero, windmill.eulerAngles);
		// The falling star lands on every level.
		Assert.Equal(Vector3.zero, GameObject.Find("Scenery/Star").transform.position);
		// The star is checked again after one level is completed and the next has loaded.
		Play.ReachExits(game, 1);
		game.Execute("wait 3");
		Assert.Equal(Vector3.zero, GameObject.Find("Scenery/Star").transform.position);
		Play.NoErrors();
	}
}
