/*
 * Tints a widget by the current campaign. Enabled instances register in a static list;
 * SyncAllColorsCampaigns stores the campaign and recolours all of them, and newly enabled ones
 * pick up the stored campaign.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignColor : MonoBehaviour
{
	static List<CampaignColor> all = new List<CampaignColor>();
	static Campaign current = Campaign.None;

	// Indexed by the Campaign value.
	public Color[] colors;

	void OnEnable()
	{
		all.Add(this);
		Sync();
	}

	void OnDisable()
	{
		all.Remove(this);
	}

	public static void SyncAllColorsCampaigns(Campaign campaign)
	{
		current = campaign;
		foreach (CampaignColor campaignColor in all)
		{
			campaignColor.Sync();
		}
	}

	void Sync()
	{
		UIWidget widget = GetComponent<UIWidget>();
		// A campaign value beyond the colour array leaves the colour unchanged.
		if (widget != null && colors != null && (int)current < colors.Length)
		{
			widget.color = colors[(int)current];
		}
	}
}
