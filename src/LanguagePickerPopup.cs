/*
 * Lists every allowed language as a button in a centred grid, and picking one closes the popup.
 * ShowPopup calls Prepare to build the buttons before animating. Without the prefab, it calls
 * LanguageUtils.ChangeLanguage directly and then runs onClose immediately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LanguagePickerPopup : IngamePopup {
	public GameObject LanguageParentPanel;
	public LanguageButton LangaugeButtonPrefab;
	public UISprite WindowPanel;
	public int minWidth = 60;
	public int buttonWidth = 93;
	public int buttonHeight = 0;
	public int rows = 1;

	private List<LanguageButton> languageButtonList;

	public static void ShowPopup(System.Action onClose = null) {
		if (PopupExists()) {
			LanguagePickerPopup popup = PrefabLibrary.GetPreloadedPopup(typeof (LanguagePickerPopup)) as LanguagePickerPopup;

			popup.onClose = onClose;
			popup.Prepare();
			popup.StartAnimation();
		} else {
			LanguageUtils.ChangeLanguage();
			if (onClose != null) {
				onClose();
			}
		}
	}

	protected internal override int GetMinVersion() {
		return 2;
	}

	/// <summary>
	/// Reports version 2 only when a positive buttonHeight configures multi-row spacing. With the
	/// default of 0, it reports 0.
	/// </summary>
	protected internal override int GetVersion() {
		if (buttonHeight > 0) {
			return 2;
		}
		return 0;
	}

	protected internal override bool AutofocusSetFromCode() {
		return true;
	}

	public static bool PopupExists() {
		return PrefabLibrary.PopupExists(typeof (LanguagePickerPopup));
	}

	void Prepare() {
		#region Prepare languages
		// The prefab stays hidden and serves only as a template; each clone is activated on its
		// own.
		LangaugeButtonPrefab.gameObject.SetActiveSelf(false);
		var languages = Enum.GetValues(typeof (Language));
		List<Language> languageList = new List<Language>();
		foreach (Language language in languages) {
			// None and All are excluded even when the setup allows them.
			if (The.languageSetup.IsLanguageAllowed(language) && language != Language.None && language != Language.All) {
				languageList.Add(language);
			}
		}

		int lanugageIndex = 0;
		int visibleLanguages = languageList.Count;

		languageButtonList = new List<LanguageButton>();
		// Rounds up, so every language fits. For example, 7 languages in 2 rows give ceil(3.5) = 4
		// per row: indices 0 to 3 go in row 0 and 4 to 6 in row 1.
		int lanugagesInRow = Mathf.CeilToInt((float)visibleLanguages / (float)rows);
		foreach (Language language in languageList) {
			int rowIndex = lanugageIndex / lanugagesInRow;
			int buttonIndex = lanugageIndex % lanugagesInRow;

			LanguageButton buttonPlayLanguage = NGUITools.AddChild(LanguageParentPanel, LangaugeButtonPrefab.gameObject).GetComponent<LanguageButton>();
			buttonPlayLanguage.gameObject.SetActiveSelf(true);
			languageButtonList.Add(buttonPlayLanguage);
			buttonPlayLanguage.SetButtonLanguage(language, ChangeLanguage);
			// Centres each row on x = 0. With 4 per row and buttonWidth 93, the offsets are -1.5,
			// -0.5, 0.5 and 1.5 times 93, so x runs from -139.5 to 139.5. Row y is buttonHeight
			// times rowIndex.
			buttonPlayLanguage.transform.localPosition = new Vector2(buttonWidth * (buttonIndex - ((float)lanugagesInRow-1) / 2), buttonHeight * rowIndex);
			lanugageIndex++;
		}
		// The width follows the widest row. For example, 60 + 4 × 93 = 432.
		WindowPanel.width = minWidth + lanugagesInRow * buttonWidth;
		#endregion
	}

	/// <summary>
	/// Passed to every language button as its callback, and it only closes the popup.
	/// </summary>
	void ChangeLanguage() {
		Close();
	}
}
