/*
 * Shows this button only when the config has Flag.HasStarring, checked once in Start; a click asks
 * scenesLogic to load starring.
 */
using UnityEngine;

public class StarringButton : SimpleButton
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
        NGUITools.SetActiveSelf(gameObject, The.config.HasFlag(Flag.HasStarring));
    }
    private void OnClick()
    {
        The.scenesLogic.LoadStarring();
    }

    protected override void Sync()
    {
        SyncVisibility();
    }
    
}
