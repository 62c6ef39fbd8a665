/*
 * Shows a short popup just before the level is won, then closes it on its own after a delay.
 * ShowPopup closes any open pause popup, sets the text and the auto-close timer, then starts the
 * animation. When no prefab exists, the onClose callback runs at once so the caller's flow still
 * goes on.
 */
using System;
using UnityEngine;

public class PreWinLevelPopup : IngamePopup
{
    public UILabel livesLabel;
    public UILabel loseTextLabel;

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(PreWinLevelPopup));
    }

    public static void ShowPopup(Action onClose = null)
    {
        if (!PopupExists())
        {
            // Without a prefab there is nothing to close later, so the callback runs here instead.
            if (onClose != null) onClose();
            return;
        }
        var popup = PrefabLibrary.GetPreloadedPopup(typeof (PreWinLevelPopup)) as PreWinLevelPopup;
        popup.SetLivesLeft();
        popup.onClose = onClose;
        popup.CheckPausePopups();
        popup.StartAnimation();
    }

    private void CheckPausePopups()
    {
        LevelPausePopup.CloseInstance();
    }

    internal void SetLivesLeft()
    {
        // Worked delays: a normal run is 2000, or 2700 with a lose-text label; a bot run is 800,
        // or 1500 with the label.
        int delay = 2000;
        if (GlobalSetup.bot) delay = 800;
        if (loseTextLabel != null)
        {
            loseTextLabel.text = Localization.Get(The.levelAbstract.WinCondition.ToString());
            delay += 700;
        }
        // The named timeout calls Close when it fires, so nothing else has to dismiss this popup.
        UIUtils.SetTimeout(Close, delay, "PreWinAnimationAutoClose");
    }
}
