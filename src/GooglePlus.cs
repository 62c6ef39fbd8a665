/*
 * Wraps another payment service (paymentService) and adds Google Play Games sign-in through
 * Unity's Social API. Init activates the leaderboard service once; its callback either stores the
 * local user id and sends a device auth request, or restores the wrapped service as
 * The.paymentService and removes this component. After server authorization, OnAuthorized loads
 * the platform friends and syncs them with the server. Auth-info prefs record whether a login has
 * happened. Sharing only publishes win scores, and every other-partner login check returns false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

public class GooglePlus : ProxyPaymentService
{
    /// <summary>
    /// Set inside the init callback so that repeated Init calls do not start the service again.
    /// </summary>
    protected bool SocialPlatformActivated = false;
    protected bool SocialPlaltformAuthenticated = false;

    public ProgressAbstract localProgress = null;
    public string localHash = null;
    /// <summary>
    /// The Google Play user id; it is null until AuthorizationSuccess runs and is used in both the
    /// auth request and the displayed id.
    /// </summary>
    string uid;

	// ================================================================================================================
    public override float GetAuthTimeout()
    {
        return 30.0f;
    }

    public override void Auth(string userID)
    {
    }
    
    public override AuthRequest GetAuthRequest()
    {
        return new DeviceAuthRequest(uid, "ANDROID", string.Empty);
    }

    public override string GetClientIdToDisplay()
    {
        return uid;
    }

    public override void Init(string userid)
    {
        base.Init(userid);

        if (!SocialPlatformActivated)
        {
            // The callback may run later; the activation flag is only set once it fires.
            LeaderboardAchievementService.Init(result =>
            {
                SocialPlatformActivated = true;
                Debug.Log("Google play platform activated with result: " + result);
                OnCallback(result);
            });
        }
    }

    void OnCallback(bool success)
    {
        if (success)
        {
            AuthorizationSuccess();
        }
        else
        {
            AuthorizationFailed();
        }
    }
    
	// ================================================================================================================
    void AuthorizationFailed(string details = "")
    {
        Debug.Log("Google play platform authentication failed with error: " + details);
        // Hands control back to the wrapped service, then destroys this component, so no more
        // callbacks of its own should be expected.
        The.paymentService = paymentService;
        Destroy(this);
        IntegrationCallbacks.SyncAllLoginButtons();
    }

    void AuthorizationSuccess()
    {
        // The uid must be set before GetAuthRequest, which reads it.
        string userID = Social.localUser.id;

        Debug.Log("Google play platform authenticated, user: " + userID);
        SocialPlaltformAuthenticated = true;
        uid = userID;
        AuthRequest request = GetAuthRequest();
        StartCoroutine(RequestAuthCoroutine(request));
        // Stores an empty string; HasBeenLoggedIn is true only for a non-empty stored value.
        SetAuthorizationInfo(string.Empty);
    }

	// ================================================================================================================
    public override bool EnabledLeaderboards()
    {
        return false;
    }

    public override bool AutoShare()
    {
        return false;
    }

    public override PartnerKind GetCurrentPartnerKind()
    {
        return PartnerKind.GooglePlus;
    }

    public override bool CanShare()
    {
        return false;
    }

    public override void InviteFriends(List<FriendInfo> friendList)
    {
        Debug.Log("Inviting friends:" + GetPartnerName());
        Application.OpenURL("mailto:?subject=Join me this awesome game!");
    }

    public override void ReportCampaignCompleted(Campaign campaign)
    {
        base.ReportCampaignCompleted(campaign);
    }

    public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {
        base.NotifyWhenLivesFull(onlyWhenEmpty);
    }
    
    public override bool IsFriendsSupported()
    {
        return false;
    }

    public override void OnAuthorized()
    {
        base.OnAuthorized();

        if (!HasBeenLoggedIn())
        {
            SetAuthorizationInfo(string.Empty);
        }

        Debug.Log("Requesting friends...");
        Social.localUser.LoadFriends(success =>
        {
            if (!success)
            {
                Debug.Log("Failed to load list of friends");
                return;
            }

            // Each Social profile becomes a SyncFriend request; the last name is always empty and
            // the profile image is passed along.
            List<AbstractRequest> requets = new List<AbstractRequest>();

            foreach (var userProfile in Social.localUser.friends)
            {
                string last = string.Empty;

                requets.Add(new SyncFriend(userProfile.id, userProfile.userName, last, string.Empty, userProfile.image));
            }

            Debug.Log("Will sync " + requets.Count + " friends");

            Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null), requets, (request) => 
            {
				// A null request means there is nothing to decode, so the callback stops here.
				if(request == null)
				{
					return;	
				}
                Debug.Log("Sync my friends done");
                GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
                Friends.UpdateFriends(response.friends);
            }, (request) => 
            {
                Debug.Log("SyncFriendsRequest Failed");
			});

            // Without a current server auth, the friends list is also filled locally from the same
            // SyncFriend entries, including their photo textures. Every item in requets is a
            // SyncFriend, so the cast in the loop holds.
            if(global::Auth.currentAuth == null)
            {
                List<FriendInfo> friendList = new List<FriendInfo>();
                foreach (SyncFriend sf in requets)
                {
                    FriendInfo friendInfo = new FriendInfo(sf.PhotoTexture);
                    friendInfo.uid = sf.uid;
                    friendInfo.name = sf.name;
                    friendInfo.lastName = sf.lastName;
                    friendInfo.photo = sf.photo;
                    friendList.Add(friendInfo);
                }

                Friends.UpdateFriends(friendList);
            }
        });
    }

    public override void ShowLeaderboard(Campaign campaign, int levelIndex)
    {
    }

    public override void FetchFriendScores(string uid, Campaign campaign, int levelIndex,
        Action<FriendScores> scoreCallback)
    {
    }

    public override void CallStreamPublish(ShareObject shareObject, bool automatic)
    {
        // Listed share types do nothing; only Win publishes the current score, and any type not
        // listed throws.
        switch (shareObject.type)
        {
            case ShareActionTypes.BonusDaily:
                break;
            case ShareActionTypes.BonusReferral:
                break;
            case ShareActionTypes.BonusPerDay:
                break;
            case ShareActionTypes.BonusOneTime:
                break;
            case ShareActionTypes.BonusVip:
                break;
            case ShareActionTypes.CollectArtifact:
                break;
            case ShareActionTypes.UnlockMonster:
                break;
            case ShareActionTypes.UnlockSpell:
                break;
            case ShareActionTypes.UnlockBuilding:
                break;
            case ShareActionTypes.UpgradeMonster:
                break;
            case ShareActionTypes.UpgradeSpell:
                break;
            case ShareActionTypes.UpgradeBuilding:
                break;
            case ShareActionTypes.LevelUp:
                break;
            case ShareActionTypes.Win:
                LeaderboardAchievementService.PublishScore(The.levelAbstract.Campaign.ToString(), The.levelAbstract.Index, ProgressLogic.GetCurrentScore());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public static string GetLeaderboardName(int index, string campaign)
    {
        // For example, campaign "main" with index 3 gives LEAD_MAIN3.
        string leaderboardId = "LEAD_" + campaign.ToUpper() + index;

        string passName = null;
        // The upper-cased id is the dictionary key; if it is not found, the built id itself is
        // returned as the name.
        if (The.config.leaderboardsGooglePlayDict.TryGetValue(leaderboardId.ToUpper(), out passName))
        {
            Debug.Log("Leaderboard " + leaderboardId + " found:" + passName);
            return passName;
        }

        Debug.Log("Leaderboard for campaign '" + campaign + "' not found");
        return leaderboardId;
    }
	// ================================================================================================================
	
    protected void SetAuthorizationInfo(string data)
    {
        // Saved right away so the value is kept across app restarts.
        Prefs.SetString(PrefsKind.auth_info, data);
        Prefs.Save();
    }

    protected string GetAuthorizationInfo()
    {
        return Prefs.GetString(PrefsKind.auth_info, string.Empty);
    }

    protected bool HasBeenLoggedIn()
    {
        return !string.IsNullOrEmpty(GetAuthorizationInfo());
    }

    public override bool CanLoginWithFacebook()
    {
        return false;
    }

    public override bool CanLoginWithOk()
    {
        return false;
    }

    public override bool CanLoginWithGoogle()
    {
        return false;
    }

    public override bool CanLoginWith(PartnerKind kind)
    {
        return false;
    }
}
