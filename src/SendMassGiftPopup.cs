/*
 * Opens the popup for sending gifts to many friends when the friend list allows a request of the
 * given type. The type is stored on the reused popup before its friends are reloaded. Otherwise it
 * falls back to the timer or invite popup, in the same way as the single gift popup.
 */
using System;
using UnityEngine;


public class SendMassGiftPopup : MassPopupGeneral
{
    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(SendMassGiftPopup));
    }

    public static void ShowPopup(GiftType giftType = GiftType.LIFE, Action onClose = null)
    {
        // Friends.CanRequest decides for this gift type, which defaults to LIFE.
        bool syncPossible = Friends.CanRequest(giftType);
        if (syncPossible)
        {
            if (PrefabLibrary.PopupExists(typeof(SendMassGiftPopup)))
            {
                var popup = PrefabLibrary.GetPreloadedPopup(typeof(SendMassGiftPopup)) as SendMassGiftPopup;
                popup.giftType = giftType;
                popup.ReloadFriends();
                popup.onClose = onClose;
                popup.StartAnimation();
            }
            else
            {
                // A missing prefab is only logged; onClose is not called.
                Debug.LogError("SendMassGiftPopup not found!");
            }
            // Returning here keeps the fallback popups for the case where a request is not
            // possible.
            return;
        }
        else if (Auth.CanGiftsBeSentInGeneral())
        {
            GiftNotSentTimerPopup.ShowPopup(onClose);
        }
        else
        {
            GiftNotSentInvitePopup.ShowPopup(onClose);
        }
    }
}
