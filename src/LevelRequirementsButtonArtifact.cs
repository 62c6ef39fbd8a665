/*
 * Shows the artifact unlock requirement of a level. When the player already fits the artifact, the
 * buy button is hidden and unlocking is offered. Otherwise the buy button is bound to buying the
 * artifact for rubies. A level whose requirement is not an artifact hides the whole panel.
 */
using UnityEngine;

public class LevelRequirementsButtonArtifact : LevelRequirementsButton
{

	public UIButton BuyCampaignButton;
	public UILabel buyCampaignsDescr;

	public override void DisableButton()
	{
		Debug.Log("Hiding:" + BuyCampaignButton.name, BuyCampaignButton.gameObject);
		UIUtils.SetEnabled(BuyCampaignButton, false);
	}

	public override void Sync(LevelConfigAbstract newCurrentLevelConfig)
	{
		base.Sync(newCurrentLevelConfig);
		if (levelRequirements.IsArtifact())
		{
			if (levelRequirements.FitsArtifact(newCurrentLevelConfig.Campaign))
			{
				if (BuyCampaignButton != null)
				{
					NGUITools.SetActive(BuyCampaignButton.gameObject, false);
				}
				ShowAndEnableUnlockButton();
			}
			else
			{
				if (BuyCampaignButton != null)
				{
					// The click buys the artifact for rubies, without a completion callback.
					EventDelegate.Set(BuyCampaignButton.onClick, delegate
					{
						BuyCampaign();
					});
				}
				// When the level's requirements fit as a whole, buying the artifact is no longer
				// needed, so the buy button is disabled.
				if (levelRequirements.Fits(newCurrentLevelConfig))
				{
					DisableButton();
				}
			}
			if (levelRequirements.IsArtifact() && levelRequirements.GetArtifact() == ArtifactKind.UnlockerRuby)
			{
				// The ruby price is written into the text only for the ruby unlocker artifact; any
				// other artifact leaves the text as it is.
				buyCampaignsDescr.text = string.Format(Localization.Get("buyCampaignsDescr"), The.rubySetup.CampaignUnlockerPrice + " [ruby]");
			}
			return;
		}
		HideButton();
	}

	void BuyCampaign(System.Action onCompleted = null)
	{
		// When the purchase fails, the ruby buy screen opens.
		if (!Wealth.BuyArtifactForRubies(The.rubySetup.CampaignUnlockerPrice, levelRequirements.GetArtifact()))
		{
			BuyScreenNew.ShowPopup(null);
		}
	}
}
