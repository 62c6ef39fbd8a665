/*
 * Asks the player to rate the game, with yes, no and later choices. The parameterless ShowPopup
 * fills in the localized default texts and forwards to the full overload, which fills the labels
 * and starts the animation. Yes opens the store page and No declines, and both store a rated flag
 * in Prefs. Later only closes the popup, so the flag stays unset.
 */
using System;
using UnityEngine;

public class RateGamePopup : IngamePopup
{
    public UILabel Header;

    public UIButton YesButton;
    public UILabel YesLabel;
    internal Action YesAction;

    public UIButton NoButton;
    public UILabel NoLabel;
    internal Action NoAction;

    public UILabel CloseLabel;
    internal Action CloseAction;

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(RateGamePopup));
    }
    
    public static void ShowPopup(Action onClose = null)
    {
        ShowPopup(Localization.Get("RateGameSuggestion"), Localization.Get("RateYes"), Localization.Get("RateNo"), Localization.Get("RateLater"), onClose);
    }

    /// <summary>
    /// Saving at once keeps the flag stored even if the app is closed before Prefs would save on
    /// its own.
    /// </summary>
    private static void NotRate()
    {
        Debug.Log("Don't want to rate!");
        Prefs.SetInt(PrefsKind.rated, 1);
        Prefs.Save();
    }

    private static void RateNow()
    {
        Debug.Log("Rated!" + The.config.bundleID);
        try
        {
            // The store page is addressed by the bundle ID from config.
            Application.OpenURL("market://details?id=" + The.config.bundleID);
        } catch
        {
            // If opening the store link throws, a localized web URL is opened instead.
            Utils.OpenURL(LanguageUtils.GetFullUrlWithLanguage());
        }
        // The flag is set whether or not a link actually opened.
        Prefs.SetInt(PrefsKind.rated, 1);
        Prefs.Save();
    }
    
    public static void ShowPopup(string headerText, string yesText, string noText, string cancelText, Action onClose = null)
    {
        Debug.Log("Calling rate popup with text:" + headerText);
        if (PrefabLibrary.PopupExists(typeof(RateGamePopup)))
        {
            var popup = PrefabLibrary.GetPreloadedPopup(typeof(RateGamePopup)) as RateGamePopup;
            popup.onClose = onClose;
            popup.Init(headerText, yesText, noText, cancelText);
            popup.StartAnimation();
        }
        else
        {
            // When the prefab is missing, only an error is logged and onClose is not called.
            Debug.LogError("Rate popup not found!");
        }
    }
    
    public void Init(string headerText, string yesText, string noText, string closeText)
    {
        Header.text = headerText;
        YesLabel.text = yesText;
        NoLabel.text = noText;
        CloseLabel.text = closeText;
    }

    /// <summary>
    /// Only the yes and no buttons get handlers here; each one records the choice first and then
    /// cancels the popup.
    /// </summary>
    protected override void ManualStart()
    {
        EventDelegate.Set(NoButton.onClick, delegate
        {
            NotRate();
            Cancel();
        });
        EventDelegate.Set(YesButton.onClick, delegate
        {
            RateNow();
            Cancel();
        });
    }
}
