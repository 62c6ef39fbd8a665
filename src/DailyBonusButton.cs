/*
 * Shows one day of the daily bonus chain. It runs in edit mode so that Awake, outside play mode,
 * can fill in missing label, icon and texture references by child names and localize the day
 * caption. At runtime SetConfig fills the name, amount and icon from a bonus response. The Past,
 * Today and Future methods pick the TextureStates state that draws this day.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DailyBonusButton : MonoBehaviour
{
	public UILabel label;

	public UILabel labelCount;

	public UILabel dayNumberLabel;

	public UISprite icon;

	public TextureStates texture;

	public int day;

	private void Awake()
	{
		Check();
	}

	private void Check()
	{
		// All lookups below happen only in the editor, so a button that lacks its references in
		// play mode keeps them null.
		if (!Application.isPlaying)
		{
			if (texture == null)
			{
				texture = transform.GetComponentInChildren<TextureStates>();
			}
			if (label == null)
			{
				// InfoLabel and Label are required children of the texture and fail when missing,
				// while InfoLabelCount and Icon are optional.
				label = texture.transform.FindChild("InfoLabel").GetComponent<UILabel>();
			}
			if (labelCount == null)
			{
				Transform labelCountTransform = texture.transform.FindChild("InfoLabelCount");
				if (labelCountTransform != null)
				{
					labelCount = labelCountTransform.GetComponent<UILabel>();
				}
			}
			if (dayNumberLabel == null)
			{
				dayNumberLabel = texture.transform.FindChild("Label").GetComponent<UILabel>();
			}
			// The day is zero-based, so day 0 uses the key "Daily1day".
			UIUtils.Localize(dayNumberLabel, "Daily" + (day + 1) + "day");
			if (icon == null)
			{
				Transform iconTransform = transform.FindChild("Icon");
				if (iconTransform != null)
				{
					icon = iconTransform.GetComponent<UISprite>();
				}
			}
		}
	}

	public void SetConfig(DailyBonusConfig cfg)
	{
		// A null config falls back to the chained bonus information for this day.
		BonusResponse bonusResponse = (cfg != null) ? cfg.ToBonusResponse(day) : Bonuses.GetChainedBonusInformation(day);
		if (label != null)
		{
			label.text = RewardHelper.GetRewardName(bonusResponse);
		}
		if (labelCount != null)
		{
			labelCount.text = RewardHelper.GetRewardAmount(bonusResponse);
		}
		SetSprite(RewardHelper.GetRewardSpriteName(bonusResponse));
	}

	private void SetSprite(string spriteName)
	{
		// A null or empty sprite name leaves the current sprite in place.
		if (icon != null && !string.IsNullOrEmpty(spriteName))
		{
			icon.spriteName = spriteName;
		}
	}

	public void SetPastDesign()
	{
		texture.SetState(WidgetState.Normal);
	}

	public void SetTodaysDesign()
	{
		texture.SetState(WidgetState.Active);
	}

	public void SetFutureDesign()
	{
		texture.SetState(WidgetState.Passive);
	}
}
