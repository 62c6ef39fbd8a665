/*
 * Tracks the number of jellies left for a goal. SetNewCount reads the total from the running game
 * or, when none is in progress, from the level data, and copies it into a lazily built ItemCount.
 * SyncLabels prints currentCount in both labels, colorZero at zero or below and colorMany above.
 */
using UnityEngine;

public class DestroyAllJellyPanel : TargetItem {
    public UILabel leftJellies;

    int GetTotalNoOfJellies()
    {
        // Level data supplies the total when no game is in progress.
        if(!GameLogicAbstract.GameInProgress())
        {
            Debug.LogWarning("GameLogic NOT InProgress for jelly item");
            return currentLevelCod.GetTotalNoOfJellies();
        }
        else
        {
            return The.gameLogic.TotalNoOfJellies;
        }
    }
    
    public override void SetNewCount()
    {
        newCount = GetTotalNoOfJellies();
        GetVirtualItemCount().Count = newCount;
    }

    /// <summary>
    /// Always Jelly1, so the icon shows that cell sprite.
    /// </summary>
    CellKind GetTargetJellyCellKind()
    {
        return CellKind.Jelly1;
    }

    public override ItemCount GetVirtualItemCount()
    {
        // Unlike item targets, the icon comes from a cell sprite; the object is built once and
        // then reused.
        if (null == virtualItemCount)
        {
            virtualItemCount = new ItemCount{ItemKind = ItemKind.Jelly, Count = 0};
            SetSprite(GameLogic.GetSpriteCell(GetTargetJellyCellKind(), ColorKind.Random));
        }
        return virtualItemCount;
    }

    public override void SyncLabels()
    {
        if (null != leftJellies)
        {
            // The count fills the first placeholder of the localized text.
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
