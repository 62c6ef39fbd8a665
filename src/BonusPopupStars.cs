using System;
using UnityEngine;

/// <summary>
/// Bonus popup stars.
/// </summary>
public class BonusPopupStars : IngamePopup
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
        if (!PrefabLibrary.PopupExists(typeof(BonusPopupStars)))
        {
            Debug.LogWarning(@"Popup not found: " + typeof(BonusPopupStars));
            return;
        }

        BonusPopupStars popup = PrefabLibrary.GetPreloadedPopup(typeof(BonusPopupStars)) as BonusPopupStars;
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
        this.PopupName.text = String.Format(Localization.Get("GiftGotStars"), RewardHelper.GetRewardName(bonusResponse, true));
    }
}
