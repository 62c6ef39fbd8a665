/*
 * Shows a friend's request for a key, using the base class's SetGift, which picks the key wording
 * for UNLOCK requests, and its own prefab. A wrong type is only logged. If the prefab is missing,
 * it logs a warning and returns without calling onClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestKeyPopup : RequestGiftPopup
{
    public static void ShowPopup(GiftResponse giftResponse, List<GiftResponse> currentGifts, GiftType giftType, Action onClose = null)
    {
        if (giftType != GiftType.UNLOCK)
        {
            Debug.LogError("Wrong gift type!=GiftType.UNLOCK" + giftResponse);
        }
        if (!PrefabLibrary.PopupExists(typeof(RequestKeyPopup)))
        {
            Debug.LogWarning("RequestKeyPopup not found!");
            return;
        }
        var popup = PrefabLibrary.GetPreloadedPopup(typeof(RequestKeyPopup)) as RequestKeyPopup;
        popup.SetGift(giftResponse, giftType, currentGifts);
        popup.onClose = onClose;
        popup.StartAnimation();
    }
    
}
