/*
 * Shows a button that opens okGroupUrl, but only outside the game scene, only with a non-empty
 * URL, and only when the current partner is Ok or OkAndroid. Awake finds the UIButton if none is
 * assigned, binds the click, syncs once, and subscribes Sync to LoginButtons.onChangeLoginState so
 * each login change re-checks visibility. OnDestroy removes that subscription.
 */
using UnityEngine;

public class OkGroupButton : SimpleButton
{

    public UIButton okGroupButton;


    public string okGroupUrl = string.Empty;

    
	internal void DefaultFill()
    {
        if (okGroupButton == null)
        {
            okGroupButton = GetComponent<UIButton>();
        }
    }
	
	// Use this for initialization
	void Awake () 
    {
        DefaultFill();
        if (okGroupButton == null)
        {
            Debug.LogError("No okGroupButton found!");
            return;
        }

        // With an empty URL no click handler is bound, and SyncVisibility hides the button in that
        // case anyway.
        if (okGroupButton != null && okGroupUrl != string.Empty)
        {
            EventDelegate.Set(okGroupButton.onClick, () =>
                {
                    Utils.OpenURL(okGroupUrl);
                }
            
            );
        }

        Sync();
        LoginButtons.onChangeLoginState += Sync;
    }

    void OnDestroy()
    {
        LoginButtons.onChangeLoginState -= Sync;
    }

    protected override void Sync()
    {
        SyncVisibility();
    }

	private void SyncVisibility()
	{
		if (okGroupButton == null) {
			Debug.LogError ("No okGroupButton found!");
			return;
		}

		// This check runs first, so in the game scene the button stays hidden whatever the partner
		// or URL.
		if(The.scenesLogic.IsGameScene())
        {
            NGUITools.SetActiveSelf( okGroupButton.gameObject, false);

            return;
        }

		if (okGroupUrl != string.Empty)
        {
            if (Auth.GetCurrentPartnerKind() == PartnerKind.Ok || Auth.GetCurrentPartnerKind() == PartnerKind.OkAndroid)
            {
                NGUITools.SetActiveSelf( okGroupButton.gameObject, true);
                return;
            }
        }

		NGUITools.SetActiveSelf( okGroupButton.gameObject, false);
	}

	
}
