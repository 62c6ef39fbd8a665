/*
 * Tracks the amount of creme left for a goal. SetNewCount takes the total from the running game,
 * or from the level data when no game is in progress, and stores it in a lazily made ItemCount.
 * SyncLabels shows currentCount, colorZero at zero or below and colorMany otherwise.
 */
using UnityEngine;

public class DestroyAllCremePanel : TargetItem
{
    public UILabel leftCream;

    int GetTotalNoOfCream()
    {
        // Outside a running game the level data's count is returned and a warning logged.
        if(!GameLogicAbstract.GameInProgress())
        {
            Debug.LogWarning("no The.gameLogic found for jelly item");
            return currentLevelCod.GetTotalNoOfCreme();
        }
        else
        {
            return The.gameLogic.TotalNoOfCreme;
        }
    }
    
    public override void SetNewCount()
    {
        newCount = GetTotalNoOfCream();
        GetVirtualItemCount().Count = newCount;
    }
    
    public override ItemCount GetVirtualItemCount()
    {
        // The first call creates the count as Creme1 and sets its icon; later calls reuse it.
        if (null == virtualItemCount)
        {
            virtualItemCount = new ItemCount{ItemKind = ItemKind.Creme1, Count = 0};
            SetSprite(GameLogic.GetSprite(ItemKind.Creme1, ColorKind.Random));
        }
        return virtualItemCount;
    }

    public override void SyncLabels()
    {
        if (null != leftCream)
        {
            // Uses the same localization key as the jelly panels.
            leftCream.text = string.Format(Localization.Get("GlassLeft"), currentCount);
            if(0 >= currentCount)
            {
                leftCream.color = colorZero;
            }
            else
            {
                leftCream.color = colorMany;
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
