/*
 * Plays a level straight from the editor, gives it up through the settings and quit popups, and
 * checks that the run comes back to the editor on that same level. It then checks that time runs
 * at normal speed and that a second playtest still opens the game scene.
 */
using UnityEngine;
using Xunit;

public class EditorFlowTests
{
	/// <summary>
	/// Accepts the agreement, opens the editor, creates a level by Ann with 3 columns, then presses
	/// Play and returns the screen text after 100 frames. Rows=12 is more than the editor keeps;
	/// EditorTests expects 9 rows to be saved.
	/// </summary>
	static string Playtest(Session game)
	{
		game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/levelEditorButton", "frames 30", "click LevelEditorPopup/LoadEditorButton", "frames 60");
		game.Run("gui Create", "frames 2", "gui Author=Ann", "frames 2", "gui Columns=3", "frames 2", "gui Rows=12", "frames 2", "gui Create level", "frames 2");
		return game.Run("gui Play", "frames 100", "screen");
	}

	[Fact]
	public void GivingUpAPlaytestReturnsToTheEditorOnTheSameLevel()
	{
		Session.Play(game =>
		{
			Assert.Contains("GameLogic", Playtest(game));
			// The level's name is read while the game runs, so the editor's label can be matched
			// against it after returning.
			string name = The.levelAbstract.FullName.Trim();
			game.Run("click GameGui/topPanel/settingsButton", "frames 30", "click SettingsPopup/QuitButton", "frames 30");
			string lost = game.Run("click QuitMissionPopup/QuitButton", "frames 150", "screen");
			Assert.Contains("You gave up the level", lost);
			string editor = game.Run("click LoseLevelPopup/ToMapButton", "frames 100", "gui");
			Assert.Contains("grid* Edit", editor);
			Assert.Contains("label " + name, editor);
			// Leaving the game must put Time.timeScale back to 1. The second Play then checks that
			// the same level can be playtested again.
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("GameLogic", game.Run("gui Play", "frames 100", "screen"));
		});
	}
}
