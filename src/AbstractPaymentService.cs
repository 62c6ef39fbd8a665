/*
 * Base component for partner-specific payment and social services. It logs in against the server,
 * builds the currency-pack lists from the partner price config, and gives default answers for
 * login options, sharing, gifts and leaderboards that subclasses override. RequestAuthCoroutine
 * posts an AuthRequest, decodes a LoginToken into the global Auth state, then runs OnAuthorized,
 * push registration and special events. RequestAuthCoroutineCheckError decides whether a server
 * error ends that flow, and leaves the loginCredintialsWrong flag for a later successful run. The
 * pack lists stay null until Init or InitRubiesForSell runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using HTTP;

public abstract class AbstractPaymentService : MonoBehaviour {

	/// <summary>
	/// Both arrays stay null until InitRubiesForSell runs, so the two pack getters return null
	/// before Init.
	/// </summary>
	private PurchaseKind[] rubiesForSell = null;
	private PurchaseKind[] allRubies = null;

	/// <summary>
	/// RequestAuthCoroutineCheckError sets this on a wrong-credentials error, and that run of the
	/// coroutine then stops. The next first-attempt success reads and clears it, then reports a
	/// login failure instead of marking saves ready.
	/// </summary>
	private bool loginCredintialsWrong = false;

	public virtual PartnerKind GetCurrentPartnerKind() {
		return The.partnerSetup.partner;
	}

	// Create AbstractRequest with any AccessToken or OAuthCode
	public abstract AuthRequest GetAuthRequest();

	public abstract void Auth(string userID);

	/// <summary>
	/// Overrides must call base.Init, or the pack lists are never filled.
	/// </summary>
	public virtual void Init(string userid) {
		InitRubiesForSell();
	}

	public virtual void Logout() {
		Debug.Log("Logout from current social integration in Abstract service");
	}

	public virtual bool CanPlay() {
		return true;
	}

	/// <summary>
	/// Makes one attempt first, then retries without end. Offline or failed states call
	/// Auth.SetReady so waiting code is released while retries go on. A null encoded request means
	/// there is nothing to send: Auth is marked ready and the coroutine ends.
	/// </summary>
	public IEnumerator RequestAuthCoroutine(AuthRequest request) {
		Debug.Log("RequestAuthCoroutine: " + GetType());
		yield return new WaitForSeconds(0.1f);
		WWWRequest authRequest = WWWRequestEncoder.EncodeRequestWWWPost(request);
		if (authRequest == null) {
			global::Auth.SetReady();
			Debug.Log("Auth = null, Auth.SetReady() is true");
			yield break;
		}
		Debug.Log("Auth was not null, continuing RequestAuthCoroutine");
		yield return StartCoroutine(authRequest.WaitForResponse());
		LoginToken resp = null;
		// A transport failure is rethrown as a plain Exception. The generic catch handles it by
		// clearing wwwGlobalFallback, and resp stays null, which leads into the retry loop.
		try {
			if (authRequest.exception != null)
				throw new Exception("Connection problems: " + authRequest.exception);
			resp = WWWRequestEncoder.DecodeResponse<LoginToken>(authRequest, LoginToken.Deserialize);
		} catch(ErrorException ex) {
			Debug.LogWarning(Time.time + ": Error" + ex);
			StatisticCollector.Error(LogType.Error, ex.error, "RequestAuthCoroutine", true);
			// The check returns false only for "Signature is wrong". In that case Auth is marked
			// ready here and the null resp sends control into the retry loop.
			if (this.RequestAuthCoroutineCheckError(request, ex)) {
				yield break;
			} 
			global::Auth.SetReady();
		} catch (Exception ex) {
			Debug.LogError("Error while connecting:" + ex);
			Request.wwwGlobalFallback = false;
		}
		// The first attempt failed. When there is no network, Auth is released at once instead of
		// after the first retry.
		if (resp == null) {
			if (Application.internetReachability == NetworkReachability.NotReachable)
				global::Auth.SetReady();
			yield return new WaitForSeconds(1);
		// retry-loop if failed
			while (true) {
				authRequest = WWWRequestEncoder.EncodeRequestWWWPost(request);
				yield return StartCoroutine(authRequest.WaitForResponse());
				if (authRequest.exception != null) {
					global::Auth.SetReady();
					yield return new WaitForSeconds(60);
					continue;
				}
				try {
					resp = WWWRequestEncoder.DecodeResponse<LoginToken>(authRequest, LoginToken.Deserialize);
				} catch(ErrorException ex) {
					if (this.RequestAuthCoroutineCheckError(request, ex))
						yield break;
				}
				if (resp != null) {
					// Retry success does the same setup as a first-attempt success. It skips the
					// wrong-credentials check and migrates stars before ProcessSpecialEvents
					// instead of after.
					global::Auth.currentAuth = new AuthData(resp.loginToken);
					global::Auth.loginData = new LoginData(resp);
					if (AllLevels.instance != null)
						AllLevels.instance.OnConnectedToServer();
					Integration.OnAuthorizationSuccessSaveReady();
					OnAuthorized();
					FCMBridge.Register();
					if (The.progress != null) {
						Debug.Log("Migrate stars from OnAuthorized() 2");
						The.progress.MigrateStars();
					}
					Integration.instance.ProcessSpecialEvents();
					yield break;
				} 
				global::Auth.SetReady();
				yield return new WaitForSeconds(60);
			}
		} else {
			global::Auth.currentAuth = new AuthData(resp.loginToken);
			global::Auth.loginData = new LoginData(resp);
			if (AllLevels.instance != null)
				AllLevels.instance.OnConnectedToServer();
			if (loginCredintialsWrong) {
				loginCredintialsWrong = false;
				IntegrationCallbacks.OnLoginFailed("LoginCredentialsWrong");
			} else {
				Integration.OnAuthorizationSuccessSaveReady();
			}
			OnAuthorized();
			FCMBridge.Register();
			Integration.instance.ProcessSpecialEvents();

			if (The.progress != null) {
				Debug.Log("Migrate stars from OnAuthorized()");
				The.progress.MigrateStars();
			}
		}
	}

	/// <summary>
	/// Returns true when the auth coroutine should stop. Wrong-credential errors clear the stored
	/// login and password in prefs and in the request itself, so no retry reuses them. Those two
	/// cases do not call Auth.SetReady.
	/// </summary>
	private bool RequestAuthCoroutineCheckError(AuthRequest request, ErrorException ex) {
		switch (ex.error) {
		case "TooManyDevices":
		case "AuthenticationException":
			IntegrationCallbacks.OnConnectionFailed(ex.error);
			global::Auth.SetReady();
			return true;
		case "InvalidArguments":
		case "LoginCredentialsWrong":
			Prefs.DeleteKey(PrefsKind.login);
			Prefs.DeleteKey(PrefsKind.password);
			request.email = string.Empty;
			request.password = string.Empty;
			IntegrationCallbacks.OnLoginFailed(ex.error);
			if (ex.error == "LoginCredentialsWrong")
				loginCredintialsWrong = true;
			return true;
		case "Signature is wrong":
			Request.wwwGlobalFallback = false;
			IntegrationCallbacks.OnConnectionFailed(ex.error);
			break;
		default:
			IntegrationCallbacks.OnConnectionFailed(ex.error);
			global::Auth.SetReady();
			return true;
		}
		return false;
	}

	public abstract void OnAuthorized();
	public abstract Language GetDefaultLanguage();
	public abstract string GetClientId();

	public virtual void NotifyWhenLivesFull(bool onlyWhenEmpty) {}

	public virtual void ShowLeaderboard (Campaign campaign, int levelIndex) {
		// The id is the upper-cased campaign name plus the level index: a campaign named Main at
		// index 3 gives LEAD_MAIN3.
		string leaderboardId = "LEAD_"+campaign.ToString().ToUpper() + levelIndex;
		Debug.Log("Abstract payment service! Leaderboard " + leaderboardId + string.Empty);
	}

	public virtual void FetchFriendScores (string uid, Campaign campaign, int levelIndex, Action<FriendScores> scoreCallback) { }

	public virtual int FetchFriendScores(string uid, Campaign campaign, int levelIndex) { return 0; }

	public virtual string GetClientIdToDisplay() {
		return GetClientId();
	}

	/// <summary>
	/// Returns the playerName field, which is empty until something assigns it.
	/// </summary>
	public string GetClientName() {
		return playerName;
	}

	public virtual string GetItemPrice(PurchaseKind type) {
		// The "0,0" pattern groups thousands and pads to two digits: 1500 becomes "1,500"
		// (separator per culture) and 5 becomes "05". The result is placed into the localized item
		// template.
		return string.Format(Localization.Get("msa_item_name_template"), string.Format("{0:0,0}", Payments.GetItemPriceFloat(type)));
	}

	public virtual float GetItemPriceReal(PurchaseKind type) {
		return Payments.GetItemPriceFloat(type);
	}

	public virtual bool IsFriendsSupported() {
		return The.partnerSetup.currentPartnerConfig.isFriendsSupported;
	}

	public virtual void ReportCampaignCompleted(Campaign campaign) {
	}

	public virtual bool AllowOffline() {
		return true;
	}

	public PurchaseKind[] ListAvailableForSellRubiesPacks() {
		return rubiesForSell;
	}

	public PurchaseKind[] GetAllRubiesPacks() {
		return allRubies;
	}
	
	/// <summary>
	/// The subscription, premium and no-ads kinds are left out. Every other priced kind goes into
	/// the full list, and only those whose price is not hidden go into the for-sale list. Order
	/// follows the price dictionary's enumeration.
	/// </summary>
	internal void InitRubiesForSell() {
		List<PurchaseKind> forSell = new List<PurchaseKind>();
		List<PurchaseKind> all = new List<PurchaseKind>();
		foreach (KeyValuePair<PurchaseKind, ItemPrice> pair in The.partnerSetup.currentPartnerConfig.prices) {
			if (pair.Key != PurchaseKind.premium_account_subscription &&  pair.Key != PurchaseKind.premium_account && pair.Key != PurchaseKind.no_ads) {
				all.Add(pair.Key);
				if (!pair.Value.hidden)
					forSell.Add(pair.Key);
			}
		} 
		rubiesForSell = forSell.ToArray();
		allRubies = all.ToArray();
	}

	public virtual string GetPartnerUrl() {
		return LanguageUtils.GetFullUrlWithLanguage();
	}

	public virtual string GetItemPriceLocalized(PurchaseKind kind) {
		return GetItemPrice(kind);
	}

	public virtual string GetCurrencySymbol() {
		return "\u20ac";
	}

	/// <summary>
	/// Offline, auth gives up after 1 second; otherwise it waits 8.
	/// </summary>
	public virtual float GetAuthTimeout() {
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return 1;
		return 8;
	}

	public virtual bool CanLoginWithFacebook() {
		return The.partnerSetup.currentPartnerConfig.canLoginWithFb;
	}

	public virtual bool CanLoginWithOk() {
		return The.partnerSetup.currentPartnerConfig.canLoginWithOk;
	}

	public virtual bool CanLoginWithGoogle() {
		return The.partnerSetup.currentPartnerConfig.canLoginWithGoogle;
	}

	public virtual bool CanLoginWithKakao() {
		return The.partnerSetup.currentPartnerConfig.canLoginWithKakao;
	}

	public virtual bool CanShare() {
		return The.partnerSetup.currentPartnerConfig.canShare;
	}

	public virtual bool AutoShare() {
		return The.partnerSetup.currentPartnerConfig.autoShare;
	}

	public virtual bool EnabledLeaderboards() {
		return The.partnerSetup.currentPartnerConfig.enabledLeaderboards;
	}

	/// <summary>
	/// Newlines become " \r\n" before URL-escaping. Title, message, partner URL and image URL are
	/// then escaped and placed in the share page's query parameters.
	/// </summary>
	public virtual void CallStreamPublish(ShareObject shareObject, bool automatic) {
		string imageUrl = shareObject.imageUrl;
		string partnerUrl = GetPartnerUrl();
		string text = WWW.EscapeURL(shareObject.message.Replace("\n", " \r\n"));
		string caption = WWW.EscapeURL(shareObject.title.Replace("\n", " \r\n"));
		imageUrl = WWW.EscapeURL(imageUrl);
		partnerUrl = WWW.EscapeURL(partnerUrl);
		string finalUrl = "http://www.facebook.com/sharer.php?m2w&s=100&p[title]=" + caption + "&p[summary]="+text+"&p[url]="+partnerUrl+"&p[images][0]="+imageUrl;
		Utils.OpenUrl(finalUrl, 723, 325, false);
	}

	/// <summary>
	/// Shares only the escaped partner URL.
	/// </summary>
	public void CallStreamPublish() {
		string partnerUrl = GetPartnerUrl();
		partnerUrl = WWW.EscapeURL(partnerUrl);
		string finalUrl = "http://www.facebook.com/sharer.php?u=" + partnerUrl;
		Utils.OpenUrl(finalUrl, 723, 325, false);
	}

	public virtual void ProcessGift(GiftResponse giftResponse) {}

	public virtual void NotifyRequestType(List<FriendInfo> friends, GiftType giftType, string data, Action<FriendInfo> successAction) {}

	/// <summary>
	/// Default has nothing to unregister and reports success at once.
	/// </summary>
	public virtual void Unregister(Action successAction) {
		successAction();	
	}

	/// <summary>
	/// Only friends that pass CanRequest are sent, and each is flagged DenyRequest. The server
	/// reply replaces the friends list when it arrives, while the popup and onRequestCompleted run
	/// right away. The popup choice counts all passed friends, not only those sent.
	/// </summary>
	public virtual void GiveGiftRequest(List<FriendInfo> friends, GiftType giftType, string data, bool notifyPaymentService, Action onRequestCompleted) {
		List<FriendInfo> areSent = new List<FriendInfo>();
		foreach (FriendInfo info in friends) {
			if (info.CanRequest(giftType)) {
				info.DenyRequest = true;
				areSent.Add(info);
			}
		}
		Server.SendPostRequest(GiftRequest.GetGiftRequest(areSent, giftType, string.Empty, data), (request) => {
			GetFriendsResponse resp = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
			Friends.UpdateFriends(resp.friends);
		});
		// Two or more friends get the multiple-gift popup. A single GIFT shows the requested popup
		// when its prefab exists; any other case shows the sent popup.
		if (friends.Count > 1)
			MultipleGiftSentPopup.ShowPopup();
		else if (giftType == GiftType.GIFT && PrefabLibrary.PopupExists(typeof(GiftRequestedPopup)))
			GiftRequestedPopup.ShowPopup();
		else
			GiftSentPopup.ShowPopup();
		Debug.Log("onRequestCompleted");
		if (onRequestCompleted != null)
			onRequestCompleted();
	}

	public abstract void InviteFriends(List<FriendInfo> friendList);
	public abstract string GetPartnerName();

	public abstract void OverwriteUserId(string userid);

	public virtual List<FriendInfo> GetInvitableFriends() {
		return null;
	}

	public virtual bool CanInvite(string uid) {
		return true;
	}
	public virtual bool CanLoginWith(PartnerKind kind) {
		return The.config.supportedPartnersSet.Contains(kind);
	}

	public virtual bool CanLogout() {
		return false;
	}

	internal string playerName = string.Empty;

	public abstract void Purchase(PurchaseKind type);
	public abstract void OnFirstRun();

	public abstract void SyncFriends(string syncData);

	public virtual bool CanUnregister() {
		return false;
	}

	public abstract void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime);

	public abstract void ParseParams(string userid = "");

	public abstract void IncomeTimerEnded(WealthType wealthType);
}
