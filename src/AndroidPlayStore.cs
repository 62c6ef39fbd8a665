/*
 * Picks an Android login path from a config flag. With the flag set, it starts the
 * leaderboard/achievement service and, once that reports back in OnSocialReady, sends a device
 * auth request built from the service's user id. Without the flag, it reports save-ready and
 * authorized at once, then fetches the Google advertising id in the background. That id becomes
 * the client and statistics id, and it is used for a server login unless a partner login already
 * exists. userId is shared state: it is null until one of these callbacks sets it.
 */
using System;
using System.Collections;
using UnityEngine;

public class AndroidPlayStore : UnibillPurchaseService
{
    private string userId;

    // ================================================================================================================
    public override void Auth(string userID)
    {
        Debug.Log("AndroidPlayStore auth");

        // With the flag set, nothing is marked ready here; readiness waits for OnSocialReady.
        if (The.config.HasFlag(Flag.AUTHORIZE_BY_GOOGLE))
        {
            LeaderboardAchievementService.Init(OnSocialReady);
        }

        else
        {
            // Save-ready and authorized are signalled before the ad id is known, so the player is
            // not held up by the ad id lookup.
            Integration.OnAuthorizationSuccessSaveReady();
            OnAuthorized();

            // Runs asynchronously; AuthorizeWithGoogleAdId receives the id later.
            FCMBridge.GetGoogleAdId(AuthorizeWithGoogleAdId);            
        }
    }

    public void AuthorizeWithGoogleAdId(string googleAdId)
    {
        // Overwrites any id from the social path, so GetClientId returns the ad id from now on.
        userId = googleAdId;
        StatisticCollector.SetUserId(userId);

        // A partner login takes priority, so the ad-id login is skipped when one exists.
        if (!global::Auth.HasLogedInWithPartner())
        {
            StartCoroutine(GoogleAdIdAuthCoroutine(googleAdId));
        }
    }

    // ================================================================================================================
    public override string GetClientId()
    {
        return userId;
    }

    // ================================================================================================================
    private IEnumerator GoogleAdIdAuthCoroutine(string googleAdId)
    {
        // Yielding on the nested coroutine makes OnlineSaves.Reinit wait until the auth request
        // has finished.
        yield return StartCoroutine(RequestAuthCoroutine(new AuthRequest(googleAdId, "googleadid")));
        OnlineSaves.Reinit();
    }

    // ================================================================================================================
    public override bool EnabledLeaderboards()
    {
        return LeaderboardAchievementService.IsAuthenticated();
    }

    public override void ShowLeaderboard(Campaign campaign, int levelIndex)
    {
        // The leaderboard id is looked up by the campaign name and the level index.
        LeaderboardAchievementService.ShowLeaderboard(LeaderboardAchievementService.instance.GetLeaderboardId(campaign.ToString(), levelIndex));
    }

    public override void CallStreamPublish(ShareObject shareObject, bool automatic)
    {
        // Only Win shares post a score; every other share type does nothing here.
        if (shareObject.type == ShareActionTypes.Win)
        {
            LeaderboardAchievementService.PublishScore(The.levelAbstract.Campaign.ToString(), The.levelAbstract.Index, ProgressLogic.GetLeaderboardScore());
        }
    }

    public override bool CanLoginWithGoogle()
    {
        return false;
    }

    private void OnSocialReady(bool success)
    {
        if (success)
        {
            // The service's user id becomes the client id before the request is built, because
            // GetAuthRequest reads userId.
            userId = LeaderboardAchievementService.GetUserId();
            StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
        }
        else
        {
            // On failure no server auth is attempted, but auth is still marked ready so waiting
            // code can go on.
            global::Auth.SetReady();
        }
    }

    /// <summary>
    /// Returns null when auth is disabled or the social service is not signed in; otherwise it
    /// builds an ANDROID device request from userId.
    /// </summary>
    public override AuthRequest GetAuthRequest()
    {
        if (!global::Auth.IsAuthEnabled())
        {
            return null;
        }

        if (!LeaderboardAchievementService.IsAuthenticated())
        {
            return null;
        }

        return new DeviceAuthRequest(userId, "ANDROID", string.Empty);
    }
}
