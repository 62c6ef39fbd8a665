/*
 * Popup for choosing a campaign. Init collects the child buttons once. It then gives each campaign
 * that has levels but no button a button, reusing one set to None or cloning the first, and
 * centres the current campaign's button. A chosen campaign goes to the onSelect callback if one
 * was given; otherwise the world map scene loads for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampaignSelectionScreen : IngamePopup
{
	public List<CampaignSelectionButton> buttons = new List<CampaignSelectionButton>();

	private Action<Campaign> onSelect;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(CampaignSelectionScreen));
	}

	public static void ShowPopup(Campaign currentCampaign)
	{
		ShowPopup(currentCampaign, null, null);
	}

	public static void ShowPopup(Campaign currentCampaign, Action<Campaign> onSelect, Action onClose)
	{
		if (!PopupExists())
		{
			Debug.LogWarning("No campaign selection screen found");
			if (onClose != null)
			{
				onClose();
			}
			return;
		}
		CampaignSelectionScreen popup = PrefabLibrary.GetPreloadedPopup(typeof(CampaignSelectionScreen)) as CampaignSelectionScreen;
		popup.onClose = onClose;
		popup.onSelect = onSelect;
		popup.Init(currentCampaign);
		popup.StartAnimation();
	}

	private void Init(Campaign currentCampaign)
	{
		if (buttons.Count == 0)
		{
			buttons.AddRange(GetComponentsInChildren<CampaignSelectionButton>(true));
		}
		foreach (Campaign campaign in Enum.GetValues(typeof(Campaign)))
		{
			// With no buttons at all there is nothing to clone, so no campaign buttons are added.
			if (buttons.Count > 0 && The.campaigns.GetLevelCount(campaign) > 0 && !buttons.Exists(b => b.campaign == campaign))
			{
				CampaignSelectionButton button = buttons.Find(b => b.campaign == Campaign.None) ?? AddButton();
				button.campaign = campaign;
				button.name = campaign.ToString();
			}
		}
		foreach (CampaignSelectionButton button in buttons)
		{
			button.campaignSelectionScreen = this;
			if (button.campaign == currentCampaign)
			{
				button.CenterCampaignButton();
			}
		}
	}

	private CampaignSelectionButton AddButton()
	{
		// A clone of the first button goes under the same parent, so it joins that layout.
		CampaignSelectionButton button = NGUITools.AddChild(buttons[0].transform.parent.gameObject, buttons[0].gameObject).GetComponent<CampaignSelectionButton>();
		buttons.Add(button);
		return button;
	}

	public void DisableAllButtons()
	{
		foreach (CampaignSelectionButton button in buttons)
		{
			button.Disable();
		}
	}

	public void StartCampaign(Campaign campaign)
	{
		if (onSelect != null)
		{
			// A callback replaces the scene load entirely; the caller decides what selection
			// means.
			onSelect(campaign);
		}
		else
		{
			The.scenesLogic.LoadWorldMapScene(campaign);
		}
	}
}
