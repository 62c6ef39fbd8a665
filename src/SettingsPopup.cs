/*
 * Shows settings for push notifications, receiving messages, contact and version, and also offers
 * quit, restart and exit to menu. ShowPopup falls back to the menu settings popup, and then to the
 * language picker, when this prefab is missing. The message toggle is kept in sync through a
 * payment-service event, subscribed in ManualAwake and removed in ManualOnDestroy. Init must run
 * on each show to refresh the values and handlers.
 */
using System;
using UnityEngine;

public class SettingsPopup : IngamePopup
{
    public UILabel currentVersion;
    public UIToggle pushNotificationToggle;
    public UIButton recieveMessagesButton;
    public UIToggle recieveMessagesToggle;
    public UIButton contactUsButton;

    protected override void ManualAwake()
    {
        base.ManualAwake();
        // The event is static, so the handler is removed on destroy to keep it from calling into a
        // destroyed popup.
        KakaoPaymentServiceUnity.onChangeBlockedMessagesState += SyncBlockedMessagesFunction;
    }

    protected override void ManualOnDestroy()
    {
        base.ManualOnDestroy();
        KakaoPaymentServiceUnity.onChangeBlockedMessagesState -= SyncBlockedMessagesFunction;
    }

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof (SettingsPopup));
    }
    
    public static void ShowPopup(Action onClose = null)
    {
        if (PopupExists())
        {
            var popup = PrefabLibrary.GetPreloadedPopup(typeof (SettingsPopup)) as SettingsPopup;
            popup.Init();
            popup.onClose = onClose;
            popup.StartAnimation();
        } else if (MenuSettingsPopup.PopupExists())
        {
            MenuSettingsPopup.ShowPopup(onClose);
        }
        else
        {
            Debug.Log("Popup not exists! SettingsPopup");
            LanguagePickerPopup.ShowPopup(onClose);
        }
    }

    public void OpenControlSettings()
    {
        KeyboardSettingsPopup.ShowPopup();
    }
    
    internal void Init()
    {
        if (contactUsButton != null)
        {
            EventDelegate.Set(contactUsButton.onClick, ContactUs);
        }
        // The contact, notification and message controls are optional; the version label is used
        // without a check.
        if (pushNotificationToggle != null)
        {
            pushNotificationToggle.value    = GlobalLogic.NotificationsEnabled();            
            EventDelegate.Set(pushNotificationToggle.onChange, ToggleNotifications);
        }
        if (recieveMessagesToggle != null)
        {
            recieveMessagesToggle.value = KakaoPaymentServiceUnity.MessagesEnabledByKakao();
            // Clicking the button only asks the service to toggle; the toggle's shown value
            // changes later, when the service raises its event.
            EventDelegate.Set(recieveMessagesButton.onClick, ToggleMessagesEnabled);
        }
        currentVersion.text = string.Format(Localization.Get("CurrentVersion"), The.config.Version);
    }
    
    private void ToggleMessagesEnabled()
    {
        KakaoPaymentServiceUnity.ToggleMessagesEnabled();
    }

    private void SyncBlockedMessagesFunction()
    {
        recieveMessagesToggle.value = KakaoPaymentServiceUnity.MessagesEnabledByKakao();
    }
    
    private void ToggleNotifications()
    {
        // UIToggle.current is the toggle that raised onChange; its state is stored as 1 for on and
        // 0 for off.
        GlobalLogic.SetEnableNotifications(UIToggle.current.value ? 1 : 0);
    }

    private void ContactUs()
    {
        ReportBugPopup.ShowPopup();
    }

    public void QuitGame()
    {
        // Goes through the quit confirmation popup for the current level rather than ending the
        // game directly.
        QuitMissionPopup.ShowPopup(The.levelAbstract);
    }
    
    public void QuitToMainMenu()
    {
        // Only after confirmation is the run counted as a manual loss, and the menu loads in the
        // loss callback.
        ConfirmPopup.ShowPopup(
            Localization.Get("AreYouSureExitMainMenuDescr"),
            Localization.Get("AreYouSureExitButton"),
                () => { The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.LoadMenu); });
    }

    public void RestartGame()
    {
		// Same order as in QuitMissionPopup.RestartGame: close, then register the loss with Replay
		// as the callback.
		Close ();
        The.gameLogicAbstract.Lose(LostCondition.ManualLost, The.scenesLogic.Replay);
    }
}
