/*
 * Shows a bug-report popup with the player's uid and the app version, and sends the message
 * through the device mail client.
 */
using System;
using UnityEngine;

public class ReportBugPopup : IngamePopup
{
	public UILabel UidLabel;
	public UILabel VersionLabel;
	public UIInput MessageInput;
	public UIButton SendButton;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(ReportBugPopup));
	}

	public static void ShowPopup()
	{
		string uid = string.Format(Localization.Get("YourUid"), Auth.GetClientUid());
		// Without the popup prefab, the uid is shown in a plain confirm popup instead.
		if (!PopupExists())
		{
			ConfirmPopup.ShowPopup(uid);
			return;
		}
		ReportBugPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(ReportBugPopup)) as ReportBugPopup;
		popup.UidLabel.text = uid;
		if (popup.VersionLabel != null)
		{
			popup.VersionLabel.text = string.Format(Localization.Get("CurrentVersion"), The.config.Version);
		}
		if (popup.MessageInput != null)
		{
			// Clears text left over from an earlier showing, because the preloaded popup instance
			// is reused.
			popup.MessageInput.value = string.Empty;
		}
		if (popup.SendButton != null)
		{
			// Set replaces the existing handlers, so showing the popup again does not stack Send
			// calls.
			EventDelegate.Set(popup.SendButton.onClick, popup.Send);
		}
		popup.StartAnimation();
	}

	private void Send()
	{
		string body = "uid: " + Auth.GetClientUid() + "\nversion: " + The.config.Version + "\n" + (MessageInput != null ? MessageInput.value : string.Empty);
		// The recipient is empty, so the user picks it in the mail app. Escaping keeps the spaces
		// and newlines valid inside the URL.
		Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString(The.config.bundleID + " " + The.config.Version) + "&body=" + Uri.EscapeDataString(body));
		Close();
	}
}
