/*
 * Takes the preloaded popup directly, with no PopupExists check, stores the caller's onClose on it
 * and starts its animation.
 */
using System;
using UnityEngine;

public class MultipleGiftSentPopup : IngamePopup
{
    public static void ShowPopup(Action onClose = null)
    {
        MultipleGiftSentPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(MultipleGiftSentPopup)) as MultipleGiftSentPopup;
        popup.onClose = onClose;
        popup.StartAnimation();
    }
}
