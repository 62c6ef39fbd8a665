/*
 * A level button loader keyed by a single totalIndex. It names the button from that index and
 * resolves the index to a campaign and level through CampaignLevelIndex. It then passes those,
 * with subLevelIndex, to the inner levelButton.
 */
using UnityEngine;

public class LevelButtonWithTotalIndex : LevelButtonLoaderUnityAbstract
{
    public int totalIndex;

    protected override string GenerateDesiredButtonName()
    {
        if (subLevelIndex > 0)
        {
            return "LevelButtonLoaderUnity" + totalIndex + "_" + subLevelIndex;
        }
        else
        {
            return "LevelButtonLoaderUnity" + totalIndex;
        }
    }

    public override void SetLevelToInternalLevelButton()
    {
        CampaignLevelIndex editorIndex = CampaignLevelIndex.GetCampaignLevelIndex(totalIndex, !Application.isPlaying);
        if (editorIndex != null)
        {
            levelButton.SetCampaignAndLevelIndex(editorIndex.campaign, editorIndex.levelIndex, subLevelIndex);
        }
        else
        {
			// If the index resolves to no level, the inner button is deactivated instead.
			NGUITools.SetActiveSelf(levelButton.gameObject, false);
        }
    }

    public override int GetTotalLevelIndex()
    {
        return totalIndex;
    }

}
