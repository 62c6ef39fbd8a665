/*
 * Gift card entry popup. ManualAwake clears the input and selects it for typing. ActivateGiftCard
 * hands the typed text to Integration.ActivateGiftCard and closes the popup straight after the
 * call.
 */
using System;
using UnityEngine;

public class GiftCardPopup : IngamePopup
{
    public UIInput message;

    public static void ShowPopup(Action onClose = null)
    {
        GiftCardPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(GiftCardPopup)) as GiftCardPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }

    protected override void ManualAwake() {
        message.value = string.Empty;
        UICamera.selectedObject = message.gameObject;
    }

    public void ActivateGiftCard() {
        Integration.ActivateGiftCard (message.value);
        Close ();
    }
}
