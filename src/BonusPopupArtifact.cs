using System;
using UnityEngine;

/// <summary>
/// Bonus popup artifact.
/// </summary>
public class BonusPopupArtifact : IngamePopup
{
    /// <summary>
    /// Name of the popup.
    /// </summary>
    public UILabel PopupName;

    /// <summary>
    /// The artifact texture.
    /// </summary>
    public UISprite ArtifactTexture;

    /// <summary>
    /// Shows popup.
    /// </summary>
    /// <param name="bonusResponse">Bonus response.</param>
    /// <param name="onClose">On close.</param>
    public static void ShowPopup(BonusResponse bonusResponse, Action onClose = null)
    {
        if (!PrefabLibrary.PopupExists(typeof(BonusPopupArtifact)))
        {
            Debug.LogWarning(@"Popup not found: " + typeof(BonusPopupArtifact));
            return;
        }

        BonusPopupArtifact popup = PrefabLibrary.GetPreloadedPopup(typeof(BonusPopupArtifact)) as BonusPopupArtifact;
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
        this.ArtifactTexture.spriteName = RewardHelper.GetRewardSpriteName(bonusResponse);
        this.PopupName.text = String.Format(Localization.Get("GiftGotArtifact"), RewardHelper.GetRewardName(bonusResponse));
    }
}
