/*
 * Drives the main menu scene from load until the menu can be used. Awake publishes the instance,
 * registers prefabs, initialises levels and hides the menu behind a loading indicator. Start plays
 * menu music, installs the IntegrationCallbacks handlers and calls Integration.Init. Either a
 * ready save or a failed connection ends in ShowButtons. ShowButtons hides the loading indicator
 * and, in the user agreement popup's callback, shows the menu and resyncs all login buttons. Each
 * frame the cheat keys are checked, and once loaded, F7 to F9 load editor and level scenes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuLogic : MonoBehaviour 
{
	public GameObject loading;

	public MainMenuUi mainMenuButton;

	[Outdated("Now we must use PopupManager and MusicManager in GuiSetttings Prefab")]
	public List<PrefabConfig> prefabConfig; 

	bool loaded = false;

	public static MainMenuLogic Instance;

	void ShowButtons()
	{
		// Both the progress-ready and the connection-failed paths call this. The loaded flag makes
		// every call after the first do nothing, and it also gates ProcessInput.
		if (!loaded)
		{
			loaded = true;

			if (loading != null)
			{
				NGUITools.SetActiveSelf(loading, false);
			}
			UserAgreementPopup.ShowPopup(delegate()
			{
				if (mainMenuButton)
				{
					mainMenuButton.Show();
				}
			
				LoginButtons.SyncAllLoginButtons();
			});
			
		}
	}

	void Awake()
	{
		Instance = this;
		PrefabLibrary.Add(prefabConfig);

		GlobalLogic.CheckGameKind();
		GlobalLogic.ResetPause();
		
		AllLevels.InitializeLevels();

		mainMenuButton.StartFade();

		if (loading != null)
		{
			NGUITools.SetActiveSelf(loading, true);
		}
		mainMenuButton.Hide();
		
		GlobalSetup.CheckProjectSettings();
	}


        void OnDestroy()
        {
		// Instance is cleared only if it still points here, so a newer menu that has already taken
		// over keeps its reference.
		if (MainMenuLogic.Instance == this)
		{
			MainMenuLogic.Instance = null;
		}
		GuiBase.screenManager.onScreenSizeChanged -= ResizeScreen;
        }


	void Start()
	{
		Music.Play(MusicTrackKind.MainMenu);

		// All handlers are assigned before Integration.Init, so a callback raised during
		// initialization already finds its handler.
		IntegrationCallbacks.OnProgressReady = OnAuthorizationSuccessSaveReady;
		IntegrationCallbacks.OnLoginFailed = OnLoginFailed;
		IntegrationCallbacks.OnConnectionFailed = OnConnectionFailed;
		IntegrationCallbacks.OnRubiesChanged = delegate() { GuiBase.UpdateResourceListeners(ResourceType.Ruby, "IntegrationCallbacks.OnRubiesChanged - MainMenuLogic"); };
		IntegrationCallbacks.OnLoadFromBackup = OnLoadFromBackup;
		IntegrationCallbacks.OnFriendsReceived = OnFriendsReceived;
		IntegrationCallbacks.OnPaymentSystemInit = OnPaymentSystemInit;

		IntegrationCallbacks.SyncAllLoginButtons = LoginButtons.SyncAllLoginButtons;
		IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;
		
		Integration.Init();

		GlobalLogic.ClearTempBoosters();
		GuiBase.screenManager.onScreenSizeChanged += ResizeScreen;
		ResizeScreen();

		// Process install house apps
		VgHouseAdsManager.ProcessAppsInstalledReward();
		GuiBase.ShowBigHouseAds();
	}

	public void ResizeScreen()
	{
		GuiBase.UpdateResizeKoef();
	}

	public void OnLoginFailed(string message)
	{
	}

	public void OnConnectionFailed(string errorMessage)
	{
		ShowButtons();
	}

	public void OnAuthorizationSuccessSaveReady()
	{		
		ShowButtons();
	
	}

	public void ShowMyUIDPopup()
	{
		ReportBugPopup.ShowPopup();
	}

	public void OnLoadFromBackup()
	{
	}

	public void OnFriendsReceived()
	{
		GuiBase.UpdateResourceListeners(ResourceType.Friends, "OnFriendsReceived - MainMenuLogic");
	}

	public void OnPaymentSystemInit()
	{
	}

	void Update()
	{
		Cheats();
		ProcessInput();
	}

	void ProcessInput()
	{
		if (!loaded)
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.F7)) 
		{ 
			The.scenesLogic.LoadEditorButton();
		}
		if (Input.GetKeyDown(KeyCode.F8))
		{
			The.scenesLogic.LoadUnCheckedLevelButton();
		}
		if (Input.GetKeyDown(KeyCode.F9))
		{
			The.scenesLogic.LoadCheckedLevelButton();
		}
	}

	void Cheats()
	{
		// save - F6
		if (Utils.GetKeyDown(KeyCode.F6, false, false, false))
		{
			Saves.SaveProgress();
		}

		GlobalLogic.Cheats();
	}

	#region debug

	void OnGUI()
	{
		// Developer builds draw the lobby server address and client uid in a row at the top left
		// of the screen.
		if (GlobalSetup.developer)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(The.setup.LobbyServerAddress);
			GUILayout.Label(Auth.GetClientUid());
			GUILayout.EndHorizontal();
		}

	}

	#endregion

	public static void Pause()
	{
	}

	public static void Unpause()
	{
	}
}
