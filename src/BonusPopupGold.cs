using System;
using UnityEngine;

/// <summary>
/// Bonus popup gold.
/// </summary>
public class BonusPopupGold : IngamePopup
{
    /// <summary>
    /// Name of the popup.
    /// </summary>
    public UILabel PopupName;

    /// <summary>
    /// Shows popup.
    /// </summary>
    /// <param name="bonusResponse">Bonus response.</param>
    /// <param name="onClose">On close.</param>
    public static void ShowPopup(BonusResponse bonusResponse, Action onClose = null)
    {
        if (!PrefabLibrary.PopupExists(typeof(BonusPopupGold)))
        {
            Debug.LogWarning(@"Popup not found: " + typeof(BonusPopupGold));
            return;
        }

        BonusPopupGold popup = PrefabLibrary.GetPreloadedPopup(typeof(BonusPopupGold)) as BonusPopupGold;
        popup.SetBonus(bonusResponse);
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    /// <summary>
    /// Sets the bonus.
    /// </summary>
    /// <param name="bonusResponse">Bonus response.</param>
    public void SetBonus(BonusResponse bonusResponse)
    {
        this.PopupName.text = String.Format(Localization.Get("GiftGotGold"), RewardHelper.GetRewardName(bonusResponse, true));
    }
}
