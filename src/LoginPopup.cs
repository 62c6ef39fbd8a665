/*
 * Shows the preloaded login popup with a localized header and wires its login buttons to
 * CheckLogin. The caller's action is stored, and when runOnClose is set it is also used as the
 * close handler.
 */
using System;
using UnityEngine;

public class LoginPopup : IngamePopup
{
	public UILabel Header;
	public LoginButtons loginButtons;

	private Action afterLogin;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(LoginPopup));
	}

	public static void ShowPopup()
	{
		ShowPopup(null, false);
	}

	public static void ShowPopup(Action afterLogin, bool runOnClose)
	{
		// With no popup prefab registered, the action runs at once, but only when runOnClose is
		// set.
		if (!PopupExists())
		{
			Debug.LogWarning("No login popup found");
			if (runOnClose && afterLogin != null)
			{
				afterLogin();
			}
			return;
		}
		LoginPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(LoginPopup)) as LoginPopup;
		popup.afterLogin = afterLogin;
		popup.onClose = runOnClose ? afterLogin : null;
		if (popup.Header != null)
		{
			popup.Header.text = Localization.Get("LoginHeader");
		}
		if (popup.loginButtons != null)
		{
			popup.loginButtons.callback = popup.CheckLogin;
		}
		popup.StartAnimation();
	}

	private void CheckLogin()
	{
		// Acts only while the popup is active and Auth.CanLogin() is false; the stored action is
		// read before Cancel and run afterwards.
		if (IsActiveForMove() && !Auth.CanLogin())
		{
			Action action = afterLogin;
			Cancel();
			if (action != null)
			{
				action();
			}
		}
	}
}
