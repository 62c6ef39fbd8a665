/*
 * Keeps the static friend list, the pending gifts and a list of friend uids, and routes gift
 * sends, requests and answers to the payment service or the server. Replacing or adding friends
 * calls IntegrationCallbacks.OnFriendsReceived. Answering a gift request replaces the whole list
 * with the server's reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Friends
{
	public static List<GiftResponse> currentGifts = new List<GiftResponse>();
	private static List<FriendInfo> friends = new List<FriendInfo>();
	private static List<string> friendsKeys = new List<string>();

	public static bool IsFriendsSupported()
	{
		return Payments.PaymentServiceExists() && The.paymentService.IsFriendsSupported();
	}

	public static void UpdateFriends(List<FriendInfo> list)
	{
		if (list == null)
			return;
		// A copy is stored so later changes to the caller's list do not affect it; a null list
		// keeps the current one.
		friends = new List<FriendInfo>(list);
		IntegrationCallbacks.OnFriendsReceived();
	}

	public static void AddFriends(List<FriendInfo> list)
	{
		foreach (FriendInfo friend in list)
		{
			// An existing entry with the same uid is replaced, and the new one goes to the end.
			friends.RemoveAll(f => f.uid == friend.uid);
			friends.Add(friend);
		}
		IntegrationCallbacks.OnFriendsReceived();
	}

	public static List<FriendInfo> GetFriends()
	{
		// Returns the live list, not a copy.
		return friends;
	}

	public static int GetFriendsCount()
	{
		return friends.Count;
	}

	public static FriendInfo GetFriendInfo(string uid)
	{
		return friends.Find(f => f.uid == uid);
	}

	public static bool FriendExists(string uid)
	{
		return GetFriendInfo(uid) != null;
	}

	public static FriendInfo GetMyInfo()
	{
		if (!Payments.PaymentServiceExists())
			return null;
		return new FriendInfo { uid = Auth.GetClientUid(), name = The.paymentService.GetClientName() };
	}

	public static bool CanRequest(GiftType giftType)
	{
		return friends.Exists(f => f.CanRequest(giftType));
	}

	public static Dictionary<string, FriendInfo> GetFriendsCanRequest(GiftType giftType, bool all)
	{
		Dictionary<string, FriendInfo> result = new Dictionary<string, FriendInfo>();
		// When all is true, every friend is included; for a duplicate uid, the later entry wins.
		foreach (FriendInfo friend in friends)
			if (all || friend.CanRequest(giftType))
				result[friend.uid] = friend;
		return result;
	}

	public static int GetGiftableFriendsCount()
	{
		return friends.FindAll(f => f.CanRequest(GiftType.LIFE)).Count;
	}

	public static int GetDelayTillNextRequest(GiftType giftType)
	{
		long next = long.MaxValue;
		// Friends who can already be asked count as zero delay; the others count the milliseconds
		// until their nextRequest.
		foreach (FriendInfo friend in friends)
			next = Math.Min(next, friend.CanRequest(giftType) ? 0 : friend.nextRequest - Utils.UnixTimeMillis());
		// Converted to whole seconds and clamped at 0: a nearest request 4500 ms away gives 4, and
		// an empty list gives 0.
		return friends.Count == 0 ? 0 : (int)Math.Max(0, next / 1000);
	}

	public static void SendGifts(List<FriendInfo> list, Action onDone)
	{
		The.paymentService.GiveGiftRequest(list, GiftType.LIFE, string.Empty, true, onDone);
	}

	public static void RequestGifts(List<FriendInfo> list, GiftType giftType, Action onDone)
	{
		The.paymentService.GiveGiftRequest(list, giftType, string.Empty, true, onDone);
	}

	public static void AcceptGiftRequest(List<FriendInfo> senders, string id)
	{
		AnswerGiftRequest(senders, GiftType.ACCEPT, id);
	}

	public static void RejectGiftRequest(List<FriendInfo> senders, string id)
	{
		AnswerGiftRequest(senders, GiftType.REJECT, id);
	}

	private static void AnswerGiftRequest(List<FriendInfo> senders, GiftType answer, string id)
	{
		Server.SendPostRequest(GiftRequest.GetGiftRequest(senders, answer, id), r =>
		{
			UpdateFriends(WWWRequestEncoder.DecodeResponse(r, GetFriendsResponse.Deserialize).friends);
		});
	}

	public static int GiftCount()
	{
		return currentGifts.Count;
	}

	public static GiftResponse GetFirstGift()
	{
		// Throws when no gifts are pending, so check GiftCount first.
		return currentGifts[0];
	}

	public static void RemoveFirstGift()
	{
		currentGifts.RemoveAt(0);
	}

	public static AbstractRequest CreateSyncMyInfoRequest(string name, string photo, string gender, int age, string lang)
	{
		return Server.WrapRequest(new SyncMyInfoRequest(name, photo, gender, age, lang));
	}

	public static void AddFriendKey(string uid)
	{
		if (!friendsKeys.Contains(uid))
			friendsKeys.Add(uid);
	}

	public static List<FriendInfo> ListFriendsKeys()
	{
		// Uids missing from the friend list become localized unknown-user entries.
		return friendsKeys.ConvertAll(uid => GetFriendInfo(uid) ?? FriendInfo.GetUnknownUser(uid));
	}

	public static void ClearFriendsKeys()
	{
		friendsKeys.Clear();
	}

	public static void ShowMaxLevelLeaderboardsPopup()
	{
		CampaignLevelIndex max = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
		// Does nothing when no unlocked level is found.
		if (max != null)
			Integration.ShowLeaderboard(max.campaign, max.levelIndex);
	}
}
