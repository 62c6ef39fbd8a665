/*
 * Drives the level editor through text commands on a Session, then checks the GUI text it prints,
 * the levels saved in PlayerPrefs and the game state it leads to. Editor brings a fresh run to the
 * editor screen. Create builds on it by making a 3-column level by Ann. Saved parses whatever
 * level a slot holds, so each test can see what its GUI actions stored. Some tests pass a
 * GameServer to Session.Play to check publishing and server levels. One test hands the same data
 * directory to two sessions so the second can read what the first saved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests
{
	static string Editor(Session game)
	{
		// The menu must show the editor button before it is clicked, so a menu that failed to load
		// fails here rather than in a later click.
		string menu = game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "screen");
		Assert.Contains("levelEditorButton", menu);
		return game.Run("click MainMenuUi/levelEditorButton", "frames 30", "click LevelEditorPopup/LoadEditorButton", "frames 60", "gui");
	}

	static string Create(Session game)
	{
		Editor(game);
		// Asks for 12 rows on purpose; CreateClampsTheSize expects only 9 to be saved, so this
		// helper also exercises the clamp.
		return game.Run("gui Create", "frames 2", "gui Author=Ann", "frames 2", "gui Columns=3", "frames 2", "gui Rows=12", "frames 2", "gui Create level", "frames 2", "gui");
	}

	static LevelConfig Saved(int slot)
	{
		// Slot n reads the key "Level" + n; for example, slot 0 reads Level0. The cast assumes the
		// stored text parses to a LevelConfig.
		return (LevelConfig)GlobalLogic.CreateLevelFromJson(PlayerPrefs.GetString("Level" + slot));
	}

	[Fact]
	public void TheMenusEditorButtonOpensTheEditorPopupWhoseButtonLoadsTheEditor()
	{
		Session.Play(game =>
		{
			string gui = Editor(game);
			Assert.Contains("grid* Help", gui);
			Assert.Contains("grid Load", gui);
			// Before any level is created or loaded, no Edit grid is shown.
			Assert.DoesNotContain("Edit", gui);
		});
	}

	[Fact]
	public void CreateClampsTheSizeSavesTheLevelAndOpensItForEditing()
	{
		Session.Play(game =>
		{
			string gui = Create(game);
			Assert.Contains("grid* Edit", gui);
			// With 3 columns and 9 rows, the cell buttons run from 0,0 to 2,8. So 3,0, one column
			// past the end, and 0,9, one row past the end, must not appear.
			Assert.Contains("button 2,8", gui);
			Assert.DoesNotContain("button 3,0", gui);
			Assert.DoesNotContain("button 0,9", gui);
			Assert.Equal(1, PlayerPrefs.GetInt("LevelCount"));
			LevelConfig saved = Saved(0);
			Assert.Equal("Ann", saved.author);
			Assert.Equal(3, saved.numberOfColumns);
			Assert.Equal(9, saved.numberOfRows);
		});
	}

	[Fact]
	public void LoadListsTheSavedLevelsOfAnEarlierRunAndOpensOne()
	{
		// A fresh temporary directory is given to both sessions below. The second relies on
		// reading the level the first one saved there.
		string data = Directory.CreateTempSubdirectory("candy").FullName;
		Session.Play(game => Create(game), null, data);
		Session.Play(game =>
		{
			string name = Saved(0).FullName.Trim();
			// Slot 1 now holds text that is not a level. The Load list must still show slot 0's
			// level rather than fail on the bad entry.
			PlayerPrefs.SetInt("LevelCount", 2);
			PlayerPrefs.SetString("Level1", "not a level");
			Editor(game);
			string list = game.Run("gui Load", "frames 2", "gui");
			Assert.Contains("button " + name, list);
			string edit = game.Run("gui " + name, "frames 2", "gui");
			Assert.Contains("grid* Edit", edit);
			Assert.Contains("label " + name, edit);
		}, null, data);
	}

	[Fact]
	public void OptionsChangesAreSavedWithTheLevel()
	{
		Session.Play(game =>
		{
			Create(game);
			game.Run("gui Options", "frames 2", "gui Author=Bob", "frames 2", "gui Moves=7", "frames 2", "gui Time=60", "frames 2");
			// These steps add one target candy and one item generator, as the Single() checks
			// below require, and set their count and interval.
			game.Run("gui +", "frames 2", "gui +#2", "frames 2", "gui [2]#2", "frames 2", "gui Count=4", "frames 2", "gui Interval=3", "frames 2");
			LevelConfig saved = Saved(0);
			Assert.Equal("Bob", saved.author);
			Assert.Equal(7, saved.MoveLimit);
			Assert.Equal(60, saved.TimeLimit);
			Assert.Equal(4, saved.TargetCandies.Single().Count);
			Assert.Equal(ColorKind.Red1, saved.TargetCandies.Single().Color);
			Assert.Equal(3, saved.ItemGenerator.Single().Interval);
			// With both the time and move limits at zero, the saved JSON must still carry
			// MoveLimit 1.
			game.Run("gui Time=0", "frames 2", "gui Moves=0", "frames 2");
			Assert.Contains("\"MoveLimit\":1,", PlayerPrefs.GetString("Level0"));
		});
	}

	[Fact]
	public void BrushesPaintCellsAndShiftClearAndRandomiseRowsReworkTheBoard()
	{
		Session.Play(game =>
		{
			Create(game);
			// Each brush is picked and then applied to one cell: Cage at 0,0, Empty at 1,0, the
			// third Bomb control at 2,0 and Jelly 1 at 0,1. The asserts read back the first three.
			game.Run("gui Cage", "frames 2", "gui 0,0", "frames 2", "gui Empty", "frames 2", "gui 1,0", "frames 2", "gui Bomb#3", "frames 2", "gui 2,0", "frames 2", "gui Jelly 1", "frames 2", "gui 0,1", "frames 2");
			LevelConfig saved = Saved(0);
			Assert.True(saved.GetCellConfig(0, 0).cage);
			Assert.False(saved.GetCellConfig(1, 0).isAvalable);
			Assert.Equal(ItemKind.Bomb, saved.GetCellConfig(2, 0).startItem);
			game.Run("gui Shift", "frames 2", "gui →", "frames 2", "gui Clear 0", "frames 2");
			Assert.Equal(4, Saved(0).rows[0].cells.Count);
		});
	}

	[Fact]
	public void PlaytestOpensTheGameSceneWithTheEditedLevel()
	{
		Session.Play(game =>
		{
			Create(game);
			string screen = game.Run("gui Play", "frames 100", "screen");
			Assert.Contains("GameLogic", screen);
			Assert.Equal(GameKind.Editor, The.gameKind);
			Assert.Equal("Ann", The.levelAbstract.author);
			Assert.Contains("\"50\"", screen);
		});
	}

	[Fact]
	public void PublishSendsTheLevelToTheServer()
	{
		// The server is started before the session and stopped after it, so its PublishedLevels
		// can be checked once the game has finished.
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			Create(game);
			// The first Publish opens the step and Publish#2 confirms it. Thirty frames then pass
			// before the confirmation label is read.
			Assert.Contains("label The level is published", game.Run("gui Publish", "frames 2", "gui Publish#2", "frames 30", "gui"));
		}, server);
		Assert.Contains("Ann", server.PublishedLevels.Single());
		server.Stop();
	}

	[Fact]
	public void ScreenshotButtonCapturesTheEditorOnce()
	{
		Session.Play(game =>
		{
			Create(game);
			// Over 3 frames exactly one log line may announce the capture, so a second screenshot
			// from the same click fails the test.
			Assert.Single(game.Log("gui Screenshot", "frames 3").Split('\n'), l => l.Contains("Capturing screenshot: Screenshot_RuntimeLevelEditor_"));
		});
	}

	[Fact]
	public void HelpOpensTheForumAndQuitReturnsToTheCampaignMenu()
	{
		Session.Play(game =>
		{
			Editor(game);
			// game.Log returns the log text of the commands it runs. The help control must log an
			// OpenURL for the forum page.
			Assert.Contains("OpenURL http://forum.example/", game.Log("gui Open the help page", "frames 2"));
			// Quit is pressed from the edit view of a newly created level. It must reset the game
			// kind to Campaign and show the main menu's play button.
			game.Run("gui Create", "frames 2", "gui Create level", "frames 2");
			string menu = game.Run("gui Quit", "frames 120", "screen");
			Assert.Equal(GameKind.Campaign, The.gameKind);
			Assert.Contains("playButton", menu);
		});
	}

	[Fact]
	public void APublishedLevelFromTheServerIsPlayedAfterTheWarning()
	{
		GameServer server = Session.StartServer();
		Session.Play(game =>
		{
			// Zed's level is built, checked and serialized in the game itself, then added straight
			// to the server's published list before the menu is reached.
			LevelConfig level = new GameObject("Published").AddComponent<LevelConfig>();
			level.author = "Zed";
			level.MoveLimit = 12;
			level.Check();
			game.Server.PublishedLevels.Add(level.Serialize());
				game.Run("frames 150", "click UserAgreementPopup/AcceptButton", "frames 60", "click MainMenuUi/levelEditorButton", "frames 30", "click LevelEditorPopup/LoadCheckedLevelButton", "frames 30");
			// The checked-levels button must end with ServerLevels.error set to NoLevels. The
			// unchecked-levels button below does reach Zed's level after the warning popup is
			// confirmed.
			Assert.Equal("NoLevels", ServerLevels.error);
			game.Run("click LevelEditorPopup/LoadUnCheckedLevelButton", "frames 30");
			string screen = game.Run("click ConfirmPopup/ConfirmButton", "frames 120", "screen");
			Assert.Equal(GameKind.RandomServerLevel, The.gameKind);
			Assert.Equal("Zed", The.levelAbstract.author);
			Assert.Contains("\"12\"", screen);
			// After a server level, the GUI shows only a Next level button and an empty label.
			Assert.Equal("button Next level\nlabel \n", game.Run("gui"));
		}, server);
		server.Stop();
	}
}
