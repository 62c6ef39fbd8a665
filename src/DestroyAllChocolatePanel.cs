/*
 * Tracks the amount of chocolate left for a goal. SetNewCount reads the total from the running
 * game or, outside one, from the level data, and writes it into a lazily created ItemCount.
 * SyncLabels shows currentCount in both labels, colored colorZero at zero or below and colorMany
 * above.
 */
using UnityEngine;

public class DestroyAllChocolatePanel : TargetItem{
    public UILabel leftChockolate;

    int GetTotalNoOfChocolate()
    {
        // Falls back to the level data with a logged warning when no game is in progress.
        if(!GameLogicAbstract.GameInProgress())
        {
            Debug.LogWarning("no The.gameLogic found for TotalNoOfChocolate item");
            return currentLevelCod.GetTotalNoOfChocolate();
        }
        else
        {
            return The.gameLogic.TotalNoOfChocolate;
        }
    }
    
    public override void SetNewCount()
    {
        newCount = GetTotalNoOfChocolate();
        GetVirtualItemCount().Count = newCount;
    }
    
    public override ItemCount GetVirtualItemCount()
    {
        // Created only once, at which point the chocolate icon is also set; later calls return the
        // same object.
        if (null == virtualItemCount)
        {
            virtualItemCount = new ItemCount{ItemKind = ItemKind.Chocolate, Count = 0};
            SetSprite(GameLogic.GetSprite(ItemKind.Chocolate, ColorKind.Random));
        }
        return virtualItemCount;
    }

    public override void SyncLabels()
    {
        if (null != leftChockolate)
        {
            // The count fills the first placeholder of the localized text.
            leftChockolate.text = string.Format(Localization.Get("ChockolateLeft"), currentCount);
            if(0 >= currentCount)
            {
                leftChockolate.color = colorZero;
            }
            else
            {
                leftChockolate.color = colorMany;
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
