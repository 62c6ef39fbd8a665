/*
 * On click, builds a plain-text diagnostic report and shows it in a BigConfirmPopup. The report
 * lists the partner kind, each campaign's lock, completion and requirement state with its stars,
 * the total stars and completed levels, the friends with their uids, and whether the UnlockerRuby
 * artifact is owned. For each friend it also requests additional data. Each callback builds its
 * own text about that friend's furthest campaign and next level, and opens a separate popup. One
 * click can therefore open the main popup plus one more for each friend callback.
 */
using UnityEngine;
using System.Collections.Generic;



using LitJson;


public class TechnicalHelpButton : SimpleButton
{
    private void OnClick()
    {
        string text = string.Empty;

        text += "Partner:" + Auth.GetCurrentPartnerKind() +"\n";
        
        foreach (Campaign campaign in The.campaigns.GetCampaigns())
        {
            // Each campaign adds one line, for example
            // Name=Unlocked,NotCompleted,Available,Stars=3.
            text += "" + campaign.ToString() + "=";
            if (ProgressLogic.IsCampaignUnlocked(campaign))
            {
                text += "Unlocked,";
            }
            else
            {
                text += "locked,";
            }
            if (ProgressLogic.IsCampaignCompleted(campaign))
            {
                text += "Completed,";
            }
            else
            {
                text += "NotCompleted,";
            }
            if (ProgressLogic.IsCampaignRequirementsNotMet(campaign))
            {
                text += "NotMetRequirements,";
            }
            else
            {
                text += "Available,";
            }
            text += "Stars="+ProgressLogic.GetStarsInCampaign(campaign);

            text += "\r\n";
        }

        text += "Stars total: " + ProgressLogic.GetTotalStars();
        text += "\r\n";
        text += "Total completed levels: " + ProgressLogic.GetTotalCompletedLevelsCount(The.progress);
        text += "\r\n";
        text += "Friends: "+Friends.GetFriendsCount();
        text += "\r\n";
        foreach (FriendInfo friend in Friends.GetFriends())
        {
            text += friend.GetFullName()+ "=" + friend.uid+", ";
            // The callback labels its text from the friend info passed back to it, not from the
            // loop variable.
            friend.GetAdditionalData((response, thisFriendInfo) => {
                string friendText = string.Empty;

                friendText += thisFriendInfo.GetFullName() + "\r\n";
                if (response != null)
                {
                    // A null campaigns value appends an empty string here, before the null check
                    // below.
                    friendText += "Got friend info response! for " + thisFriendInfo.name + " uid: " + thisFriendInfo.uid +" "+ response.campaigns;

                    if (response.campaigns != null)
                    {
                        friendText += "Got friend info response:" + response;

                        Dictionary<Campaign, CampaignInfo> levels = response.campaigns.levels;
                        // This picks the furthest campaign that has entries in the friend's
                        // levels; the ContainsKey check covers a result that is not a key there.
                        Campaign maxCampaign = The.campaigns.GetMaxCampaignFromListWithLevels(levels);

                        if (levels.ContainsKey(maxCampaign))
                        {
                            CampaignInfo campaignInfo = levels[maxCampaign];
                            if (campaignInfo != null)
                            {
                                friendText += "campaignInfo = " + campaignInfo;
                                // Looks up the level after the friend's last one; a null result
                                // prints BAD_LEVEL instead of a total index.
                                CampaignLevelIndex nextLevel = CampaignLevelIndex.GetNextLevelConfig(maxCampaign, campaignInfo.lastLevel);
                                friendText += "next total index = " + ((nextLevel != null) ? nextLevel.GetTotalIndex().ToString() : "BAD_LEVEL");
                            }
                            else
                            {
                                friendText += "campaignInfo = null";
                            }
                        }
                    }
                }
                else
                {
                    friendText += "response = null";
                }

                BigConfirmPopup.ShowPopup(friendText);
            }, false, true);
            
        }
        text += "\r\n";
        text += "Has unlocker: "+ProgressLogic.HasArtifact(ArtifactKind.UnlockerRuby);
        text += "\r\n";

        BigConfirmPopup.ShowPopup(text);
    }
}
