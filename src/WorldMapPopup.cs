/*
 * Offers a choice for a campaign, by default the furthest unlocked one: play the next level or
 * open the world map. Without a prefab it loads the map scene directly. The campaign is kept in a
 * field so OpenMap loads the same one the popup shows.
 */
using System;
using UnityEngine;

public class WorldMapPopup : IngamePopup
{
	public UILabel Header;
	public UILabel StarsLabel;
	public UIButton PlayButton;
	public UIButton MapButton;

	private Campaign campaign;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(WorldMapPopup));
	}

	public static void ShowPopup()
	{
		ShowPopup(ProgressLogic.GetMaxUnlockedCampaign(), null);
	}

	public static void ShowPopup(Action onClose)
	{
		ShowPopup(ProgressLogic.GetMaxUnlockedCampaign(), onClose);
	}

	public static void ShowPopup(Campaign campaign, Action onClose)
	{
		// Without a popup the map scene loads at once, and onClose is never called.
		if (!PopupExists())
		{
			The.scenesLogic.LoadWorldMapScene(campaign);
			return;
		}
		WorldMapPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(WorldMapPopup)) as WorldMapPopup;
		popup.onClose = onClose;
		popup.SetCampaign(campaign);
		popup.StartAnimation();
	}

	private void SetCampaign(Campaign newCampaign)
	{
		campaign = newCampaign;
		if (Header != null)
		{
			Header.text = Localization.Get(campaign.ToString());
		}
		if (StarsLabel != null)
		{
			// For example, 12 of 45 stars shows as 12/45 [star].
			StarsLabel.text = ProgressLogic.GetStarsInCampaign(campaign) + "/" + ProgressLogic.GetTotalStarsInCampaign(campaign) + " [star]";
		}
		if (PlayButton != null)
		{
			// EventDelegate.Set replaces earlier handlers, so reusing the preloaded popup does not
			// stack clicks.
			EventDelegate.Set(PlayButton.onClick, Play);
		}
		if (MapButton != null)
		{
			EventDelegate.Set(MapButton.onClick, OpenMap);
		}
	}

	/// <summary>
	/// Loads the next unlocked level, which is not chosen from the campaign shown.
	/// </summary>
	private void Play()
	{
		Cancel();
		The.scenesLogic.LoadNextUnlockedLevel();
	}

	private void OpenMap()
	{
		Cancel();
		The.scenesLogic.LoadWorldMapScene(campaign);
	}
}
