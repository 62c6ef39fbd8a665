/*
 * Shows this button only while RateGamePopup reports that a popup exists, checked once in Start; a
 * click opens that popup with a null argument.
 */
using UnityEngine;

public class RateGameButton : SimpleButton
{

   
    internal void DefaultFill()
    {
    }
	
	// Use this for initialization
	void Awake () 
    {
        DefaultFill();
    }

    void Start()
    {
        Sync();
    }

    private void SyncVisibility()
    {
        if (RateGamePopup.PopupExists())
        {
            NGUITools.SetActiveSelf(gameObject, true);
        }
        else
        {
            NGUITools.SetActiveSelf(gameObject, false);
        }
    }
    /// <summary>
    /// NGUI calls this through its OnClick message on this object.
    /// </summary>
    private void OnClick()
    {
        RateGamePopup.ShowPopup(null);
    }

    protected override void Sync()
    {
        SyncVisibility();
    }
    
}
