/*
 * Shows this button while the helper's ShowAdsNow() returns true, checked once in Awake. A click
 * opens the no-ads popup, and Remove hides the button directly. MoreGames opens a store search
 * link.
 */
using UnityEngine;

public class RemoveAdsButton : SimpleButton
{
    
    internal void DefaultFill()
    {
    }

    // Use this for initialization
    void Awake()
    {
        DefaultFill();
        Sync();
    }

    private void SyncVisibility()
    {
        if (ZenmerexHelper.ShowAdsNow())
        {
            NGUITools.SetActiveSelf(gameObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(gameObject, false);
        }
    }

    protected override void Sync()
    {
        SyncVisibility();
    }

    public void Remove()
    {
        NGUITools.SetActiveSelf(gameObject, false);
    }

    private void OnClick()
    {
        IntegrationCallbacks.ShowPopup(PopupKind.NoAdsPopup);
    }

    public void MoreGames()
    {
        // If the first OpenURL call throws, the catch opens a web page through Utils.OpenURL
        // instead.
        try
        {
            Application.OpenURL("market://search?q=pub:Puzzle+Games+-+ZenmerexGames");
        }
        catch
        {
            Utils.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
        }
    }
}
