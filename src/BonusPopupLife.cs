using System;
using UnityEngine;

/// <summary>
/// Bonus popup life.
/// </summary>
public class BonusPopupLife : IngamePopup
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
        if (!PrefabLibrary.PopupExists(typeof(BonusPopupLife)))
        {
            Debug.LogWarning(@"Popup not found: " + typeof(BonusPopupLife));
            return;
        }

        BonusPopupLife popup = PrefabLibrary.GetPreloadedPopup(typeof(BonusPopupLife)) as BonusPopupLife;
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
        if (bonusResponse != null)
        {
            this.PopupName.text = String.Format(Localization.Get("GiftGotLife"), RewardHelper.GetRewardName(bonusResponse, true));
        }
        else
        {
            this.PopupName.text = String.Format(Localization.Get("GiftGotLife"), 0);
            Debug.Log("Null bonus response!");
        }
    }
}
