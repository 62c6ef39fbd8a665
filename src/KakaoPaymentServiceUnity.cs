/*
 * Connects the payment and auth service to an Android Java SDK class through static
 * AndroidJavaClass calls. Init passes this GameObject's name to the SDK and then asks it to log
 * in. OnLogin and OnMessagesBlocked take string arguments from outside this class. OnLogin parses
 * the user JSON, stores the id and nickname, and starts the auth coroutine with a device request
 * built from that id. A static blocked-messages flag is shared by all instances and reported to
 * onChangeBlockedMessagesState listeners.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class KakaoPaymentServiceUnity : KakaoPaymentService
{
	private const string SDK_JAVA_CLASS = "com.dalderio.kakao.KakaoAdapter";

	public static event Action onChangeBlockedMessagesState;

	private static bool messagesBlocked;

	private string userId = string.Empty;

	public override void Init(string userid)
	{
		base.Init(userid);
		CallSdkApi("init", gameObject.name);
		Auth(userid);
	}

	public override void Auth(string userID)
	{
		// The userID argument is not used; the id arrives later in OnLogin.
		CallSdkApi("login");
	}

	private void OnLogin(string userJson)
	{
		JsonObject user = JsonObject.Parse(userJson);
		userId = user.GetString("userId");
		playerName = user.GetString("nickname");
		StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
	}

	private void OnMessagesBlocked(string blocked)
	{
		// Only the exact string "true" blocks messages; any other value, null included, unblocks
		// them.
		messagesBlocked = blocked == "true";
		if (onChangeBlockedMessagesState != null)
		{
			onChangeBlockedMessagesState();
		}
	}

	public override AuthRequest GetAuthRequest()
	{
		return new DeviceAuthRequest(userId, "KAKAO", string.Empty);
	}

	public override void OnAuthorized()
	{
		base.OnAuthorized();
		Prefs.SetString(PrefsKind.auth_info, new AuthorizationInfo(userId, "KAKAO").Serialize());
		Prefs.Save();
	}

	public override string GetClientId()
	{
		return userId;
	}

	public override string GetPartnerName()
	{
		return "KAKAO";
	}

	public override void OverwriteUserId(string userid)
	{
		userId = userid;
	}

	public override void InviteFriends(List<FriendInfo> friendList)
	{
		foreach (FriendInfo friend in friendList)
		{
			CallSdkApi("invite", friend.uid);
		}
	}

	public override bool CanLoginWithKakao()
	{
		return false;
	}

	public void OnEventButtonPressed()
	{
		CallSdkApi("showEvents");
	}

	public void OnToastButtonPressed()
	{
		CallSdkApi("showToast");
	}

	public static bool MessagesEnabledByKakao()
	{
		return !messagesBlocked;
	}

	public static void ToggleMessagesEnabled()
	{
		// Sends the flipped state to the SDK; the local flag changes only when OnMessagesBlocked
		// reports back.
		CallSdkApi("setMessagesBlocked", !messagesBlocked);
	}

	public static void CallSdkApiAvocado(string eventName, params string[] args)
	{
		if (The.config.HasFlag(Flag.AvocadoSupport))
		{
			CallSdkApi("avocado", eventName, args);
		}
	}

	private static void CallSdkApi(string apiName, params object[] args)
	{
		using (AndroidJavaClass sdk = new AndroidJavaClass(SDK_JAVA_CLASS))
		{
			sdk.CallStatic(apiName, args);
		}
	}
}
