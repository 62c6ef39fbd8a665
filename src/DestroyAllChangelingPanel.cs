/*
 * Tracks the number of changelings left for a goal. SetNewCount reads the total from the running
 * game, falling back to the level data, and copies it into a lazily created ItemCount. SyncLabels
 * shows currentCount in both labels, colorZero at zero or below and colorMany above.
 */
using UnityEngine;

public class DestroyAllChangelingPanel : TargetItem
{
    public UILabel leftChangelings;

    int GetTotalNoOfChangelings()
    {
        // When no game is in progress the level data's total is used and a warning logged.
        if(!GameLogicAbstract.GameInProgress())
        {
            Debug.LogWarning("no The.gameLogic found for jelly item");
            return currentLevelCod.GetTotalNoOfChangelings();
        }
        else
        {
            return The.gameLogic.TotalNoOfChangelings;
        }
    }
    
    public override void SetNewCount()
    {
        newCount = GetTotalNoOfChangelings();
        GetVirtualItemCount().Count = newCount;
    }
    
    public override ItemCount GetVirtualItemCount()
    {
        // The first call creates the count and sets the icon from the AnyChangeling sprite; later
        // calls reuse that object.
        if (null == virtualItemCount)
        {
            virtualItemCount = new ItemCount{ItemKind = ItemKind.AnyChangeling, Count = 0};
            SetSprite(GameLogic.GetSprite(ItemKind.AnyChangeling, ColorKind.Random));
        }
        return virtualItemCount;
    }

    public override void SyncLabels()
    {
        if (null != leftChangelings)
        {
            // A count of 0 or less also switches the label to colorZero below.
            leftChangelings.text = string.Format(Localization.Get("ChangelingsLeft"), currentCount);
            if(0 >= currentCount)
            {
                leftChangelings.color = colorZero;
            }
            else
            {
                leftChangelings.color = colorMany;
            }
        }
			
        if (null != count)
        {
            count.text = currentCount.ToString();
            if(0 >= currentCount)
            {
                count.color = colorZero;
            }
            else
            {
                count.color = colorMany;
            }
        }
    }
}
