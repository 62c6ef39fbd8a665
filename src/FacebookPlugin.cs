/*
 * Connects the game to Facebook and syncs the player and friends with the game server. Init calls
 * FbInit, which initialises the SDK (re-entering itself as the callback) and then logs in.
 * FacebookLoginCallback stores uid and token, reads the /me profile into textData and its Base64
 * form into data, and then either starts the server auth coroutine or calls OnAuthorized directly.
 * OnAuthorized relies on those fields being set: it sets the language, syncs the profile and
 * friends with the server, and can build a local friend list ranked by Graph scores. A failed
 * login goes through FbLogout, which hands control back to the wrapped payment service and
 * destroys this component.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Most per-session state lives in these fields, and the login callback fills them before any
/// server request is built.
/// </summary>
class FacebookPlugin : ProxyPaymentService
{
	protected ProgressAbstract localProgress;
	protected string localHash;
	/// <summary>
	/// Facebook user id from the current access token. It is returned as the client id and used to
	/// find the player's own score entry.
	/// </summary>
	protected string uid;
	/// <summary>
	/// Base64 of the UTF-8 bytes of the raw /me JSON; GetAuthRequest passes it to FbAuthRequest.
	/// </summary>
	protected string data;
	/// <summary>
	/// Access token string, sent as the access_token parameter with every scores query.
	/// </summary>
	protected string token;
	/// <summary>
	/// Raw /me JSON. OnAuthorized decodes it, so the /me call must finish before OnAuthorized runs.
	/// </summary>
	protected string textData;

	/// <summary>
	/// Gates Log; it is fixed to true, so every Log message is printed.
	/// </summary>
	private readonly bool debugMessge = true;

    #region ProxyPaymentService
    public FacebookPlugin()
    {

    }

    public override float GetAuthTimeout()
    {
        return 30;
    }

    public override PartnerKind GetCurrentPartnerKind()
    {
        return PartnerKind.Facebook;
    }

    public override string GetClientIdToDisplay()
    {
        return uid;
    }

    /// <summary>
    /// Leaderboards are offered only while the leaderboard service reports an authenticated player.
    /// </summary>
    public override bool EnabledLeaderboards()
    {
        return LeaderboardAchievementService.IsAuthenticated();
    }

    public override void ShowLeaderboard( Campaign campaign, int levelIndex )
    {
        LeaderboardAchievementService.ShowLeaderboard(campaign.ToString(), levelIndex);
    }

    public override string GetPartnerName()
    {
        return "FACEBOOK";
    }

    /// <summary>
    /// The base initialisation runs first, then FbInit starts the asynchronous SDK setup and login.
    /// </summary>
    public override void Init(string userid)
    {
        base.Init(userid);
        FbInit();
    }

    /// <summary>
    /// Does nothing; login is driven from Init through FbInit instead.
    /// </summary>
    public override void Auth(string userID)
    {
    }

    public override bool CanLogout()
    {
        return false;
    }

    public override bool AutoShare()
    {
        return true;
    }

    public override bool CanShare()
    {
        return true;
    }

    /// <summary>
    /// Built from uid and data at call time, so it carries real values only after the login
    /// callback has filled them.
    /// </summary>
    public override AuthRequest GetAuthRequest()
    {
        AuthRequest older = new FbAuthRequest(uid, "fba", data, GlobalSetup.gameId);
        return older;
    }

    public override string GetClientId()
    {
        return uid;
    }
    #endregion
    #region Overridden
    /// <summary>
    /// True when an earlier OnAuthorized stored auth_info. Logout clears it, so the next login
    /// counts as a first login again.
    /// </summary>
    protected bool HasBeenLoggedIn()
    {
        return !string.IsNullOrEmpty(GetAuthorizationInfo());
    }

    /// <summary>
    /// Reports no alternative login methods for any provider.
    /// </summary>
    public override bool CanLoginWithFacebook()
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

    public override bool IsFriendsSupported()
    {
        return true;
    }
    
    public override bool CanLoginWithOk()
    {
        return false;
    }

    public void SetProgress(ProgressAbstract save, string hash)
    {
        localProgress = save;
        localHash = hash;
    }

    /// <summary>
    /// Stops the ping coroutine and clears the stored auth info so the next OnAuthorized takes the
    /// first-login branch. FbLogout then tears the plugin down.
    /// </summary>
    public override void Logout()
    {
        StopCoroutine("PingCoroutine");
        SetAuthorizationInfo(string.Empty);
        FbLogout();
    }

    /// <summary>
    /// Saves immediately, so a stored or cleared value survives an app restart.
    /// </summary>
    protected void SetAuthorizationInfo(String data)
    {
        Prefs.SetString(PrefsKind.auth_info, data);
        Prefs.Save();
    }

    protected string GetAuthorizationInfo()
    {
        return Prefs.GetString(PrefsKind.auth_info, string.Empty);
    }
    #endregion
    #region FacebookCalls
    /// <summary>
    /// Creates any missing nested containers. It then maps a global level number to a campaign and
    /// an index within it, and replaces that campaign's entry with a new CampaignInfo holding only
    /// lastLevel. It returns false when the level has no mapping, and logs that case only under the
    /// MapLog flag.
    /// </summary>
    bool SetLevelProgress(FriendInfo friendInfo, int level)
    {
        if (friendInfo.friendInfoResponse == null)
        {
            friendInfo.friendInfoResponse = new FriendInfoResponse();
        }

        if (friendInfo.friendInfoResponse.campaigns == null)
        {
            friendInfo.friendInfoResponse.campaigns = new LevelsStatus();
        }

        if (friendInfo.friendInfoResponse.campaigns.levels == null)
        {
            friendInfo.friendInfoResponse.campaigns.levels = new Dictionary<Campaign, CampaignInfo>(); ;
        }

        var campaignIndex = CampaignLevelIndex.GetCampaignLevelIndex(level, false);
        if (campaignIndex != null)
        {
            var campaignInfo = new CampaignInfo();
            campaignInfo.lastLevel = campaignIndex.levelIndex;
            // Each call replaces the entry, so a later level for the same campaign overwrites the
            // earlier one.
            friendInfo.friendInfoResponse.campaigns.levels[campaignIndex.campaign] = campaignInfo;
            return true;
        }
        else if (The.config.HasFlag(Flag.MapLog))
        {
            Debug.LogError("No index for level: " + level);
            Debug.LogError(friendInfo);
        }

        return false;

    }
    /// <summary>
    /// FB.Init is given FbInit as its callback, so the second pass runs with IsInitialized true. An
    /// existing session skips the permission dialog and goes straight to the login callback, which
    /// ignores its argument.
    /// </summary>
    void FbInit()
    {
        Log("FACEBOOK: id:" + FB.AppId + " initialized:" + FB.IsInitialized);
        if (!FB.IsInitialized)
        {
            FB.Init(FbInit);
            return;
        }
        else if (FB.IsLoggedIn)
        {
            Log("FACEBOOK: logged in, just callback");
            FacebookLoginCallback(null);
            return;
        }

        FB.ActivateApp();
        // The PUBLISH_ACTIONS flag adds the games-activity and publish permissions to the base
        // read set.
        var perms = The.config.HasFlag(Flag.PUBLISH_ACTIONS) ?
            new List<string> { "email", "public_profile", "user_friends", "user_games_activity", "publish_actions" } :
            new List<string> { "email", "public_profile", "user_friends" };
        Log("FACEBOOK: start login");
        FB.LogInWithReadPermissions(perms, FacebookLoginCallback);
    }

    /// <summary>
    /// When the session is not logged in, because of a cancel or an error, the whole plugin is
    /// dismantled through FbLogout. Otherwise the id and token are captured before the profile
    /// request.
    /// </summary>
    void FacebookLoginCallback(IResult result)
    {
        Log("FACEBOOK: login callback");
        if (!FB.IsLoggedIn)
        {
            FbLogout();
            return;
        }

        AccessToken aat = AccessToken.CurrentAccessToken;
        uid = aat.UserId;
        token = aat.TokenString;

        Log("FACEBOOK: info, userId:" + aat.UserId);

        // From these fields, locale later drives the language; first_name and gender are synced to
        // the server, and id builds the picture URL.
        FB.API("/me?fields=id,first_name,gender,locale,email", HttpMethod.GET,
               delegate(IGraphResult aResult)
               {
                   textData = aResult.RawResult;
                   Log("FACEBOOK: me data:" + textData);
                   // The JSON is Base64-encoded so it travels as an opaque string inside the auth
                   // request.
                   data = Convert.ToBase64String(Encoding.UTF8.GetBytes(textData));
                   var request = GetAuthRequest();
                   // With server auth enabled, OnAuthorized is left to the auth coroutine on
                   // Integration. Otherwise it is called directly.
                   if (global::Auth.IsAuthEnabled())
                   {
                       Log("IsAuthEnabled()");
                       Integration.StartCoroutine(RequestAuthCoroutine(request));
                   }
                   else
                   {
                       Log("not IsAuthEnabled()");
                       this.OnAuthorized();
                   }
               });
    }

    /// <summary>
    /// Also serves as the login failure path. It restores The.paymentService to the inherited
    /// paymentService and destroys this component. It then marks Auth ready, deactivates the
    /// integration and refreshes every login button.
    /// </summary>
    void FbLogout()
    {
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        The.paymentService = paymentService;
        Destroy(this);
        global::Auth.SetReady();
        Integration.Deactivate();
        IntegrationCallbacks.SyncAllLoginButtons();
    }

	/// <summary>
	/// Without a configured invite URL, an app request goes to the given friends' uids. A null or
	/// empty list passes null recipients, leaving the choice of recipients to the SDK dialog. With
	/// a URL, a mobile app invite is sent instead.
	/// </summary>
	public override void InviteFriends (List<FriendInfo> friendList)
    {
        Log("FACEBOOK: Invite with invite link:" + The.config.FBInviteUrl);
        
        if ( String.IsNullOrEmpty( The.config.FBInviteUrl ) )
        {
            Debug.LogWarning("FB invite link is empty, please configure link in BuildConfigMenu");
            var receivers = new List<string>();
            if (friendList != null)
            {
                foreach (var item in friendList)
                {
                    receivers.Add(item.uid);
                }
            }

            var to = receivers.Count > 0 ? receivers : null;
            FacebookDelegate<IAppRequestResult> requestCallback = appRequestCallback;
            FB.AppRequest(Localization.Get("InviteFriendText"), to, new List<object>(), null, null, string.Empty, string.Empty, requestCallback);
        }
        else
        {
            // Used only when no invite image URL is configured; it points at icon.png in the share
            // image folder.
            var imagePath = ShareFunctions.GetImageFolder() + "icon.png";
            var appLinkInvateUrl = new Uri(The.config.FBInviteUrl);
            var appLinkInvateImageUrl = string.IsNullOrEmpty(The.config.FBInviteImageUrl) ?
                new Uri(imagePath) : new Uri(The.config.FBInviteImageUrl);
            FB.Mobile.AppInvite(appLinkInvateUrl, appLinkInvateImageUrl, appRequestCallback);
        }
	}

	/// <summary>
	/// Only logs the outcome, checking in order for a null result, an error, a cancel and an empty
	/// response.
	/// </summary>
	void appRequestCallback (IResult result)
	{
        Debug.Log("FACEBOOK: appRequestCallback");
        if (result == null)
        {
            Debug.LogError("FACEBOOK: appRequestCallback  result is null");
            return;
        }

		if (!String.IsNullOrEmpty(result.Error))
		{
            Debug.LogError("FACEBOOK: appRequestCallback error:" + result.Error);
            return;
        }

        if (result.Cancelled)
        {
            Debug.LogError("FACEBOOK: appRequestCallback canceled");
            return;
        }

        if (String.IsNullOrEmpty(result.RawResult))
        {
            Debug.LogError("FACEBOOK: appRequestCallback empty response");
            return;
        }

        Debug.Log("FACEBOOK: appRequestCallback response:" + result.RawResult);
	}
    
    /// <summary>
    /// Fetches the app's score list and calls scoreCallback once for each entry whose user id
    /// equals friendId. With no matching entry the callback never runs.
    /// </summary>
    public override void FetchFriendScores(string friendId, Campaign 
        campaign, int levelIndex, Action<FriendScores> scoreCallback)
    {
        string query = "/" + FB.AppId + "/scores";
        HttpMethod method = HttpMethod.GET;
        FacebookDelegate<IGraphResult> callback = delegate(IGraphResult result)
        {
            // Expects an object whose data array holds entries with a user object (carrying id)
            // and a score.
            var table = (Hashtable)JSON.JsonDecode(result.RawResult);
            object dataArray = table["data"];

            foreach (Hashtable dataHash in (ArrayList)dataArray)
            {
                if (((Hashtable)dataHash["user"])["id"].ToString() == friendId)
                {
                    scoreCallback(new FriendScores(friendId, Convert.ToInt64(dataHash["score"].ToString())));
                }
            }
        };
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("access_token", token);

        FB.API(query, method, callback, param);
    }
    
    /// <summary>
    /// Uses the same query as FetchFriendScores, but calls scoreCallback once with every entry, in
    /// response order.
    /// </summary>
    public void FetchAllFriendsScores(Action<List<FriendScores>> scoreCallback)
    {
        string query = "/" + FB.AppId + "/scores";
        HttpMethod method = HttpMethod.GET;
        FacebookDelegate<IGraphResult> callback = delegate(IGraphResult result)
        {
            Debug.Log("Fetched friend's scores: " + result.RawResult);
            var table = (Hashtable)JSON.JsonDecode(result.RawResult);
            List<FriendScores> scoresList = new List<FriendScores>();
            object dataArray = table["data"];
            foreach (Hashtable dataHash in (ArrayList)dataArray)
            {
                var uid = ((Hashtable)dataHash["user"])["id"].ToString();
                var friendScores = new FriendScores(uid, Convert.ToInt64(dataHash["score"].ToString()));
                scoresList.Add(friendScores);
                Debug.LogError("Adding friends " + friendScores.uid + " level:" + friendScores.scores);
            }

            scoreCallback(scoresList);
        };

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("access_token", token);

        FB.API(query, method, callback, param);
    }

    /// <summary>
    /// An automatic share acts only on a Win: it publishes to the leaderboard service and, when
    /// server auth is off, also posts to Graph scores. A manual share opens the feed dialog.
    /// </summary>
    public override void CallStreamPublish(ShareObject shareObject, bool automatic)
    {
        Debug.Log("Type: " + shareObject.type);
        if (automatic)
        {
            if (shareObject.type != ShareActionTypes.Win)
            {
                return;
            }

            LeaderboardAchievementService.PublishScore (
                The.levelAbstract.Campaign.ToString(),
                The.levelAbstract.Index,
                ProgressLogic.GetLeaderboardScore());

            // With server auth enabled, Graph score posting is skipped entirely.
            if (global::Auth.IsAuthEnabled()) 
            {
                return;
            }

            // The player's own entry is looked up. Example: a stored score of 12 with IndexTotal
            // 15 posts 15, while IndexTotal 10 posts nothing. With no stored entry the callback
            // never fires, so nothing is posted.
            FetchFriendScores (uid, Campaign.None, 0,
            delegate(FriendScores score)
            {
                if (The.levelAbstract.IndexTotal > score.scores)
                {
                    string query = "/me/scores";
                    HttpMethod method = HttpMethod.POST;
                    FacebookDelegate<IGraphResult> callback = delegate(IGraphResult result)
                    {
                        Debug.Log("Finished posting scores: " + result.RawResult);
                    };
                    var param = new Dictionary<string, string> {
                        { "score", The.levelAbstract.IndexTotal.ToString() }
                    };
                    
                    FB.API(query, method, callback, param);
                }
            });
        }
        else
        {
            // The title fills both the link name and caption, the message becomes the description,
            // and imageHref is the shared link.
            FB.FeedShare(
                uid,
                new Uri(shareObject.imageHref),
                shareObject.title,
                shareObject.title,
                shareObject.message,
                new Uri(shareObject.imageUrl),
                string.Empty
                );
        }
    }
    #endregion
    #region Overridden 2
    /// <summary>
    /// On a first login it starts online saves, may grant a bonus and stores AuthorizationInfo, so
    /// later logins take the else branch. It then sets the language, syncs the profile and friends,
    /// and without server auth builds local friend progress from Graph scores.
    /// </summary>
    public override void OnAuthorized()
	{
        base.OnAuthorized();
        if (!HasBeenLoggedIn())
        {
            OnlineSaves.InitSystemCoroutine();
            if (The.config.HasFlag(Flag.LOCAL_BONUSES))
            {
                Bonuses.GrantChainedBonusIfAvailable();
            }
            AuthorizationInfo info = new AuthorizationInfo(uid, "FACEBOOK");
            SetAuthorizationInfo(info.Serialize());
        }
        else if (The.config.HasFlag(Flag.LOCAL_BONUSES))
        {
            OnlineSaves.InitSystemCoroutine();
            Bonuses.GrantChainedBonusIfAvailable();
        }

        Debug.Log("----------- userData:"+ textData);

        var userData = (Hashtable)JSON.JsonDecode(textData);

        Debug.Log("----------- userData hashtable:" + userData);

        // The /me locale is tried first, falling back to the configured default language.
        LanguageUtils.TrySetLanguage(userData["locale"] as string, The.config.defaultLanguage);
        userData["name"] = userData["first_name"];

        // Runs after TrySetLanguage, so the language sent is the one just chosen. The picture
        // comes from the Graph API at 300x300.
        Server.SendPostRequest(
            Friends.CreateSyncMyInfoRequest(userData["first_name"] as string, "https://graph.facebook.com/" + userData["id"] + "/picture?type=large&width=300&height=300" , userData["gender"] as string, 0, The.languageSetup.CurrentLanguage.ToString() ), 
                                 www => {
            Debug.Log("Sync my info done");
        });
        Debug.Log ("Requesting friends...");
        // /me/friends
        FB.API("/me/friends?fields=id,first_name,name,installed", HttpMethod.GET, result =>
        {
                Debug.Log("Friends received:" + result.RawResult);
                
                var friends = new List<AbstractRequest>();
                var table = (Hashtable)JSON.JsonDecode(result.RawResult);
                ArrayList dataArray = (ArrayList)table["data"];
                // Only entries carrying an installed field are kept as friends to sync.
                foreach (Hashtable dataHash in dataArray)
                {
                    if (dataHash.ContainsKey("installed"))
                    {
                        Debug.Log("Added:" + (string)dataHash["first_name"]);
                        friends.Add(
                            new SyncFriend(
                                (string)dataHash["id"],
                                (string)dataHash["first_name"],
                                "https://graph.facebook.com/" + dataHash["id"] + "/picture?type=large&width=300&height=300", 
                                string.Empty, 
                                null)
                        );
                    }
                }
                Debug.Log("Will sync " + friends.Count + " friends");
                // The server's returned friend list replaces the local one; a failure is only
                // logged.
                Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null), friends, request =>
                {
                    Debug.Log("Sync my friends done: " + request.www.ResponseText());
                    var response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
                    Friends.UpdateFriends(response.friends);
                }, request =>
                {
                    Debug.Log("SyncFriendsRequest Failed");
                });

                // Without a current server auth, a local friend list is built from Graph data,
                // starting at level 0, and then raised from the scores.
                if (global::Auth.currentAuth == null)
                {
                    var partnerFriends = new List<FriendInfo>();

                    foreach (SyncFriend friend in friends)
                    {
                        FriendInfo info = new FriendInfo();
                        info.uid = friend.uid;
                        info.name = friend.name;
                        info.lastName = friend.lastName;
                        info.photo = friend.photo;
                        SetLevelProgress(info, 0);
                        partnerFriends.Add(info);
                    }
                    
                    Friends.UpdateFriends(partnerFriends);

                    
                    // Keyed by uid, so a duplicate uid keeps the last friend. Example: scores for
                    // friend A (7) and an unknown uid X give A level 7, and only A goes to
                    // AddFriends.
                    var friendsMap = new Dictionary<string, FriendInfo>();
                    foreach (var friend in partnerFriends)
                    {
                        friendsMap[friend.uid] = friend;
                    }
                    FetchAllFriendsScores (list =>
                    {
                        var friendScores = new List<FriendInfo>();
                        foreach (var item in list)
                        {
                            FriendInfo friend;
                            if (friendsMap.TryGetValue(item.uid, out friend))
                            {
                                // The long score is narrowed to int and treated as a global level
                                // number.
                                SetLevelProgress(friend, (int)item.scores);
                                friendScores.Add(friend);
                            }
                        }
                        Friends.AddFriends(friendScores);
                    });
                }
        }, null);
    }

    void Log(string message)
    {
        if (debugMessge)
        {
            UnityEngine.Debug.Log(message);
        }
    }
    #endregion
}
