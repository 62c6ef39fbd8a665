/*
 * Shows the pre-level popup for one level config. ShowPopup reuses the preloaded instance cached
 * in GuiBase, stores the caller's close callback, and calls SetLevel before animating it in. Init
 * fills the labels, stars, mission text and win-condition panel, and wires the play and minimap
 * buttons. When the level is gated, Init swaps the play button for requirement buttons.
 * SyncLoginPanel decides which of the leaderboards button, minimap, login button and friend scores
 * are active, and it reruns whenever the login button fires its callback. Both the play button and
 * the Return key go through LoadLevel.
 */
using System;
using System.Collections.Generic;
using System.Linq;



using UnityEngine;
using Object = UnityEngine.Object;




public class DifficultySelectorPopup : IngamePopup {
	internal LevelConfigAbstract currentLevel;

	public UIButton PlayButton;
	public UIButton LeaderBoardsButton;
	public UILabel levelLabel;
	public UILabel levelLabelNumber;
	public StarsWidget starsWidget;
	public UILabel missionLabel;
	public SidePanel sidePanel;
	public MinimapAbstract minimap;
	public bool alwaysShowMinimap;
	public UIButton minimapButton;
	public FriendsScores friendScores;
	public LoginButtons loginButton;
	public WinConditionPanel winConditionPanel;
	public GameObject noWinConditionPanel;
	/// <summary>
	/// A level is gated only when it has requirements and is still locked, so a level with no
	/// requirements is never gated.
	/// </summary>
	bool IsGated() {
		return ProgressLogic.IsLevelWithRequirements(currentLevel) && !ProgressLogic.IsLevelUnlocked(currentLevel);
	}

	void LoadLevel() {
		if (!IsGated() && StartLevel(currentLevel)) {
			// Only a successful start clears the caller's onClose. When lives are short, the life
			// popup opens instead and the callback stays attached.
			onClose = null;
		}
	}
	/// <summary>
	/// Must run before the popup is shown, because Init and every button handler read currentLevel.
	/// </summary>
	public void SetLevel(LevelConfigAbstract levelConfig) {
		currentLevel = levelConfig;
		Init();
	}

	void Init() {
		ZenmerexHelper.ShowBanner();
		// The panel is synced once now. Registering it as the login button's callback makes a
		// later login change rebuild the panel.
		SyncLoginPanel();
		if (loginButton != null) {
			loginButton.callback = SyncLoginPanel;
			loginButton.SetLevelConfig(currentLevel);
		} else {
			Debug.LogWarning("LoginButtons not found for this popup!");
		}
		if (levelLabel != null) {
			levelLabel.text = String.Format(Localization.Get("LevelName"), currentLevel.IndexTotal);
		}
		if (levelLabelNumber != null) {
			levelLabelNumber.text = currentLevel.IndexTotal.ToString();
		}
		starsWidget.SetLevelConfig(currentLevel, 0);
		if (missionLabel != null) {
			missionLabel.text = currentLevel.GetFullTargetText();
		}

		if (WinConditionPanel.WinConditionPanelExists(winConditionPanel, noWinConditionPanel)) {
			winConditionPanel.SetCurrentLevel(currentLevel);
		}

		// NGUI's EventDelegate.Set replaces the handler list rather than appending to it, so
		// calling Init again on the cached popup does not stack LoadLevel handlers.
		EventDelegate.Set(PlayButton.onClick, LoadLevel);
		bool gated = IsGated();
		NGUITools.SetActive(PlayButton.gameObject, !gated);
		// Passing true includes inactive children, so requirement buttons hidden for an earlier
		// level are still found and toggled.
		foreach (LevelRequirementsButton requirementsButton in GetComponentsInChildren<LevelRequirementsButton>(true)) {
			NGUITools.SetActive(requirementsButton.gameObject, gated);
			if (gated) {
				requirementsButton.Sync(currentLevel);
			}
		}
		if (minimapButton != null) {
			EventDelegate.Set(minimapButton.onClick, ShowMinimap);
		}

		// Authorized players get the win and lose video ads preloaded. Everyone else gets a
		// fullscreen ad preload, but only when the helper reports it is needed.
		if (Auth.IsAuthorized()) {
			UnityAdManager.TryPreloadAd(new List<VideoAdsPlace>() {
				VideoAdsPlace.WinLevelAuto,
				VideoAdsPlace.LoseLevelAuto
			});
		} else {
			if (ZenmerexHelper.NeedPreloadFullscreenAd()) {
				ZenmerexHelper.PreloadFullScreenAd();
			}
		}
	}

	/// <summary>
	/// Visibility depends on which components are assigned and on platform support, not on whether
	/// they are active. For example, an assigned but hidden minimap still makes the side panel
	/// visible.
	/// </summary>
	void SyncRightPanelVisibility() {
		if (sidePanel != null) {
			var visible = false;
			if (loginButton != null && friendScores != null) {
				if (Auth.CanLogin()) {
					visible = true;
				} else if (Friends.IsFriendsSupported()) {
					visible = true;
				}
			}
			if (minimap != null) {
				visible = true;
			}
			if (Integration.EnabledLeaderboards() && LeaderBoardsButton != null) {
				visible = true;
			}
			sidePanel.SetVisible(visible);
		}
	}

	/// <summary>
	/// Resets every optional widget to hidden, so SyncLoginPanel only has to switch on what the
	/// current state needs.
	/// </summary>
	void DisableAll() {
		if (LeaderBoardsButton != null) {
			LeaderBoardsButton.gameObject.SetActiveSelf(false);
		}
		if (minimap != null) {
			minimap.gameObject.SetActiveSelf(false);
		}
		if (loginButton != null) {
			loginButton.gameObject.SetActiveSelf(false);
		}
		if (friendScores != null) {
			friendScores.gameObject.SetActiveSelf(false);
		}
	}

	void SyncLoginPanel() {
		DisableAll();
		if (LeaderBoardsButton != null) {
			EventDelegate.Set(LeaderBoardsButton.onClick, OpenLeaderboards);
			if (Integration.EnabledLeaderboards()) {
				LeaderBoardsButton.gameObject.SetActiveSelf(true);
			}
		}
		// With alwaysShowMinimap, the minimap is always shown, plus either the login button or
		// friend scores. Otherwise at most one of login button, friend scores or minimap appears,
		// in that priority.
		if (alwaysShowMinimap) {
			if (minimap != null) {
				minimap.gameObject.SetActiveSelf(true);
				minimap.SetLevelConfig(currentLevel);
			}
			if (Auth.CanLogin()) {
				if (loginButton != null) {
					loginButton.gameObject.SetActiveSelf(true);
				}
			} else if (friendScores != null && Friends.IsFriendsSupported()) {
				friendScores.gameObject.SetActiveSelf(true);
				friendScores.SetLevelConfig(currentLevel);
			}
		} else {
			if (Auth.CanLogin()) {
				if (loginButton != null) {
					loginButton.gameObject.SetActiveSelf(true);
				} else {
					if (minimap != null) {
						minimap.SetLevelConfig(currentLevel);
					}
				}
			} else if (friendScores != null && Friends.IsFriendsSupported()) {
				friendScores.gameObject.SetActiveSelf(true);
				friendScores.SetLevelConfig(currentLevel);
			} else if (minimap != null) {
				minimap.SetLevelConfig(currentLevel);
				ShowMinimap();
			}
		}
		SyncRightPanelVisibility();
	}

	/// <summary>
	/// Hides friend scores and the login button so the minimap takes their place. It is reached
	/// from the minimap button and as the last fallback in SyncLoginPanel.
	/// </summary>
	void ShowMinimap() {
		if (friendScores != null) {
			friendScores.gameObject.SetActiveSelf(false);
		}
		if (loginButton != null) {
			loginButton.gameObject.SetActiveSelf(false);
		}
		if (minimap != null) {
			minimap.gameObject.SetActiveSelf(true);
			minimap.SetLevelConfig(currentLevel);
		}
	}

	void OpenLeaderboards() {
		Debug.Log("Opening leaderboards for:" + currentLevel);
		Integration.ShowLeaderboard(currentLevel.Campaign, currentLevel.Index);
	}

	void Update() {
		base.Update();
		// Return behaves exactly like the play button, including the gating and lives checks in
		// LoadLevel.
		if (Utils.GetKeyDown(KeyCode.Return, false, false, false)) {
			LoadLevel();
		}
	}

	public static bool PopupExists() {
		return PrefabLibrary.PopupExists(typeof (DifficultySelectorPopup));
	}

	/// <summary>
	/// If the prefab is missing, the level starts at once without the popup. In that case onClose
	/// is never stored or called.
	/// </summary>
	public static void ShowPopup(LevelConfigAbstract currentLevelConfig, System.Action onClose) {
		if (GuiBase.DifficultySelectorPopup == null) {
			if (PopupExists()) {
				GuiBase.DifficultySelectorPopup =
					PrefabLibrary.GetPreloadedPopup(typeof (DifficultySelectorPopup)) as DifficultySelectorPopup;
			} else {
				Debug.Log("Diff selector not found!!!");
				StartLevel(currentLevelConfig);
				return;
			}
		}
		GuiBase.DifficultySelectorPopup.onClose = onClose;
		GuiBase.DifficultySelectorPopup.SetLevel(currentLevelConfig);
		GuiBase.DifficultySelectorPopup.StartAnimation();
		ZenmerexHelper.Check();
	}

	/// <summary>
	/// Returns whether loading began. On false, the life and VIP popup has been opened instead.
	/// </summary>
	static bool StartLevel(LevelConfigAbstract currentLevel) {
		if (Wealth.IsLivesOk()) {
			ZenmerexHelper.HideBanner();
			The.scenesLogic.LoadLevel(currentLevel);
			return true;
		} else {
			GuiBase.ShowLifeAndVipPopup();
			return false;
		}
	}
}
