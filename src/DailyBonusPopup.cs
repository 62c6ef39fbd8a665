/*
 * Shows the daily bonus reward with a row of day buttons, falling back to a small item popup when
 * no prefab exists. The response's day is zero-based, and the text shows it plus one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyBonusPopup : IngamePopup
{
	public UILabel Header;
	public UILabel Text;
	public List<DailyBonusButton> days = new List<DailyBonusButton>();

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(DailyBonusPopup));
	}

	public static void ShowPopup(BonusResponse bonusResponse, Action onClose)
	{
		string text = string.Format(Localization.Get("DailyBonusDescr"), bonusResponse.day + 1, RewardHelper.GetRewardName(bonusResponse, true));
		if (!PopupExists())
		{
			SmallItemPopup.ShowPopup(RewardHelper.GetRewardSpriteName(bonusResponse), text, onClose);
			return;
		}
		DailyBonusPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(DailyBonusPopup)) as DailyBonusPopup;
		popup.onClose = onClose;
		if (popup.Header != null)
		{
			popup.Header.text = Localization.Get("DailyBonusTitle");
		}
		if (popup.Text != null)
		{
			popup.Text.text = text;
		}
		popup.SetDays(bonusResponse);
		popup.StartAnimation();
	}

	private void SetDays(BonusResponse bonusResponse)
	{
		// Day buttons, including inactive ones, are collected once on first use and reused
		// afterwards.
		if (days.Count == 0)
		{
			days.AddRange(GetComponentsInChildren<DailyBonusButton>(true));
		}
		foreach (DailyBonusButton button in days)
		{
			button.SetConfig(bonusResponse.config);
			// Buttons before the response's day get the past design, the matching button gets
			// today's design, and later ones get the future design.
			if (button.day < bonusResponse.day)
			{
				button.SetPastDesign();
			}
			else if (button.day == bonusResponse.day)
			{
				button.SetTodaysDesign();
			}
			else
			{
				button.SetFutureDesign();
			}
		}
	}
}
