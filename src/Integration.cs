/*
 * Runs the game's online integration from a single hidden MonoBehaviour. The object is created on
 * first use and kept across scene loads. Init runs once: it sets up statistics and payments,
 * fetches custom prices and starts two coroutines. One coroutine falls back to offline play if
 * sign-in does not finish in time; the other pings the server every 30 seconds. Ping and gift-card
 * replies both flow through OnGifts, which stores gifts and bonuses and raises the gifts popup.
 * progressReady guards the one-time ready work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class Integration : MonoBehaviour
{
	public static Integration instance;
	public static List<CustomPrice> customPrices = new List<CustomPrice>();
	internal static List<SpecialEvent> specialEvents = new List<SpecialEvent>();
	private bool started;
	private bool progressReady;

	private static Integration Holder()
	{
		// Also recreates the holder if it was destroyed, since Unity's null check treats destroyed
		// objects as null.
		if (instance == null)
		{
			GameObject holder = new GameObject("Integration");
			DontDestroyOnLoad(holder);
			instance = holder.AddComponent<Integration>();
		}
		return instance;
	}

	public static void Init()
	{
		// Repeat calls only replay the ready callbacks, so late subscribers still get notified
		// without a second setup.
		if (Holder().started)
		{
			IntegrationCallbacks.OnPaymentSystemInit();
			if (instance.progressReady)
				IntegrationCallbacks.OnProgressReady();
			return;
		}
		instance.started = true;
		LeaderboardAchievementService.instance = new LeaderboardAchievementGameCenter();
		StatisticCollector.Init();
		// The payment service must exist before OnPaymentSystemInit and the partner check below
		// use it.
		Payments.CreatePaymentService(instance.gameObject);
		IntegrationCallbacks.OnPaymentSystemInit();
		Server.SendPostRequest(CustomPricesRequest.CreateRequest(GlobalSetup.gameId), r => customPrices = DecodeList(r, CustomPrice.DeserializeJson));
		StartCoroutine(instance.AuthTimeout());
		StartCoroutine(instance.Ping());
		Payments.InitPaymentService();
		// After an earlier partner login, the service is swapped to match that partner if it
		// differs.
		if (Auth.HasLogedInWithPartner() && Auth.GetAuthorizationInfo().GetPartnerKind() != The.paymentService.GetCurrentPartnerKind())
			SwitchPaymentSystem(Auth.GetAuthorizationInfo().GetPartnerKind());
	}

	public static new void StartCoroutine(IEnumerator routine)
	{
		((MonoBehaviour)Holder()).StartCoroutine(routine);
	}

	private IEnumerator AuthTimeout()
	{
		// Waits the payment service's auth timeout, or 1 second when there is no service.
		yield return new WaitForSeconds(Payments.PaymentServiceExists() ? The.paymentService.GetAuthTimeout() : 1);
		if (!progressReady)
		{
			Debug.Log("Sign-in timed out, playing offline");
			// Marks auth ready and continues as if the save were loaded, so the game can start
			// offline.
			Auth.SetReady();
			OnAuthorizationSuccessSaveReady();
		}
	}

	public static void OnAuthorizationSuccessSaveReady()
	{
		// The GameInit statistic is added only on the first call; later calls just redo the save
		// setup and apply statistics.
		if (!Holder().progressReady)
			StatisticCollector.Add(new GameInit { diamonds = Wealth.Get(WealthType.RUBIES) });
		instance.progressReady = true;
		OnlineSaves.InitSystemCoroutine();
		StatisticCollector.Apply();
	}

	private IEnumerator Ping()
	{
		while (true)
		{
			// The first ping goes out immediately. Ticks where the player is not authorized or has
			// no progress are skipped. The loop never ends, so it runs as long as the holder
			// lives.
			if (Auth.IsAuthorized() && The.progress != null)
				Server.SendPostRequest(Server.WrapRequest(new AbstractRequest("integration/ping", new JsonObject { { "_t", "PingRequest" } })), OnGifts);
			yield return new WaitForSeconds(30);
		}
	}

	private static void OnGifts(WWWRequest request)
	{
		P p;
		try
		{
			p = WWWRequestEncoder.DecodeResponse(request, P.Deserialize);
		}
		catch (ErrorException e)
		{
			// A failed decode drops this response; the next ping tries again.
			Debug.LogWarning("Gifts not received: " + e);
			return;
		}
		if (p.bonuses != null && Auth.loginData != null)
			Auth.loginData.bonuses.AddRange(p.bonuses);
		if (p.gifts != null)
		{
			foreach (GiftResponse gift in p.gifts)
			{
				Friends.currentGifts.Add(gift);
				// Each gift is stored for the friends UI and also handed to the payment service.
				The.paymentService.ProcessGift(gift);
			}
		}
		if ((p.gifts != null && p.gifts.Count > 0) || (p.bonuses != null && p.bonuses.Count > 0))
			ShowGiftsAndBonusesPopup();
	}

	public void ProcessSpecialEvents()
	{
		Server.SendPostRequest(SpecialEventRequest.CreateRequest(GlobalSetup.gameId), r =>
		{
			// Each event is built from the class named in its _t key; entries that are not
			// SpecialEvent become null.
			specialEvents = DecodeList(r, json => AutoJsonDecoder.DeserializeJson(json, json.GetString("_t")) as SpecialEvent);
			foreach (SpecialEvent e in specialEvents)
			{
				VideoAdEvent videoAd = e as VideoAdEvent;
				// Only active video ad events push their settings to the ad manager.
				if (videoAd != null && videoAd.Active())
					UnityAdManager.SetConfig(videoAd.place, videoAd);
			}
		});
	}

	private static List<T> DecodeList<T>(WWWRequest request, Func<JsonObject, T> decoder)
	{
		try
		{
			return WWWRequestEncoder.DecodeResponseArray(request, decoder);
		}
		catch (ErrorException e)
		{
			Debug.LogWarning(request.www.url + ": " + e);
			// On a server error, an empty list is returned, so the caller's list is replaced
			// rather than kept stale.
			return new List<T>();
		}
	}

	public static bool FastRefillActive()
	{
		// True if any active event named FastRefill exists; null entries are skipped.
		return specialEvents.Exists(e => e != null && e.name == "FastRefill" && e.Active());
	}

	public static void SwitchPaymentSystem(PartnerKind partner)
	{
		ProxyPaymentService proxy;
		switch (partner)
		{
		case PartnerKind.Facebook:
			// The new component wraps the current service, then takes its place in
			// The.paymentService.
			proxy = Holder().gameObject.AddComponent<FacebookPlugin>();
			break;
		case PartnerKind.GooglePlus:
			proxy = Holder().gameObject.AddComponent<GooglePlus>();
			break;
		case PartnerKind.Kakao:
			proxy = Holder().gameObject.AddComponent<KakaoPaymentService>();
			break;
		default:
			// Unsupported partners are logged and the current payment service stays in place.
			Debug.LogError("Cannot switch payment system to " + partner);
			return;
		}
		proxy.SetPaymentService(The.paymentService);
		The.paymentService = proxy;
		proxy.Init(string.Empty);
	}

	public static void Deactivate()
	{
		Friends.UpdateFriends(new List<FriendInfo>());
		// Clears friends and, if startup never got that far, runs the ready path so the game can
		// proceed.
		if (!Holder().progressReady)
			OnAuthorizationSuccessSaveReady();
	}

	public static void ShowGiftsAndBonusesPopup()
	{
		IntegrationCallbacks.ShowGiftsAndBonusesPopup();
	}

	public static bool EnabledLeaderboards()
	{
		return Payments.PaymentServiceExists() && The.paymentService.EnabledLeaderboards();
	}

	public static void ShowLeaderboard(Campaign campaign, int levelIndex)
	{
		if (Payments.PaymentServiceExists())
			The.paymentService.ShowLeaderboard(campaign, levelIndex);
	}

	public static void ActivateGiftCard(string code)
	{
		// The gift card reply is handled like a ping reply, so granted gifts and bonuses show the
		// same popup.
		Server.SendPostRequest(Server.WrapRequest(new AbstractRequest("account/giftCard", new JsonObject { { "_t", "GiftCardRequest" }, { "code", code } })), OnGifts);
	}

	public static IEnumerator FakeAuth()
	{
		yield return new WaitForSeconds(0.1f);
		if (Auth.loginData == null)
			Auth.loginData = new LoginData(new LoginToken());
		yield return FakeFriends();
	}

	public static IEnumerator FakeFriends()
	{
		yield return null;
		List<FriendInfo> friends = new List<FriendInfo>();
		// Round-trips the test JSON through SyncFriend, so the fake data takes the same parsing
		// path as real data.
		foreach (JSONValue value in JSONArray.Parse(FriendsTest.GetSyncFriendsString()))
		{
			SyncFriend sync = SyncFriend.DeserializeJson(value.Obj);
			FriendInfo friend = new FriendInfo { uid = sync.uid, name = sync.name, lastName = sync.lastName, photo = sync.photo };
			// Int Random.Range excludes the top, so levels run 1 to 19 and scores 1000 to 49999.
			friend.AddScore(Campaign.FirstCampaign, UnityEngine.Random.Range(1, 20), UnityEngine.Random.Range(1000, 50000));
			friends.Add(friend);
		}
		Friends.UpdateFriends(friends);
	}
}
