/*
 * Static delegate fields that game code invokes for integration events, each replaceable at
 * runtime; defaults either refresh GUI resource listeners, open GUI popups, or just log.
 */
using System;
using UnityEngine;

/// <summary>
/// Provides mechanism for binding callbacks to integrations. Assign null to unbind.
/// </summary>
public static class IntegrationCallbacks
{
    /// <summary>
    /// Default refreshes Ruby listeners through GuiBase, passing a string that names this default
    /// handler as the source.
    /// </summary>
    public static Action OnRubiesChanged = () => GuiBase.UpdateResourceListeners(ResourceType.Ruby, "Default IntegrationCallbacks.OnRubiesChanged");
    public static Action ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;
    /// <summary>
    /// Starts null, unlike most fields here; invoking it while unbound throws
    /// NullReferenceException, so callers need a null check.
    /// </summary>
    public static Action<string, string, Action, Action> ShowMergeDialog = null;
    public static Action<string> UpdateMergeDialog = null;
    public static Action SyncAllLoginButtons = () => Debug.Log("SyncAllLoginButtons");
    public static Action<string> OnLoginFailed = s => Debug.LogError("OnLoginFailed " + s);
    public static Action<string> OnConnectionFailed = s => Debug.LogError("OnConnectionFailed " + s);
    public static Action OnLoadFromBackup = () => Debug.LogError("OnLoadFromBackup");
    public static Action OnFriendsReceived = () => GuiBase.UpdateResourceListeners(ResourceType.Friends, "Default IntegrationCallbacks.OnFriendsReceived");
    public static Action OnPaymentSystemInit = () => Debug.LogError("OnPaymentSystemInit");
    public static Action OnProgressReady = () => Debug.LogError("OnProgressReady");
    public static Action OnLiveGained = () => {};

    public delegate void ShowPopupAction(PopupKind popupKind);
    /// <summary>
    /// Bound to the GuiBase.ShowPopup method group when the class is first initialized.
    /// </summary>
    public static ShowPopupAction ShowPopup = GuiBase.ShowPopup;
    public static Action<SpellKind> UpdateBoosterButton = s => Debug.Log("UpdateBoosterButton");
}
