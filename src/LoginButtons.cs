/*
 * Shows, hides and wires a menu's login, logout, unregister and leaderboard buttons according to
 * the current Auth state. Awake binds each partner button and each legacy button to a click
 * handler. The handler either switches the payment system or opens a confirmation popup. Awake
 * also subscribes this instance to the static onChangeLoginState delegate, and OnDestroy removes
 * that subscription. Every handler ends in SyncLoginButtons, which runs the optional callback and
 * then recomputes visibility, labels and panels from Auth. SyncAllLoginButtons triggers that
 * resync on every subscribed instance, while FindAllPartnerButtons and ConvertButtons move legacy
 * buttons into partnerButtons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LoginButtons : MonoBehaviour
{
	[Outdated("Use partnerButtons")]
	public UIButton fbLoginButton;
	[Outdated("Use partnerButtons")]
	public UIButton okLoginButton;
	[Outdated("Use partnerButtons")]
	public UIButton googleLoginButton;
	[Outdated("Use partnerButtons")]
	public UIButton kakaoLoginButton;
	public UILabel CurrentAuthLong;
	public UILabel ClientId;
	public UIButton logoutButton;
	public UIButton unregisterButton;
	public UITable table;
	public UIButton leaderBoardsButton;

	[Required]
	public List<PartnerLoginButton> partnerButtons = new List<PartnerLoginButton>();

	public GameObject loginButtonPanel;
	public GameObject logoutButtonPanel;
	/// <summary>
	/// Run at the start of every SyncLoginButtons, before any button changes. MainMenuUi assigns
	/// its SyncPlayButton here, so the play button follows the same resync.
	/// </summary>
	public System.Action callback;

	/// <summary>
	/// Set only through SetLevelConfig and read by OpenLeaderboards to pick the campaign and level
	/// index.
	/// </summary>
	private LevelConfigAbstract currentLevel;

#region auth events
	private void LoginWithFb()
	{
		Integration.SwitchPaymentSystem(PartnerKind.Facebook);
		SyncLoginButtons();
	}

	private void LoginWithOk()
	{
		Integration.SwitchPaymentSystem(PartnerKind.OkAndroid);
		SyncLoginButtons();
	}

	private void LoginWithGoogle()
	{
		Integration.SwitchPaymentSystem(PartnerKind.GooglePlus);
		SyncLoginButtons();
	}

	private void LoginWithKakao()
	{
		Integration.SwitchPaymentSystem(PartnerKind.Kakao);
		SyncLoginButtons();
	}

	private void OnGooglePlusAuthenticated(bool success)
	{
		Debug.Log("OnGooglePlusAuthenticated: " + success);
		SyncLoginButtons();
	}
#endregion

	// Show or hide a button
	private static void SyncButton(UIButton uiButton, bool showButton)
	{
		// A null button is skipped, so unassigned Inspector fields need no checks at the call
		// sites.
		if (uiButton != null)
		{
			if (showButton)
			{
				NGUITools.SetActiveSelf(uiButton.gameObject, true);
			}
			else
			{
				NGUITools.SetActiveSelf(uiButton.gameObject, false);
			}
		}
	}

	// Sync all buttons with partner integrations
	internal void SyncLoginButtons()
	{
		if (callback != null)
		{
			callback();
		}

		// Each partner button is shown exactly when Auth.CanLoginWith accepts its partner kind.
		// The legacy fields below are handled separately and are null once ConvertButtons has run.
		foreach (var button in partnerButtons)
		{
			SyncButton(button.GetComponent<UIButton>(), Auth.CanLoginWith(button.partner));
		}

		SyncButton(fbLoginButton, Auth.CanLoginWithFacebook());
		SyncButton(okLoginButton, Auth.CanLoginWithOk());
		SyncButton(googleLoginButton, Auth.CanLoginWithGoogle());
		SyncButton(kakaoLoginButton, Auth.CanLoginWithKakao());
		SyncButton(leaderBoardsButton, Integration.EnabledLeaderboards());

		SyncButton(logoutButton, Auth.CanLogout());
		SyncButton(unregisterButton, Auth.CanUnregister());

		if (CurrentAuthLong)
		{
			// The label key is built from the enum name: PartnerKind.Facebook gives the key
			// "PartnerKindFacebook", whose text fills the format slot of CurrentMembershipId.
			CurrentAuthLong.text = string.Format(Localization.Get("CurrentMembershipId"), Localization.Get("PartnerKind" + Auth.GetCurrentPartnerKind()));
		}

		if (ClientId != null)
		{
			var cId = The.paymentService.GetClientIdToDisplay();
			if (string.IsNullOrEmpty(cId))
			{
				ClientId.text = "...";
			}
			else
			{
				ClientId.text = cId;
			}
		}

		if (loginButtonPanel != null)
		{
			// When login is possible, only the login panel is visible. Otherwise the logout panel
			// is shown, but its child named Logout is hidden.
			if (Auth.CanLogin())
			{
				NGUITools.SetActiveSelf(loginButtonPanel, true);
				NGUITools.SetActiveSelf(logoutButtonPanel, false);
			}
			else
			{
				NGUITools.SetActiveSelf(loginButtonPanel, false);
				NGUITools.SetActiveSelf(logoutButtonPanel, true);

				if (logoutButtonPanel)
				{
					// This local Transform shadows the logoutButton field, so the field's
					// visibility, set above from Auth.CanLogout, is not changed here.
					Transform logoutButton = logoutButtonPanel.transform.FindChild("Logout");
					if (logoutButton)
					{
						NGUITools.SetActiveSelf(logoutButton.gameObject, false);
					}
				}
			}
		}

		if (table != null)
		{
			table.Reposition();
		}
	}

	void Start()
	{
		SyncLoginButtons();
	}

	void Awake()
	{
		foreach (var button in partnerButtons)
		{
			if (button != null)
			{
				// The copy gives each closure its own variable. Under older C# rules a foreach
				// variable is shared across iterations, so every handler would otherwise see the
				// last button.
				var buttonCopy = button;

				// Called here because this Awake may run before the button's own Awake, and the
				// handler below reads the button and partner fields it fills. ManualAwake only
				// fills fields that are still unset, so running it again later changes nothing.
				buttonCopy.ManualAwake();

				// EventDelegate.Set replaces any handlers already in the list, so each button ends
				// with exactly one click handler.
				EventDelegate.Set(button.button.onClick, delegate()
							          {
										  Debug.Log("Switch to " + buttonCopy.partner);
										  Integration.SwitchPaymentSystem(buttonCopy.partner);
										  SyncLoginButtons();
									  });
			}
		}

		if (fbLoginButton != null)
		{
			EventDelegate.Set(fbLoginButton.onClick, LoginWithFb);
		}
		if (okLoginButton != null)
		{
			EventDelegate.Set(okLoginButton.onClick, LoginWithOk);
		}
		if (googleLoginButton != null)
		{
			EventDelegate.Set(googleLoginButton.onClick, LoginWithGoogle);
		}
		if (kakaoLoginButton != null)
		{
			EventDelegate.Set(kakaoLoginButton.onClick, LoginWithKakao);
		}
		if (leaderBoardsButton != null)
		{
			EventDelegate.Set(leaderBoardsButton.onClick, OpenLeaderboards);
		}

		if (logoutButton != null)
		{
			EventDelegate.Set(logoutButton.onClick, Logout);
		}
		if (unregisterButton != null)
		{
			EventDelegate.Set(unregisterButton.onClick, Unregister);
		}

		// Subscribing lets SyncAllLoginButtons reach this instance. OnDestroy removes the
		// subscription so the static delegate stops calling a destroyed component.
		onChangeLoginState += this.SyncLoginButtons;
	}

	void Logout()
	{
		// The change happens only in the Yes callback, which applies Auth.Logout, resyncs and then
		// reloads the menu through ClosePopup. No has a null callback. Unregister follows the same
		// flow with Auth.Unregister.
		SmallItemPopup.ShowPopup(
			IconsHelper.Get(Icons.Warning, IconSize.Normal),
			Localization.Get("PopupTitleWarning"),
			Localization.Get("LogoutConfirmPopup"),
			Localization.Get("ConfirmButtonYes"),
			delegate
			{
				Auth.Logout();
				SyncLoginButtons();
				ClosePopup();
			},
			Localization.Get("ConfirmButtonNo"),
			null
		);
	}

	void Unregister()
	{
		SmallItemPopup.ShowPopup(
			IconsHelper.Get(Icons.Warning, IconSize.Normal),
			Localization.Get("PopupTitleWarning"),
			Localization.Get("UnregisterConfirmPopup"),
			Localization.Get("ConfirmButtonYes"),
			delegate
			{
				Auth.Unregister();
				SyncLoginButtons();
				ClosePopup();
			},
			Localization.Get("ConfirmButtonNo"),
			null
		);
	}

	void ClosePopup()
	{
		The.scenesLogic.LoadMenu();
	}

	public delegate void OnChangeLoginState();
	public static OnChangeLoginState onChangeLoginState; 

	void OnDestroy()
	{
		LoginButtons.onChangeLoginState -= this.SyncLoginButtons;
	}

	/// <summary>
	/// Refreshes the config panel and the leaderboard and achievement buttons, then every
	/// subscribed LoginButtons instance. The null check covers the case where none is subscribed.
	/// </summary>
	public static void SyncAllLoginButtons()
	{
		ConfigPanel.Sync();
		LeaderboardsButton.SyncInstance();
		AchievementsButton.SyncInstance();

		if (LoginButtons.onChangeLoginState != null)
		{
			LoginButtons.onChangeLoginState();
		}
	}

	/// <summary>
	/// Only the login buttons and both panels are deactivated here. leaderBoardsButton,
	/// logoutButton and unregisterButton are not touched directly.
	/// </summary>
	public void HideAllButtons()
	{
		foreach (var button in partnerButtons)
		{
			if (button != null)
			{
				NGUITools.SetActiveSelf(button.gameObject, false);
			}
		}
		if (fbLoginButton != null)
		{
			NGUITools.SetActiveSelf(fbLoginButton.gameObject, false);
		}
		if (googleLoginButton != null)
		{
			NGUITools.SetActiveSelf(googleLoginButton.gameObject, false);
		}
		if (okLoginButton != null)
		{
			NGUITools.SetActiveSelf(okLoginButton.gameObject, false);
		}
		if (kakaoLoginButton != null)
		{
			NGUITools.SetActiveSelf(kakaoLoginButton.gameObject, false);
		}
		if (loginButtonPanel != null)
		{
			NGUITools.SetActiveSelf(loginButtonPanel, false);
		}
		if (logoutButtonPanel != null)
		{
			NGUITools.SetActiveSelf(logoutButtonPanel, false);
		}
	}

	#region leaderboards
	/// <summary>
	/// SetLevelConfig must have supplied currentLevel before this button is clicked, since its
	/// Campaign and Index are read here.
	/// </summary>
	void OpenLeaderboards()
	{
		Debug.Log("Opening leaderboards for:" + currentLevel);
		Integration.ShowLeaderboard(currentLevel.Campaign, currentLevel.Index);
	}

	public void SetLevelConfig(LevelConfigAbstract levelConfig)
	{
		this.currentLevel = levelConfig;
	}
	#endregion
	
	#region autofocus

	private GameObject GetAutoFocusButton()
	{
		// The loop returns on its first element, so the first entry of partnerButtons wins. The
		// legacy Facebook button is used only when the list is empty.
		foreach (var button in partnerButtons)
		{
			return button.gameObject;
		}

		if (fbLoginButton != null)
		{
			return fbLoginButton.gameObject;
		}

		return null;
	}


	public void SetAutoFocus(IngamePopup ingamePopup)
	{
		GameObject autoFocusButton = this.GetAutoFocusButton();

		if (autoFocusButton != null)
		{
			ingamePopup.SetAutoFocusButton(autoFocusButton);
			AutoFocusButton.Set(autoFocusButton);
		}
	}
	#endregion

	/************************************************************************/
	/* Updater methods                                                      */
	/************************************************************************/
	public void FindAllPartnerButtons()
	{
		// The parameterless GetComponentsInChildren returns components on active objects only. The
		// Contains check keeps repeated runs from adding duplicates.
		var buttons = this.gameObject.GetComponentsInChildren<PartnerLoginButton>();
		foreach (var button in buttons)
		{
			if (!this.partnerButtons.Contains(button))
			{
				this.partnerButtons.Add(button);
				Debug.Log("Added partner button: " + button.name, button.gameObject);
			}
		}
	}

	public void ConvertButtons()
	{
		// Each legacy field is converted and then cleared, so Awake and SyncLoginButtons stop
		// binding or toggling it separately from partnerButtons.
		this.ConvertButton(this.fbLoginButton);
		this.ConvertButton(this.okLoginButton);
		this.ConvertButton(this.googleLoginButton);
		this.ConvertButton(this.kakaoLoginButton);

		this.fbLoginButton = null;
		this.okLoginButton = null;
		this.googleLoginButton = null;
		this.kakaoLoginButton = null;
	}

	private void ConvertButton(UIButton button)
	{
		if (button != null)
		{
			// A button that already carries a PartnerLoginButton is skipped and not added to the
			// list here; FindAllPartnerButtons picks such buttons up.
			if (button.GetComponent<PartnerLoginButton>() == null)
			{
				var pButton = button.gameObject.AddComponent<PartnerLoginButton>();

				// ManualAwake sets the partner kind from the object name; for example,
				// ConnectWithGoogleButton maps to GooglePlus, while other names leave it at None.
				pButton.ManualAwake();

				if (!this.partnerButtons.Contains(pButton))
				{
					this.partnerButtons.Add(pButton);
					Debug.Log("Added partner button: " + pButton.name, pButton.gameObject);
				}
			}
		}
	}
}
