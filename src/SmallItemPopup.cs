/*
 * A reusable popup with an icon, a header, a text and up to two buttons. Every public overload
 * funnels into the private ShowPopup, which fills the preloaded instance and animates it in. If no
 * prefab exists, it logs a warning and runs onClose at once, so callers still continue. A button
 * whose text is empty is hidden. A null button action simply closes the popup.
 */
using System;
using UnityEngine;

public class SmallItemPopup : IngamePopup
{
	public UISprite Icon;
	public UILabel Header;
	public UILabel Text;
	public UIButton FirstButton;
	public UILabel FirstLabel;
	public UIButton SecondButton;
	public UILabel SecondLabel;

	private Action firstAction;
	private Action secondAction;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(SmallItemPopup));
	}

	public static void ShowPopup(Icons icon, string text, Action onClose)
	{
		ShowPopup(IconsHelper.Get(icon), text, onClose);
	}

	public static void ShowPopup(string sprite, string text, Action onClose = null)
	{
		// The second button gets empty text, so it is hidden, and the first button just closes the
		// popup.
		ShowPopup(sprite, string.Empty, text, Localization.Get("Ok"), null, string.Empty, null, onClose);
	}

	public static void ShowPopup(string sprite, string header, string text, string buttonText)
	{
		ShowPopup(sprite, header, text, string.IsNullOrEmpty(buttonText) ? Localization.Get("Ok") : buttonText, null, string.Empty, null, null);
	}

	public static void ShowPopup(string sprite, string header, string text, string firstButtonText, Action firstAction, string secondButtonText, Action secondAction)
	{
		ShowPopup(sprite, header, text, firstButtonText, firstAction, secondButtonText, secondAction, null);
	}

	private static void ShowPopup(string sprite, string header, string text, string firstButtonText, Action firstAction, string secondButtonText, Action secondAction, Action onClose)
	{
		if (PopupExists())
		{
			SmallItemPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(SmallItemPopup)) as SmallItemPopup;
			popup.onClose = onClose;
			popup.Init(sprite, header, text, firstButtonText, firstAction, secondButtonText, secondAction);
			popup.StartAnimation();
		}
		else
		{
			// Runs onClose immediately, so flows waiting for the popup to close are not stuck.
			Debug.LogWarning("No small item popup found: " + header + " " + text);
			if (onClose != null)
			{
				onClose();
			}
		}
	}

	internal void Init(string sprite, string header, string text, string firstButtonText, Action firstAction, string secondButtonText, Action secondAction)
	{
		if (Icon != null)
		{
			Icon.spriteName = sprite;
		}
		if (Header != null)
		{
			Header.text = header;
		}
		// Icon and Header may be left unassigned, but Text is always set.
		Text.text = text;
		this.firstAction = firstAction;
		this.secondAction = secondAction;
		SetButton(FirstButton, FirstLabel, firstButtonText, OnFirst);
		SetButton(SecondButton, SecondLabel, secondButtonText, OnSecond);
	}

	private void SetButton(UIButton button, UILabel label, string text, EventDelegate.Callback callback)
	{
		if (button == null)
		{
			return;
		}
		// Empty text hides the button, which is how the popup ends up with a single button.
		NGUITools.SetActiveSelf(button.gameObject, !string.IsNullOrEmpty(text));
		if (label != null)
		{
			label.text = text;
		}
		// Set replaces earlier handlers, so reusing the instance does not stack callbacks.
		EventDelegate.Set(button.onClick, callback);
	}

	private void OnFirst()
	{
		if (firstAction == null)
		{
			Close();
			return;
		}
		// Cancel is called before the stored action runs; the path without an action uses Close.
		Cancel();
		firstAction();
	}

	private void OnSecond()
	{
		if (secondAction == null)
		{
			Close();
			return;
		}
		Cancel();
		secondAction();
	}
}
