/*
 * Tracks the number of cakes left for a goal. SetNewCount reads the total from the running game,
 * or from the level data when no game is in progress, and stores it in a lazily created ItemCount.
 * SyncLabels writes currentCount into both labels, coloring them colorZero at zero or below and
 * colorMany otherwise.
 */
using UnityEngine;

public class DestroyAllCakeCandyPanel : TargetItem{
    public UILabel leftPyramids;

    int GetTotalNoOfPyramids()
    {
        // Outside a running game the level data supplies the total and a warning is logged.
        if(!GameLogicAbstract.GameInProgress())
        {
            Debug.LogWarning("no The.gameLogic found for TotalNoOfPyramids item");
            return currentLevelCod.GetTotalNoOfCakes();
        }
        else
        {
            return The.gameLogic.TotalNoOfCakes;
        }
    }
    
    public override void SetNewCount()
    {
        newCount = GetTotalNoOfPyramids();
        GetVirtualItemCount().Count = newCount;
    }
    
    public override ItemCount GetVirtualItemCount()
    {
        // Built once on first use, which also sets the icon; later calls return the same object,
        // so SetNewCount updates it in place.
        if (null == virtualItemCount)
        {
            virtualItemCount = new ItemCount{ItemKind = ItemKind.Cake, Count = 0};
            SetSprite(GameLogic.GetSprite(ItemKind.Cake, ColorKind.Random));
        }
        return virtualItemCount;
    }

    public override void SyncLabels()
    {
        if (null != leftPyramids)
        {
            // The localized format string receives the count as its first argument.
            leftPyramids.text = string.Format(Localization.Get("PyramidsLeft"), currentCount);
            if(0 >= currentCount)
            {
                leftPyramids.color = colorZero;
            }
            else
            {
                leftPyramids.color = colorMany;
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
