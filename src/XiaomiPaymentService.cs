/*
 * Xiaomi payment service: authorization completes locally after a delay using the uid stored by
 * XiaomiLoader, purchases go to the Java adapter by enum name and come back by the same name, and
 * a friends JSON is synced with the server and, without a current auth, applied locally at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class XiaomiPaymentService : StandalonePaymentService
{
	private const string SDK_JAVA_CLASS = "com.dalderio.xiaomi.XiaomiAdapter";

	public override AuthRequest GetAuthRequest()
	{
		return null;
	}

	public override void Auth(string userID)
	{
		StartCoroutine(FakeAuth());
	}

	public override void Init(string userid)
	{
		base.Init(userid);
		// Uses the uid stored from XiaomiLoader's login reply.
		Auth(XiaomiLoader.uid);
	}

	public void OnFriendsReceived(string friendsJson)
	{
		Debug.Log("Friends received:" + friendsJson);
		Hashtable hashtable = (Hashtable)JSON.JsonDecode(friendsJson);
		List<AbstractRequest> list = new List<AbstractRequest>();
		// Each entry under app_friends needs user_id, nickname and profile_image_url strings; no
		// last name is given, so it is sent empty.
		ArrayList arrayList = (ArrayList)hashtable["app_friends"];
		foreach (Hashtable item in arrayList)
		{
			list.Add(new SyncFriend((string)item["user_id"], (string)item["nickname"], (string)item["profile_image_url"], string.Empty, null));
		}
		Debug.Log("Will sync " + list.Count + " friends");
		// On success the server's friend list replaces the local one; a failure is only logged.
		Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null), list, delegate(WWWRequest request)
		{
			Debug.Log("Sync my friends done");
			GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
			Friends.UpdateFriends(response.friends);
		}, delegate
		{
			Debug.Log("SyncFriendsRequest Failed");
		});
		// Without a current auth the same friends are applied locally right away; every list
		// element is a SyncFriend, so the foreach cast holds.
		if (global::Auth.currentAuth == null)
		{
			List<FriendInfo> friends = new List<FriendInfo>();
			foreach (SyncFriend syncFriend in list)
			{
				FriendInfo friendInfo = new FriendInfo();
				friendInfo.uid = syncFriend.uid;
				friendInfo.name = syncFriend.name;
				friendInfo.lastName = syncFriend.lastName;
				friendInfo.photo = syncFriend.photo;
				friends.Add(friendInfo);
			}
			Friends.UpdateFriends(friends);
		}
	}

	private void OnQuit(string tmp)
	{
		Application.Quit();
	}

	private static void CallSdkApi(string apiName, params object[] args)
	{
		Debug.Log("Unity3D " + apiName + " calling...");
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.dalderio.xiaomi.XiaomiAdapter"))
		{
			androidJavaClass.CallStatic(apiName, args);
		}
	}

	private IEnumerator FakeAuth()
	{
		yield return new WaitForSeconds(0.1f);
		global::Auth.SetReady();
		Integration.OnAuthorizationSuccessSaveReady();
		OnAuthorized();
	}

	public override void InviteFriends(List<FriendInfo> friendList)
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override string GetPartnerName()
	{
		return "xiaomi";
	}

	public override void OverwriteUserId(string userid)
	{
	}

	public override void Purchase(PurchaseKind type)
	{
		CallSdkApi("purchase", type.ToString());
	}

	public void OnPurchase(string productCode)
	{
		Debug.Log("Purchase OK: " + productCode);
		// The product code must match a PurchaseKind name exactly, matching what Purchase sends;
		// anything else makes Enum.Parse throw.
		PurchaseKind purchaseKind = (PurchaseKind)Enum.Parse(typeof(PurchaseKind), productCode);
		// The purchase is recorded with zero and empty strings for the remaining details, with its
		// value looked up from the kind.
		Payments.PurchaseMade(purchaseKind, 0, Payments.GetItemValue(purchaseKind), string.Empty, string.Empty, string.Empty);
	}

	public override void OnFirstRun()
	{
	}

	public override void SyncFriends(string syncData)
	{
	}

	public override Language GetDefaultLanguage()
	{
		return Language.Chinese;
	}

	public override string GetClientId()
	{
		// The client id is the device identifier, not the Xiaomi uid.
		return DeviceUniqueIdentifier.Get();
	}

	public override void ParseParams(string userid = "")
	{
	}
}
