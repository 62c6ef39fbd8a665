/*
 * Controls the main menu panel: the play button, the level editor button and the older loading
 * widgets. Awake expects a LoginButtons on the same object and sets its callback to
 * SyncPlayButton. As a result, every login resync also shows or hides the play button by
 * Auth.CanPlay. StartGame hides the login buttons, shows the old loading widget only when no
 * PreloadScreen prefab exists, and asks scenesLogic to load the map or game. SetProgress writes a
 * 0 to 1 value into whichever progress widgets are assigned.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Is attached to the MainMenu Panel
/// </summary>
public class MainMenuUi : MonoBehaviour 
{
	public UIButton playButton;
	
	[Outdated("Use GuiSettings PreloadScreen")]
	public GameObject playButtonLoading;

	[Outdated("Use GuiSettings PreloadScreen")]
	public UISprite playButtonLoadingProgress;

	[Outdated("Use GuiSettings PreloadScreen")]
	public UISlider playButtonLoadingSlider;

	[Outdated("Use GuiSettings PreloadScreen")]
	public UISprite blackFade;
	
	public MoreGamesButton moreGamesButton;
	public UIButton levelEditorButton;

	LoginButtons loginbuttons;

	public static MainMenuUi instance;

	public void StartFade()
	{
		// Runs only when the loader ended on a black screen, and clears that flag so the fade
		// plays once per black screen.
		if (LoaderLogic.WasBlackScreen && blackFade != null)
		{
			Transform t = blackFade.transform.parent;
			blackFade.color = Color.black;
			blackFade.transform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
			t.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);
			
			// The sprite is sized to three times the UI root; a 1024 by 768 root gives 3072 by
			// 2304.
			blackFade.width = (int)(GuiBase.GetUIRootWidth() * 3);
			blackFade.height = (int)(GuiBase.GetUIRootHeight() * 3);
			
			// The parent's alpha goes from 1 to 0 over 1 s after a 2 s delay, and the parent is
			// then deactivated.
			TweenAlpha tweenAlpha = TweenAlpha.Begin(t.gameObject, 1.0f, 0);
			tweenAlpha.delay = 2.0f;
			tweenAlpha.from = 1.0f;
			EventDelegate.Set(tweenAlpha.onFinished, delegate() 
			{	
				NGUITools.SetActiveSelf(t.gameObject, false);	
			});
			NGUITools.SetActiveSelf(t.gameObject, true);
			LoaderLogic.WasBlackScreen = false;
		}
	}

	void Awake()
	{
		SyncPlayButton();

		loginbuttons = GetComponent<LoginButtons>();
		loginbuttons.callback = SyncPlayButton;

		instance = this;

		if (playButton != null)
		{
			AutoFocusButton.Set(playButton.gameObject);
		}
		else
		{
			Debug.LogError("No play button for autoFocus!");
		}
	}

	void Start()
	{
		NGUITools.SetActiveSelf(playButtonLoading, false);
	}
	
	public void PlayGame()
	{
		StartGame();		
	}

	void StartGame()
	{
		loginbuttons.HideAllButtons();
		if (!PreloadScreen.PrefabExists() && playButtonLoading != null)
		{
			NGUITools.SetActiveSelf(playButtonLoading, true);
		}
		The.scenesLogic.LoadMapOrGame();
		if (moreGamesButton != null)
		{
			moreGamesButton.Remove();
		}
	}

	/// <summary>
	/// Hides/shows the play button depending on authorization status.
	/// </summary>
	public void SyncPlayButton()
	{
		if (moreGamesButton != null)
		{
			moreGamesButton.SyncInternal();
		}

		// Sync play button
		if (!Auth.CanPlay())
		{
			NGUITools.SetActiveSelf(playButton.gameObject, false);
		}
		else
		{
			NGUITools.SetActiveSelf(playButton.gameObject, true);
		}
	}

	public void OpenLevelEditor()
	{
		LevelEditorPopup.ShowPopup();
	}
	
	public static void SetProgress(float progress)
	{
		if (instance != null)
		{
			if (instance.playButtonLoadingProgress != null)
			{
				instance.playButtonLoadingProgress.fillAmount = progress;
			}
			if (instance.playButtonLoadingSlider != null)
			{
				instance.playButtonLoadingSlider.value = progress;
			}
		}
	}

	internal void Show()
	{
		NGUITools.SetActiveSelf(gameObject, true);
		
		// The editor button is only touched when scenesLogic allows the editor. It is then shown
		// or hidden by setup.editorEnabled.
		if (levelEditorButton != null && The.scenesLogic.CanLoadEditor())
		{
			NGUITools.SetActiveSelf(levelEditorButton.gameObject, The.setup.editorEnabled);
		}
	}
	
	internal void Hide()
	{
		NGUITools.SetActiveSelf(gameObject, false);
	}
}
