/*
 * Shows a screenshot button only when The.setup.allowScreenShots is set. A click first hides the
 * config panel's second level and then asks GuiBase to take a screenshot. Awake uses the UIButton
 * on this object if none is assigned and binds the click before syncing visibility once. Without a
 * button it logs an error and returns before any sync.
 */
using UnityEngine;

public class ScreenShotButton : SimpleButton
{
    public UIButton screenshotButton;

    internal void DefaultFill()
    {
        if (screenshotButton == null)
        {
            screenshotButton = GetComponent<UIButton>();
        }
    }

    // Use this for initialization
    void Awake()
    {
        DefaultFill();
        if (screenshotButton == null)
        {
            Debug.LogError("No screenshotButton found!");
            return;
        }
        EventDelegate.Set(screenshotButton.onClick, TakeScreenshot);

        Sync();
    }

    private void TakeScreenshot()
    {
        Debug.Log("Virubajem pauzu!");
        ConfigPanel.instance.HideSecondLevel(true);
        GuiBase.TakeScreenshot();
    }

    private void SyncVisibility()
    {
        if(The.setup.allowScreenShots)
        {
            NGUITools.SetActiveSelf(this.gameObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(this.gameObject, false);
        }
    }

    protected override void Sync()
    {
        SyncVisibility();
    }
}
