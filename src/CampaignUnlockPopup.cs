/*
 * Explains why a campaign is locked and offers ways to unlock it. ShowPopup checks Fits; unless
 * the requirements are already met (or forced is set), it takes the preloaded instance.
 * SetCampaign fills the requirement panels, ShowPopup stores the callbacks, InitButtons wires the
 * buttons, and the animation starts. The buttons lead to the ruby shop, a VIP purchase, the first
 * incomplete level, friend invites, or buying the unlocker artifact. ClosePopupAndRecheck cancels
 * the popup and runs onCheckBuy so the caller can test the unlock again. Without a prefab, a
 * SmallItemPopup warning with progress details is shown instead.
 */
using System;
using UnityEngine;

public class CampaignUnlockPopup : IngamePopup
{
    public UILabel PopupName;

    public UILabel PopupDescr;
    
    public UIButton RubyButton;
    
    public UIButton VipButton;
    
    public UIButton StarsButton;
    
    public UIButton InviteFriendsButton;

    public UIButton BuyCampaignButton;
    
    public UILabel vipButtonLabel;
    
    public UILabel friendsPanelName;
    
    public UILabel friendsPanelDescr;
    
    public InviteButtons inviteButtons;

    public UILabel rubyPanelName;
    
    public UILabel rubyPanelDescr;

    public UILabel starPanelName;
    
    public UILabel starPanelDescr;
    
    public UILabel buyCampaignsDescr;
    
    private Campaign currentCampaign;

    /// <summary>
    /// Requirements of the current campaign. BuyCampaign reads the artifact kind from it.
    /// SetCampaign sets it to a fresh LevelRequirements when the campaign is unknown.
    /// </summary>
    private LevelRequirements levelRequirements;

    public UI2DSprite unitTexture;

    /// <summary>
    /// Caller callback run after the popup is cancelled, so the caller can test the campaign unlock
    /// again.
    /// </summary>
    private Action onCheckBuy;




    /// <summary>
    /// Runs when the ruby shop closes. Requirements are fetched fresh into a local that hides the
    /// field. Example: with 40 rubies owned and 100 required, rubyPanelName is formatted with 40
    /// and 100. If the state is no longer RequirementsNotMet, the popup closes and the caller
    /// rechecks.
    /// </summary>
    private void UpdateRubiesAndFriends()
    {
        Debug.Log(ProgressLogic.GetCampaignUnlockState(currentCampaign));
        if (ProgressLogic.GetCampaignUnlockState(currentCampaign) == UnlockState.RequirementsNotMet)
        {
            var levelRequirements = The.campaignSetup.GetRequirements(currentCampaign);
            if (levelRequirements.IsRuby())
            {
                // The ruby panel labels are filled only here, not in SetCampaign.
                rubyPanelName.text = string.Format(Localization.Get("rubyPanelName"), Wealth.Get(WealthType.RUBIES),
                    levelRequirements.GetRuby());
                rubyPanelDescr.text = string.Format(Localization.Get("rubyPanelDescr"), levelRequirements.GetRuby());
            }

            if (levelRequirements.IsFriends())
            {
                friendsPanelName.text = string.Format(Localization.Get("friendsPanelName"),
                    Friends.GetFriendsCount(), levelRequirements.GetFriends());
                friendsPanelDescr.text =
                    string.Format(Localization.Get("friendsPanelDescr"), levelRequirements.GetFriends());
            }

            if (levelRequirements.IsStars())
            {
                starPanelName.text = string.Format(Localization.Get("starsPanelName"),
                    ProgressLogic.GetTotalStars(), levelRequirements.GetStars());
                starPanelDescr.text = string.Format(Localization.Get("starsPanelDescr"), levelRequirements.GetStars());
            }
        }
        else
        {
            ClosePopupAndRecheck();
        }
    }

    private void ClosePopupAndRecheck()
    {
        // Cancel runs before the callback, so the caller's recheck sees this popup already
        // closing.
        Cancel();
        if (onCheckBuy != null)
        {
            onCheckBuy();
        }
    }
    
    /// <summary>
    /// Sets up the labels from the campaign's requirements. An unknown campaign logs an error and
    /// keeps an empty LevelRequirements instead of failing.
    /// </summary>
    internal void SetCampaign(Campaign campaign)
    {
        currentCampaign = campaign;
        levelRequirements = new LevelRequirements();

        if (!The.campaigns.HasCampaign(currentCampaign))
        {
            Debug.LogError("CampaignSetup not contains:" + currentCampaign);
        }
        else
        {
            levelRequirements = The.campaignSetup.GetRequirements(currentCampaign);
        }

        if (levelRequirements.IsFriends())
        {
            friendsPanelName.text = string.Format(Localization.Get("friendsPanelName"),
                Friends.GetFriendsCount(), levelRequirements.GetFriends());
            friendsPanelDescr.text =
                string.Format(Localization.Get("friendsPanelDescr"), levelRequirements.GetFriends());
        }

        if (levelRequirements.IsStars())
        {
            starPanelName.text = string.Format(Localization.Get("starsPanelName"),
                ProgressLogic.GetTotalStars(), levelRequirements.GetStars());
            starPanelDescr.text = string.Format(Localization.Get("starsPanelDescr"), levelRequirements.GetStars());
        }

        // The buy text is filled only when the requirement is the UnlockerRuby artifact. It is
        // formatted with the unlocker price followed by " [ruby]".
        if (levelRequirements.IsArtifact() && levelRequirements.GetArtifact() == ArtifactKind.UnlockerRuby)
        {
            buyCampaignsDescr.text = string.Format(Localization.Get("buyCampaignsDescr"), The.rubySetup.CampaignUnlockerPrice + " [ruby]");
        }

        if (unitTexture != null)
        {
           MonsterKind race = Races.RaceMonster(The.campaignSetup.GetRace(campaign));
           SetUnitTexture(unitTexture, race);
        }
    }
    
    public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
    {
        VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
        TweenPosition tween = unitTexture.GetComponent<TweenPosition>();
        if (tween != null)
        {
            // Rewinding the tween to its start makes the slide-in play again on each show of the
            // reused popup.
            tween.tweenFactor = 0f;
            tween.PlayForward();
            tween.enabled = true;
        }
    }

    /// <summary>
    /// If the rubies cannot pay for the unlocker, the shop opens with no callback. onCompleted runs
    /// only when the purchase succeeds and the campaign then fits its requirements. The buy button
    /// passes ClosePopupAndRecheck.
    /// </summary>
    private void BuyCampaign(Action onCompleted = null)
    {
        if (Wealth.BuyArtifactForRubies(The.rubySetup.CampaignUnlockerPrice, levelRequirements.GetArtifact())) {
            if (Fits(currentCampaign)) {
                if (onCompleted != null) {
                    onCompleted ();
                }
            }
        } else {
            BuyScreenNew.ShowPopup(null);
        }

    }

    private void InviteFriends()
    {
        InviteFriendsPopup.ShowPopup(null, false);
    }

    /// <summary>
    /// Login comes first when it is possible, and InviteFriends runs after it. ClosePopupAndRecheck
    /// runs in every branch, right after the invite flow or error popup starts.
    /// </summary>
    private void Invite() {
        if (Auth.CanLogin()) {
            LoginPopup.ShowPopup(InviteFriends, false);
        } else if (Friends.IsFriendsSupported()) {
            InviteFriends();
        } else {
            Debug.LogError ("Leaderboards disabled/Friends disabled/Login disabled");
            ConfirmPopup.ShowPopup ("Friends not supported!", null);
        }
        ClosePopupAndRecheck();
    

    }

    /// <summary>
    /// Runs on every ShowPopup. The invite buttons are generated only once and then re-synced, and
    /// EventDelegate.Set replaces handlers, so repeated shows do not stack click actions.
    /// </summary>
    private void InitButtons() {
        if (inviteButtons == null) {
            inviteButtons = InviteButtons.Generate (gameObject, InviteFriendsButton, Invite);
        }

        inviteButtons.SyncInviteButton (Invite);

        if (BuyCampaignButton != null) {
            EventDelegate.Set (BuyCampaignButton.onClick, delegate {
                BuyCampaign (ClosePopupAndRecheck);
            });
        }

        if (RubyButton != null) {
            EventDelegate.Set (RubyButton.onClick, delegate {
                // The shop gets UpdateRubiesAndFriends as its close callback, so the labels
                // refresh or the popup closes once rubies change.
                BuyScreenNew.ShowPopup (UpdateRubiesAndFriends);
            });
        }

        if (VipButton != null) {
            EventDelegate.Set (VipButton.onClick, delegate {
                Payments.Purchase (PurchaseKind.premium_account_subscription);
                // Runs straight after the purchase starts, so the caller's recheck happens without
                // waiting for a result.
                ClosePopupAndRecheck ();
            });
        }

        if (StarsButton != null) {
            EventDelegate.Set (StarsButton.onClick, delegate {
                Debug.Log ("Loading first incomplete level - earn more stars!");
                The.scenesLogic.LoadIncompletedLevel ();
            });
        }
    
    }

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(CampaignUnlockPopup));
    }

    /// <summary>
    /// forced shows the popup even when the campaign already fits. additionalInfo is only used by
    /// the SmallItemPopup fallback when no prefab exists.
    /// </summary>
    public static void ShowPopup(Campaign campaign, Action onCheckBuy, Action onClose, bool forced = false)
    {
        String additionalInfo = String.Empty;
        CampaignProgress progress = ProgressLogic.GetCampaignProgress(campaign);
        if(progress!=null)
        {
            additionalInfo = "Max level index: " + progress.maxUnlockedLevelIndex;
        }
        else
        {
            additionalInfo = "No progress for campaign";
        }
        if (PopupExists())
        {
            if (!Fits(campaign))
            {
                Debug.Log("Show campaitn locked Popup for campaign:" + campaign);
                CampaignUnlockPopup unlockPopup = PrefabLibrary.GetPreloadedPopup(typeof (CampaignUnlockPopup)) as CampaignUnlockPopup;
                unlockPopup.SetCampaign(campaign);
                unlockPopup.onCheckBuy = onCheckBuy;
                unlockPopup.onClose = onClose;
                unlockPopup.InitButtons();
                unlockPopup.StartAnimation();
            }
            else
            {
                if (forced)
                {
                    Debug.Log("Forced: Show campaitn locked Popup for campaign:" + campaign);
                    CampaignUnlockPopup unlockPopup =
                        PrefabLibrary.GetPreloadedPopup(typeof (CampaignUnlockPopup)) as CampaignUnlockPopup;
                    unlockPopup.SetCampaign(campaign);
                    unlockPopup.onCheckBuy = onCheckBuy;
                    unlockPopup.onClose = onClose;
                    unlockPopup.InitButtons();
                    unlockPopup.StartAnimation();
                }
                else
                {
                    Debug.Log("Campaign already fits level requirements! How did i get there?");
                }
            }
            Debug.Log("Show campaign locked popup for:" + campaign);
        }
        else
        {
            SmallItemPopup.ShowPopup(Icons.Warning, "Campaign " + campaign + " is locked: " + additionalInfo, onClose);
        }
    }

    /// <summary>
    /// An unknown campaign counts as not fitting and logs an error. Otherwise the campaign's
    /// requirements decide through LevelRequirements.Fits with 1 as the second argument.
    /// </summary>
    private static bool Fits(Campaign currentCampaign)
    {
        if (!The.campaigns.HasCampaign(currentCampaign))
        {
            Debug.LogError("CampaignSetup not contains:" + currentCampaign);
            return false;
        }

        var levelRequirements = The.campaignSetup.GetRequirements(currentCampaign);
        return levelRequirements.Fits(currentCampaign, 1);
    }


}
