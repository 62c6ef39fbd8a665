using UnityEngine;
using Xunit;

public class EditorFlowTests
{
	static string Playtest(Session game)
	{
		The.setup.editorEnabled = true;
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "send MainMenuUi OpenLevelEditor", "frames 30", "send LevelEditorPopup LoadEditorButton", "frames 60");
		game.Run("gui Create", "frames 2", "gui Author=Ann", "frames 2", "gui Columns=3", "frames 2", "gui Rows=12", "frames 2", "gui Create level", "frames 2");
		return game.Run("gui Play", "frames 100", "screen");
	}

	[Fact]
	public void GivingUpAPlaytestReturnsToTheEditorOnTheSameLevel()
	{
		Session.Play(game =>
		{
			Assert.Contains("GameLogic", Playtest(game));
			string name = The.levelAbstract.FullName.Trim();
			SettingsPopup.ShowPopup();
			game.Run("frames 30", "send SettingsPopup QuitGame", "frames 30");
			string lost = game.Run("send QuitMissionPopup EndGame", "frames 150", "screen");
			Assert.Contains("You gave up the level", lost);
			string editor = game.Run("click LoseLevelPopup/ToMapButton", "frames 100", "gui");
			Assert.Contains("grid* Edit", editor);
			Assert.Contains("label " + name, editor);
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("GameLogic", game.Run("gui Play", "frames 100", "screen"));
		});
	}
}
