/*
 * Partner service that logs in by device. Its auth request carries only the partner name, and
 * other-partner login, Facebook login and invites are all turned off. On authorization it starts
 * online saves and stores the auth info in prefs. If platform authentication fails, it puts the
 * inherited paymentService back as the active service, destroys itself and refreshes the login
 * buttons.
 */
using System.Collections.Generic;

using UnityEngine;


internal class AmazonPaymentService : ProxyPaymentService {

	private bool isServiceReady = false;
	
	public override void Init(string userid) {
		base.Init(userid);
		Debug.Log("Initializing amazon payments...");
	}
	
	public override bool CanLoginWith(PartnerKind kind) {
		return false;
	}

	public override bool CanLoginWithFacebook() {
		return false;
	}

	/// <summary>
	/// On success, server auth runs with an empty user id.
	/// </summary>
	private void AuthenticationCallback(bool authenticated) {
		if(authenticated) {
			Auth(string.Empty);
		}
		else{
			Debug.Log("Not authenticated by amazon");
			DeactivateIntegration();
		}
	}
	
	void DeactivateIntegration() {
		The.paymentService = paymentService;
		Destroy(this);
		IntegrationCallbacks.SyncAllLoginButtons();
	}
	
	public override void OnAuthorized() {
		base.OnAuthorized();
		OnlineSaves.InitSystemCoroutine();
		AuthorizationInfo info = new AuthorizationInfo(string.Empty, "AMAZON");
		SetAuthorizationInfo(info.Serialize());
	}

	protected void SetAuthorizationInfo(string data) {
		Prefs.SetString(PrefsKind.auth_info, data);
		Prefs.Save();
	}
	
	/// <summary>
	/// Sends a friends sync with null data and an empty extra-request list. On success the decoded
	/// list replaces the stored friends; a failure is only logged.
	/// </summary>
	private void FriendsReceivedCallback(bool b) {
		List<AbstractRequest> requests = new List<AbstractRequest>();
		Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null), requests,
			delegate(WWWRequest request) {
				Debug.Log("Sync my friends done: " + request.www.ResponseText());
				GetFriendsResponse resp = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
				Friends.UpdateFriends(resp.friends);
			},
			delegate(WWWRequest request) {
				Debug.Log("SyncFriendsRequest Failed");
			}
		);
	}

	public override AuthRequest GetAuthRequest() {
		return new DeviceAuthRequest(string.Empty, "AMAZON", string.Empty);
	}

	public override void InviteFriends(List<FriendInfo> friendList) {
	}

	public override bool CanInvite(string uid) {
		return false;
	}

	public override string GetPartnerName() {
		return "AMAZON";
	}

	public override void SyncFriends(string syncData) {
	}

	public override string GetClientId() {
		return string.Empty;
	}
}
