/*
 * Shows the key-request variant of the mass request popup, with UNLOCK as the default gift type.
 * If its own prefab is absent, it falls back to the base gift popup with the same giftType and
 * onClose. If no friend can be asked, it shows a localized confirm message instead, and onClose is
 * not passed on.
 */
using System;
using UnityEngine;

/// <summary>
/// Ask mass keys popup.
/// </summary>
public class AskMassKeysPopup : AskMassGiftPopup
{
    /// <summary>
    /// Pops up exists.
    /// </summary>
    /// <returns><c>true</c>, if up exists was pointed, <c>false</c> otherwise.</returns>
    public new static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(AskMassKeysPopup));
    }

    public static void ShowPopup(GiftType giftType = GiftType.UNLOCK, Action onClose = null)
    {
        bool canRequest = Friends.CanRequest(giftType);
        if(canRequest)
        {
            if(PopupExists())
            {
                AskMassKeysPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(AskMassKeysPopup)) as AskMassKeysPopup;
                popup.giftType = giftType;
                popup.ReloadFriends();
                popup.onClose = onClose;
                popup.StartAnimation();
            }
            else
            {
                Debug.LogWarning("AskMassKeysPopup not exists! Showing - AskMassGiftPopup :////");
                // The base ShowPopup repeats the CanRequest check, which has already passed here.
                AskMassGiftPopup.ShowPopup(giftType, onClose);
            }
        }
        else
        {
            ConfirmPopup.ShowPopup(Localization.Get("NoFriendsToRequestKey"), null);
        }
    }
}
