using System.Collections.Generic;
using UnityEngine;

#if UNITY_4_3 || UNITY_4_4 || UNITY_4_5
#error Old version Unity. You must use version Unity 4.6
#endif

public class WorldMapSimpleScript : MonoBehaviour
{
    public int perRow = 4;
    public int perPage = 20;
    public int buttonWidth = 156;
    public int buttonHeight = 156;
    public LevelButtonNewNGUI levelButtonPrefab;
    public GameObject levelButtonParent;

    public UILabel campaignName;
    public UIButton nextPage;
    public UIButton prevPage;
    public UIButton campaignSelectionButton;

    int currentPage = 0;
    Campaign currentCampaign;
    List<LevelButtonNewNGUI> levelButtons = new List<LevelButtonNewNGUI>();

    public void Init()
    {
        EventDelegate.Set(nextPage.onClick, NextPage);
        EventDelegate.Set(prevPage.onClick, PrevPage);
        EventDelegate.Set(campaignSelectionButton.onClick, SelectCampaign);

        levelButtons = new List<LevelButtonNewNGUI>();
        NGUITools.SetActiveSelf(levelButtonPrefab.gameObject, false);
    }

    private int MaxPages(Campaign nextCampaign)
    {
        var count = The.campaigns.GetLevelCount(nextCampaign);
        return (count - 1) / perPage;
    }

    void NextPage()
    {
        int newPage = currentPage + 1;
        Campaign nextCampaign = currentCampaign;
        int maxPages = MaxPages(nextCampaign);
        

        if (newPage > maxPages)
        {
            // select next
            Campaign campaign = The.campaignSetup.GetNextCampaign(nextCampaign);
            if (campaign != Campaign.None)
            {
                nextCampaign = campaign;
                newPage = 0;
            } else
            {
                newPage = maxPages;
            }
        }

        SetCampaign(nextCampaign, newPage);
    }

    void SelectCampaign()
    {
        CampaignSelectionScreen.ShowPopup(this.currentCampaign, SetCampaign, null);
    }

    void PrevPage()
    {
        int newPage = currentPage - 1;
        Campaign newCampaign = currentCampaign;

        if (newPage < 0)
        {
            // select previous
            Campaign campaign = The.campaignSetup.GetPrevCampaign(newCampaign);
            if (campaign != Campaign.None)
            {
                newCampaign = campaign;
                newPage = MaxPages(newCampaign);
            } else
            {
                newPage = 0;
            }
        }
        
        SetCampaign(newCampaign, newPage);
    }

    public void SetCampaign(Campaign campaign)
	{
        SetCampaign(campaign, 0);
	}

    void SetCampaign(Campaign campaign, int page)
    {
        if ((currentCampaign == campaign) && (currentPage == page))
        {
            return;
        }

        CampaignColor.SyncAllColorsCampaigns(campaign);

        this.currentCampaign = campaign;
        this.currentPage = page;
        var maxPages = MaxPages(this.currentCampaign);
        if (maxPages == 0)
        {
            campaignName.text = Localization.Get("Campaign" + (int)campaign + "Name");
        } else
        {
            campaignName.text = Localization.Get("Campaign" + (int)campaign + "Name") + " " + (page + 1) + "/" + (maxPages + 1);
        }

		for (int i = 0; i < perPage; i++)
		{
			LevelButtonNewNGUI levelButtonNewNGUI = null;
            var currentPos = new Vector3(buttonWidth * (i % perRow), -buttonHeight * (i / perRow), 0);
			if (levelButtons.Count <= i)
			{
				levelButtonNewNGUI = NGUITools.AddChild(this.levelButtonParent, levelButtonPrefab.gameObject).GetComponent<LevelButtonNewNGUI>();
                NGUITools.SetActiveSelf(levelButtonNewNGUI.gameObject, true);
				levelButtons.Add(levelButtonNewNGUI);
				levelButtonNewNGUI.PreSetCampaignAndLevelIndex(this.currentCampaign, (currentPage * perPage) + i + 1);
				levelButtonNewNGUI.FlyIn(currentPos);
			} else
			{
				levelButtonNewNGUI = levelButtons[i];
                levelButtonNewNGUI.PreSetCampaignAndLevelIndex(this.currentCampaign, (currentPage * perPage) + i + 1);
				levelButtonNewNGUI.FlyAway(currentPos);
			}
		}
    }
}
