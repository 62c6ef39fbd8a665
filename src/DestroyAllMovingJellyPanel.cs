/*
 * Tracks the number of moving jellies left for a goal. SetNewCount reads the total from the
 * running game, falling back to the level data, and stores it in a lazily built ItemCount.
 * SyncLabels shows currentCount in both labels, with colorZero at zero or below and colorMany
 * otherwise.
 */
using UnityEngine;

public class DestroyAllMovingJellyPanel : TargetItem
{
    public UILabel leftJellies;

    int GetTotalNoOfMovingJellies()
    {
        // With no game in progress the level data's count is used and a warning logged.
        if(!GameLogicAbstract.GameInProgress())
        {
            Debug.LogWarning("no The.gameLogic found for TotalNoOfMovingJellies item");
            return currentLevelCod.GetTotalNoOfMovingJellies();
        }
        else
        {
            return The.gameLogic.TotalNoOfMovingJellies;
        }
    }
    
    public override void SetNewCount()
    {
        newCount = GetTotalNoOfMovingJellies();
        GetVirtualItemCount().Count = newCount;
    }
    
    public override ItemCount GetVirtualItemCount()
    {
        // Built once on first use; the icon comes from the MovingJelly cell sprite.
        if (null == virtualItemCount)
        {
            virtualItemCount = new ItemCount{ItemKind = ItemKind.MovingJelly, Count = 0};
            SetSprite(GameLogic.GetSpriteCell(CellKind.MovingJelly, ColorKind.Random));
        }
        return virtualItemCount;
    }

    public override void SyncLabels()
    {
        if (null != leftJellies)
        {
            // Shares its localization key with the other jelly panel.
            leftJellies.text = string.Format(Localization.Get("GlassLeft"), currentCount);
            if(0 >= currentCount)
            {
                leftJellies.color = colorZero;
            }
            else
            {
                leftJellies.color = colorMany;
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
