/*
 * Shows a received key gift, reusing the base class's SetGift so the key wording is picked for
 * UNLOCK_ACCEPTED gifts. If its own prefab is missing, it falls back to the life gift popup. That
 * popup logs a type error but still shows the gift.
 */
using System;
using System.Collections.Generic;

public class ReceivedKeyPopup : ReceivedGiftPopup
{
    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(ReceivedKeyPopup));
    }

    public static void ShowPopup(GiftResponse giftResponse, List<GiftResponse> currentGifts, GiftType giftType, Action onClose = null)
    {
        // A wrong type is only logged; showing goes on.
        if (giftType != GiftType.UNLOCK_ACCEPTED)
        {
            UnityEngine.Debug.LogError("Wrong gift type!=GiftType.UNLOCK_ACCEPTED" + giftResponse);
        }
        if (PopupExists())
        {
            var popup = PrefabLibrary.GetPreloadedPopup(typeof(ReceivedKeyPopup)) as ReceivedKeyPopup;
            popup.SetGift(giftResponse, currentGifts);
            popup.onClose = onClose;
            popup.StartAnimation();
            return;
        }
        UnityEngine.Debug.LogWarning("No key received popup found!!!!");
        // The same arguments, callback included, are passed to the fallback.
        ReceivedGiftPopup.ShowPopup(giftResponse, currentGifts, giftType, onClose);
    }
}
