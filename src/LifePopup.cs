/*
 * Shows the lives popup and sells missing lives for rubies. ShowPopup takes the preloaded
 * instance, fills it through SetMissingLives and only then starts the animation. SetMissingLives
 * works out the shortfall and its ruby price, and the buy button spends exactly that stored price.
 * The same method is the lives timer callback, and it also runs when a life is gained from
 * outside, after which the popup closes. BeforeClose replaces that outside callback, so later life
 * gains no longer reach this popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class LifePopup : IngamePopup
{
    public UISprite ArtifactIcon;
    public UILabel PopupName,PopupDescr;
	public UIButton LiveButton,AskLifeButton;
	public UILabel liveButtonLabel;
    public UILabel livePanelLabel;
	public UILabel spellBuyLabelPrice;
	public List<UISprite> heartIcons;
	public UILabel buyLabelShort;
	public UIButton unlimitedButton;
	public ResourcesListenerSmall LivesListener;	
	/// <summary>
	/// Both are written only by SetMissingLives, and the buy button spends neededRuby, so they stay
	/// 0 until the popup has been filled once.
	/// </summary>
	int missingLives = 0;
	int neededRuby = 0;

    public void AskLives ()
    {
		AskMassGiftPopup.ShowPopup(GiftType.GIFT);
    }

	/// <summary>
	/// Example: with MaxLives 5 and 2 lives held, missingLives is 3; with a LifeToRubyRatio of 1.5
	/// that is 4.5, rounded up to 5 rubies.
	/// </summary>
	void SetMissingLives()
	{
		missingLives = The.rubySetup.MaxLives - Wealth.Get(WealthType.LIVES);
        // Registered again on every refresh, so when the lives timer ends the shortfall, price and
        // labels are recomputed.
        LivesListener.onTimerEnd = SetMissingLives;
		neededRuby = Mathf.CeilToInt(missingLives * The.rubySetup.LifeToRubyRatio);
        if (buyLabelShort != null)
            buyLabelShort.text = string.Format(Localization.Get("BuySpellCountPriceSimple"), missingLives);
		if (Wealth.Get(WealthType.LIVES) > 0)
		{
            PopupName.text = string.Format(Localization.Get("LivesLeft"), Wealth.Get(WealthType.LIVES));
            if (PopupDescr != null)
                PopupDescr.text = Localization.Get("LivesLeftAddMore");
            NGUITools.SetActiveSelf(LivesListener.gameObject, true);
		}
		else
		{
            PopupName.text = Localization.Get("NoLives");
            if (PopupDescr != null)
                PopupDescr.text = Localization.Get("NoLivesAddMore");
            NGUITools.SetActiveSelf(LivesListener.gameObject, true);
		}
		// Icons below the current life count are full and the rest are empty: with 2 lives and 5
		// icons, the first two are full.
		if(heartIcons.Count > 0)
		{
			for(int i = 0; i < heartIcons.Count; i++)
			{
				if(i < Wealth.Get(WealthType.LIVES))
				{
					heartIcons[i].spriteName = "icon-life";
				}
				else
				{
					heartIcons[i].spriteName = "icon-life-empty";
				}
			}
		}
        livePanelLabel.text = "+" + missingLives + " [life]";
		// Without a separate price label the ruby price goes into the button text; otherwise the
		// button shows only the count and the price label gets the number.
		if(spellBuyLabelPrice == null)
		{
		    liveButtonLabel.text = string.Format(Localization.Get("BuyLifeForRuby"), missingLives, neededRuby + " [ruby]");
		}
		else
		{
		    liveButtonLabel.text = string.Format(Localization.Get("BuyLifeForRubySimple"), missingLives);
			spellBuyLabelPrice.text = neededRuby.ToString();
		}
	}
	

    protected override void ManualStart()
    {
		EventDelegate.Set(LiveButton.onClick,() =>
		{
			// If the conversion does not succeed, the buy screen opens instead and the popup stays
			// open.
			if (Wealth.ConvertRubiesToLives(neededRuby))
			{
				GuiBase.UpdateAllResourceListeners();
				Close();
			}
			else
			{
				BuyScreenNew.ShowPopup();
			}
		});
		
        IntegrationCallbacks.OnLiveGained = OnLiveGained;
		
		// The ask button is optional, and it is shown and wired only when friends are supported.
		if(AskLifeButton != null)
		{
			if(Friends.IsFriendsSupported())
			{
				NGUITools.SetActiveSelf(AskLifeButton.gameObject, true);
				EventDelegate.Set(AskLifeButton.onClick, AskLives);
			}
			else
			{
				NGUITools.SetActiveSelf(AskLifeButton.gameObject, false);
			}
		}

		if(unlimitedButton != null)
		{
			EventDelegate.Set(unlimitedButton.onClick, BuyUnlimited);
		}
    }

	public void BuyUnlimited()
    {
        // Resource listeners are refreshed and the popup closes right after the purchase call
        // returns.
        Payments.Purchase(PurchaseKind.purchase_24h_unlimitedlives_playstore);
        GuiBase.UpdateAllResourceListeners();
        Close();
    }

    private void OnLiveGained()
    {
        Debug.Log("Close OnLiveGained");
		SetMissingLives();
		Close();
    }

    protected override void BeforeClose()
    {
        // An empty delegate is stored rather than null.
        IntegrationCallbacks.OnLiveGained = delegate() { };
    }

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(LifePopup));
    }

    public static void ShowPopup()
    {
        var popup = PrefabLibrary.GetPreloadedPopup(typeof(LifePopup)) as LifePopup;
		popup.SetMissingLives();
        popup.StartAnimation();
		ZenmerexHelper.ShowBanner();
    }
}
