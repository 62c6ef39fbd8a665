/*
 * Shows one language's localized name and a lower-case flag sprite on a button. A click applies
 * that language through LanguageUtils.SetLanguage and then runs the callback given to
 * SetButtonLanguage.
 */
using System;
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
	public UILabel label;
	public UISprite flag;
	public Language language;

	private Action onChange;

	public void SetButtonLanguage(Language newLanguage, Action onChange)
	{
		language = newLanguage;
		this.onChange = onChange;
		if (label != null)
		{
			label.text = Localization.Get("Language" + language);
		}
		if (flag != null)
		{
			flag.spriteName = "flag-" + language.ToString().ToLowerInvariant();
		}
	}

	void OnClick()
	{
		LanguageUtils.SetLanguage(language);
		// Runs even when SetLanguage ignored a language that is not allowed.
		if (onChange != null)
		{
			onChange();
		}
	}
}
