/*
 * Opens the preloaded mass gift request popup for the given gift type. If Friends.CanRequest
 * refuses that type, the invite-friends popup opens instead. A missing prefab is only logged, and
 * onClose is then never called.
 */
using System;
using UnityEngine;

/// <summary>
/// Ask mass gift popup.
/// </summary>
public class AskMassGiftPopup : MassPopupGeneral
{
    /// <summary>
    /// Pops up exists.
    /// </summary>
    /// <returns><c>true</c>, if up exists was pointed, <c>false</c> otherwise.</returns>
    public static new bool PopupExists()
    {
        // Hides the base PopupExists with new, so the check is for this exact popup type.
        return PrefabLibrary.PopupExists(typeof(AskMassGiftPopup));
    }

    public static void ShowPopup(GiftType giftType = GiftType.GIFT, Action onClose = null)
    {
        bool canRequest = Friends.CanRequest(giftType);
        if(canRequest)
        {
            if(PopupExists())
            {
                // The preloaded instance is reused, so giftType, the friend list and onClose are
                // overwritten on each call, and an earlier onClose is replaced.
                AskMassGiftPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(AskMassGiftPopup)) as AskMassGiftPopup;
                popup.giftType = giftType;
                popup.ReloadFriends();
                popup.onClose = onClose;
                popup.StartAnimation();
            }
            else
            {
                Debug.LogError("SendMassGiftPopup not found!");
            }
        }
        else
        {
            InviteFriendsPopup.ShowPopup(onClose, false);
        }
    }
}
