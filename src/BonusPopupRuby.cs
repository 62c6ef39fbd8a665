using System;
using UnityEngine;

/// <summary>
/// Bonus popup ruby.
/// </summary>
public class BonusPopupRuby : IngamePopup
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
        if (!PrefabLibrary.PopupExists(typeof(BonusPopupRuby)))
        {
            Debug.LogWarning(@"Popup not found: " + typeof(BonusPopupRuby));
            return;
        }

        BonusPopupRuby popup = PrefabLibrary.GetPreloadedPopup(typeof(BonusPopupRuby)) as BonusPopupRuby;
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
        this.PopupName.text = String.Format(Localization.Get("GiftGotRuby"), RewardHelper.GetRewardName(bonusResponse, true));
    }
}
