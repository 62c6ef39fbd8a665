/*
 * Shows a message popup with an optional second button, reusing a preloaded prefab instance. Every
 * overload leads into one ShowPopup, which sets the close callback, runs Init, then starts the
 * animation. If no prefab exists, it logs a warning and still invokes onClose, so callers are not
 * left waiting.
 */
using System;
using UnityEngine;

public class ConfirmPopup : IngamePopup
{
	public UILabel Header;
	public UIButton ConfirmButton;
	public UILabel ConfirmLabel;

	internal Action secondButtonAction;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(ConfirmPopup));
	}

	public static void ShowPopup(string headerText)
	{
		ShowPopup(headerText, null, null, null);
	}

	public static void ShowPopup(string headerText, Action onClose)
	{
		ShowPopup(headerText, null, null, onClose);
	}

	public static void ShowPopup(string headerText, string secondButtonText, Action secondButtonAction, Action onClose = null)
	{
		if (PopupExists())
		{
			ConfirmPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(ConfirmPopup)) as ConfirmPopup;
			popup.onClose = onClose;
			popup.Init(headerText, secondButtonText, secondButtonAction);
			popup.StartAnimation();
		}
		else
		{
			Debug.LogWarning("No confirm popup found: " + headerText);
			if (onClose != null)
			{
				onClose();
			}
		}
	}

	internal void Init(string headerText, string secondButtonText, Action secondButtonAction)
	{
		Header.text = headerText;
		this.secondButtonAction = secondButtonAction;
		// The second button appears only when both its text and its action are given; otherwise it
		// is hidden.
		bool twoButtons = !string.IsNullOrEmpty(secondButtonText) && secondButtonAction != null;
		NGUITools.SetActiveSelf(ConfirmButton.gameObject, twoButtons);
		if (twoButtons)
		{
			ConfirmLabel.text = secondButtonText;
			EventDelegate.Set(ConfirmButton.onClick, Confirm);
		}
	}

	private void Confirm()
	{
		// The popup's Cancel is invoked before the second button's action.
		Cancel();
		if (secondButtonAction != null)
		{
			secondButtonAction();
		}
	}
}
