/*
 * Offers to refill lives with rubies, to buy a premium subscription, or to ask friends for lives.
 * SetMissingLives computes the shortfall and its ruby cost and fills the labels. ShowPopup runs it
 * before animating, and the lives listener reruns it when its timer ends. ManualStart wires the
 * buttons and registers OnLiveGained, which BeforeClose swaps for an empty handler.
 */
using UnityEngine;

public class LifeAndPremiumPopup : IngamePopup {

	public UISprite ArtifactIcon;
	public UILabel PopupName;
	public UILabel PopupDescr;
	public UIButton LiveButton;
	public UIButton AskLifeButton;
	public UILabel liveButtonLabel;
	public UILabel livePanelLabel;
	public UIButton VipButton;
	public UILabel vipButtonLabel;
	public UILabel vipTextLabel;
	public ResourcesListenerSmall LivesListener;

	int missingLives;
	int neededRuby;

	public void AskLives() {
		AskMassGiftPopup.ShowPopup(GiftType.GIFT);
	}

	internal void SetMissingLives () {
		// For example, MaxLives 5 with 2 lives held gives 3 missing.
		missingLives = The.rubySetup.MaxLives - Wealth.Get (WealthType.LIVES);
		LivesListener.onTimerEnd = SetMissingLives;
		// The cost rounds up. For example, 3 lives at a ratio of 0.5 is 1.5, which becomes 2
		// rubies.
		neededRuby = (int)Mathf.Ceil (missingLives * The.rubySetup.LifeToRubyRatio);
		// Both branches activate the listener; only the header and description texts differ.
		if (Wealth.Get (WealthType.LIVES) > 0) {
			PopupName.text = string.Format (Localization.Get ("LivesLeft"), Wealth.Get (WealthType.LIVES));
			PopupDescr.text = Localization.Get ("LivesLeftAddMore");
			LivesListener.gameObject.SetActiveSelf(true);
		} else {
			PopupName.text = Localization.Get ("NoLives");
			PopupDescr.text = Localization.Get ("NoLivesAddMore");
			LivesListener.gameObject.SetActiveSelf(true);
		}
		liveButtonLabel.text = string.Format(Localization.Get("BuyLifeForRuby"), missingLives, neededRuby + " [ruby]");
		livePanelLabel.text = "+" + missingLives + " [life]";
		if (vipButtonLabel != null) {
			vipButtonLabel.text = string.Format(Localization.Get("BuyVipForRuby"), Payments.GetItemPriceLocalized(PurchaseKind.premium_account_subscription));
		} else {
			Debug.LogWarning("Vip button label not found");
		}
		if (vipTextLabel != null) {
			// The VIP description depends on whether ads are currently being shown.
			if (!ZenmerexHelper.ShowAdsNow()) {
				vipTextLabel.text = Localization.Get("BuyVipDescr");
			} else {
				vipTextLabel.text = Localization.Get("BuyVipDescrAds");
			}
		} else {
			Debug.LogWarning("No vipLabelText label found!");
		}
	}

	protected override void ManualStart () {
		EventDelegate.Set (LiveButton.onClick, () => {
			// A failed conversion opens the shop and leaves this popup open.
			if (Wealth.ConvertRubiesToLives (neededRuby)) {
				GuiBase.UpdateAllResourceListeners ();
				Close();
			} else {
				BuyScreenNew.ShowPopup();
			}
		});

		if (VipButton != null) {
			EventDelegate.Set (VipButton.onClick, () => {
				// The popup closes right after the purchase starts, without waiting for its
				// result.
				Payments.Purchase(PurchaseKind.premium_account_subscription);
				Close();
			});
		} else {
			Debug.LogWarning("VIP button not found!");
		}

		// A life gained while the popup is open refreshes the labels and then closes it.
		IntegrationCallbacks.OnLiveGained = OnLiveGained;

		if (AskLifeButton != null) {
			if (Friends.IsFriendsSupported()) {
				AskLifeButton.gameObject.SetActiveSelf(true);
				EventDelegate.Set(AskLifeButton.onClick, AskLives);
			} else {
				AskLifeButton.gameObject.SetActiveSelf(false);
			}
		}
	}

	void OnLiveGained () {
		Debug.Log("Close OnLiveGained");
		SetMissingLives();
		Close ();
	}

	protected override void BeforeClose () {
		// The empty handler replaces OnLiveGained, so a life gained after closing no longer calls
		// this popup.
		IntegrationCallbacks.OnLiveGained = () => { };
	}

	public static bool PopupExists () {
		return PrefabLibrary.PopupExists (typeof(LifeAndPremiumPopup));
	}

	public static void ShowPopup () {
		// No existence check is made, and the "as" cast yields null if the preloaded popup is not
		// of this type.
		LifeAndPremiumPopup popup = PrefabLibrary.GetPreloadedPopup (typeof(LifeAndPremiumPopup)) as LifeAndPremiumPopup;
		
		popup.SetMissingLives ();
		popup.StartAnimation ();
	}
}
