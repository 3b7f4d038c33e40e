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
		Assert.Matches("panel Opening, scale (1[5-9]|2[0-5])", game.Execute("show"));
		game.Execute("wait 2");
		Assert.DoesNotContain("Opening", game.Execute("show"));
	}
}
