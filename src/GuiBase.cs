/*
 * Static hub for the game's NGUI screen: UI root size and resize scale, resource-change listeners,
 * a queue that shows popups one at a time, and floating text labels. ShowPopup dispatches a
 * PopupKind to the matching popup class. When another popup is visible, it queues the kind, and
 * RunPopupQueue later shows queued kinds in order. Listeners register with AddResourceListener and
 * are notified per resource type. Destroyed listeners are pruned before each notification pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GuiBase
{
	public static ScreenManager screenManager;
	public static DifficultySelectorPopup DifficultySelectorPopup;
	public static bool ShowShortcuts
	{
		get { return Prefs.GetInt(PrefsKind.ShowShortcuts, 0) == 1; }
		// The value is saved to Prefs right away, so it persists without a separate save call.
		set { Prefs.SetInt(PrefsKind.ShowShortcuts, value ? 1 : 0); Prefs.Save(); }
	}
	public static Camera GuiCamera;
	public static float resizeKoef = 1f;

	private static List<IResourcesListener> resourceListeners = new List<IResourcesListener>();
	private static List<PopupKind> popupQueue = new List<PopupKind>();
	private static readonly Color[] textColors = { Color.white, Color.red, Color.green, Color.blue, Color.yellow, new Color(1f, 0f, 1f), new Color(1f, 0.5f, 0f) };

	public static int GetUIRootHeight()
	{
		// The first UIRoot's activeHeight is used when one exists; otherwise the raw screen
		// height.
		return UIRoot.list.Count > 0 ? UIRoot.list[0].activeHeight : Screen.height;
	}

	public static int GetUIRootWidth()
	{
		// Keeps the screen's aspect ratio: a UI height of 720 on a 1920x1080 screen gives
		// round(720 * 1920 / 1080) = 1280.
		return Mathf.RoundToInt(GetUIRootHeight() * (float)Screen.width / Screen.height);
	}

	public static void UpdateResizeKoef()
	{
		// Ratio of UI units to screen pixels; 720 / 1080 gives about 0.667.
		resizeKoef = (float)GetUIRootHeight() / Screen.height;
	}

	public static void ResizeScreen()
	{
		// With a ScreenManager, it handles the resize; without one, only resizeKoef is refreshed.
		if (screenManager != null)
		{
			screenManager.ResizeScreen();
		}
		else
		{
			UpdateResizeKoef();
		}
	}

	public static void CheckOrAddUIRoot()
	{
		if (UIRoot.list.Count == 0)
		{
			new GameObject("UI Root").AddComponent<UIRoot>();
		}
	}

	public static void AddResourceListener(IResourcesListener listener)
	{
		// A listener already in the list is not added twice, so it is notified once per update.
		if (!resourceListeners.Contains(listener))
		{
			resourceListeners.Add(listener);
		}
	}

	public static void RemoveResourceListener(IResourcesListener listener)
	{
		resourceListeners.Remove(listener);
	}

	public static void UpdateResourceListeners(ResourceType type, string reason = null)
	{
		// The cast uses Unity's null check, which treats destroyed objects as null, so dead
		// components are dropped. A listener that is not a UnityEngine.Object also casts to null
		// and is removed here.
		resourceListeners.RemoveAll(l => l as Object == null);
		// Iterating over a copy lets a listener register or unregister others while being
		// notified.
		foreach (IResourcesListener listener in resourceListeners.ToArray())
		{
			if (listener.GetResourceType() == type)
			{
				listener.UpdateResources();
			}
		}
	}

	public static void UpdateAllResourceListeners()
	{
		resourceListeners.RemoveAll(l => l as Object == null);
		foreach (IResourcesListener listener in resourceListeners.ToArray())
		{
			listener.UpdateResources();
		}
	}

	public static void ShowPopup(PopupKind kind)
	{
		// While any popup is visible, the request waits in the queue instead of stacking on top.
		if (IngamePopup.GetVisiblePopupCount() > 0)
		{
			popupQueue.Add(kind);
			return;
		}
		switch (kind)
		{
			case PopupKind.BuyScreenNew:
				BuyScreenNew.ShowPopup();
				break;
			case PopupKind.BuyGoldBigScreenNew:
				BuyGoldBigScreenNew.ShowPopup();
				break;
			case PopupKind.LifePopup:
			// Both life kinds go through ShowLifeAndVipPopup, which picks the variant by VIP state
			// and the prefabs present.
			case PopupKind.LifeAndPremiumPopup:
				ShowLifeAndVipPopup();
				break;
			case PopupKind.PremiumPopup:
			// Both kinds open the same premium-and-ads popup.
			case PopupKind.NoAdsPopup:
				PremiumPopup.ShowPremiumAndAdsPopup();
				break;
			case PopupKind.LanguagePickerPopup:
				LanguagePickerPopup.ShowPopup();
				break;
			case PopupKind.RateGamePopup:
				RateGamePopup.ShowPopup();
				break;
			case PopupKind.LoginPopup:
				LoginPopup.ShowPopup();
				break;
			case PopupKind.InviteFriendsPopup:
				InviteFriendsPopup.ShowPopup();
				break;
			case PopupKind.ReportBugPopup:
				ReportBugPopup.ShowPopup();
				break;
			case PopupKind.WorldMapPopup:
				WorldMapPopup.ShowPopup();
				break;
			case PopupKind.CompletedGamePopup:
				CompletedGamePopup.ShowPopup();
				break;
			case PopupKind.GiftCardPopup:
				GiftCardPopup.ShowPopup();
				break;
			case PopupKind.LevelPausePopup:
				LevelPausePopup.ShowPopup(The.levelAbstract);
				break;
			default:
				Debug.LogError("Failed to show popup: " + kind);
				break;
		}
	}

	public static void RunPopupQueue()
	{
		// Only one queued popup is shown per call, first in first out, and only when no popup is
		// visible. The caller must call again after it closes to drain the rest.
		if (popupQueue.Count > 0 && IngamePopup.GetVisiblePopupCount() == 0)
		{
			PopupKind kind = popupQueue[0];
			popupQueue.RemoveAt(0);
			ShowPopup(kind);
		}
	}

	// Where VIP is on and the player is not VIP yet, the lives popup that sells VIP; otherwise the one that sells unlimited lives.
	public static void ShowLifeAndVipPopup()
	{
		if (The.config.HasFlag(Flag.VIP_ENABLED) && !Wealth.IsPremiumAccount() && LifeAndPremiumPopup.PopupExists())
		{
			LifeAndPremiumPopup.ShowPopup();
		}
		else if (LifePopup.PopupExists())
		{
			LifePopup.ShowPopup();
		}
		else
		{
			// When neither lives prefab exists, a small item popup with a localized no-lives text
			// is shown instead.
			SmallItemPopup.ShowPopup(Icons.LifeBroken, Localization.Get("NoLives"), null);
		}
	}

	public static void TryShowDifficultySelectorPopup(CampaignLevelIndex levelIndex, bool showStartPopup)
	{
		// A null index gives a null level, which is logged below rather than thrown.
		LevelConfigAbstract level = levelIndex != null ? The.campaigns.GetLevelByIndex(levelIndex.campaign, levelIndex.levelIndex, true) : null;
		if (level == null)
		{
			Debug.LogError("No level found for " + levelIndex);
			return;
		}
		// A locked level that has requirements is silently skipped. The one exception is the
		// current level while the selector prefab exists. Levels without requirements always reach
		// the popup.
		if (ProgressLogic.IsLevelWithRequirements(level) && !ProgressLogic.IsLevelUnlocked(level) && !(ProgressLogic.IsLevelCurrent(level) && DifficultySelectorPopup.PopupExists()))
			return;
		DifficultySelectorPopup.ShowPopup(level, null);
	}

	public static void GiftResponsePopups(GiftResponse giftResponse, List<GiftResponse> currentGifts, Action onClose)
	{
		switch (giftResponse.type)
		{
			case GiftType.LIFE:
				if (PrefabLibrary.PopupExists(typeof(ReceivedGiftPopup)))
				{
					ReceivedGiftPopup.ShowPopup(giftResponse, currentGifts, giftResponse.type, onClose);
					return;
				}
				break;
			case GiftType.UNLOCK_ACCEPTED:
				// Accepted unlocks use the key popup when either the key or the gift prefab
				// exists.
				if (PrefabLibrary.PopupExists(typeof(ReceivedKeyPopup)) || PrefabLibrary.PopupExists(typeof(ReceivedGiftPopup)))
				{
					ReceivedKeyPopup.ShowPopup(giftResponse, currentGifts, giftResponse.type, onClose);
					return;
				}
				break;
			case GiftType.GIFT:
				if (PrefabLibrary.PopupExists(typeof(RequestGiftPopup)))
				{
					RequestGiftPopup.ShowPopup(giftResponse, currentGifts, giftResponse.type, onClose);
					return;
				}
				break;
			case GiftType.UNLOCK:
				if (PrefabLibrary.PopupExists(typeof(RequestKeyPopup)))
				{
					RequestKeyPopup.ShowPopup(giftResponse, currentGifts, giftResponse.type, onClose);
					return;
				}
				break;
		}
		// For types with no shown popup, including those with no case here, onClose is still
		// scheduled via SetTimeout with zero delay, so callers can rely on it firing.
		if (onClose != null)
		{
			UIUtils.SetTimeout(onClose, 0, "GiftPopupClosed");
		}
	}

	public static void MessagePopup(FriendInfo friendInfo)
	{
		ConfirmPopup.ShowPopup("Messages disabled", null);
	}

	public static void ShowBigHouseAds()
	{
		// An existing instance blocks a second one, so at most one of these ads is shown from
		// here.
		if (GuiSettings.bigHouseAds != null && VgInterstitialNGUI.instance == null)
		{
			Object.Instantiate(GuiSettings.bigHouseAds);
		}
	}

	public static void TakeScreenshot()
	{
		// The file name carries the local time to the second, so shots taken within the same
		// second share a name.
		Application.CaptureScreenshot("screenshot-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png", 1);
	}

	public static void SpawnBigText(string text, Action onFinished = null)
	{
		UILabel label = SpawnLabel("BigText", text, Vector3.zero, false);
		// The label grows from zero to full size in 0.3 s; the fade starts after a 1 s delay and
		// lasts 0.3 s.
		TweenScale.Begin(label.gameObject, 0.3f, Vector3.one).from = Vector3.zero;
		TweenAlpha fade = TweenAlpha.Begin(label.gameObject, 0.3f, 0f);
		fade.delay = 1f;
		// The label is destroyed before the callback runs, so onFinished must not use it.
		EventDelegate.Set(fade.onFinished, () =>
		{
			Object.Destroy(label.gameObject);
			if (onFinished != null)
			{
				onFinished();
			}
		});
	}

	public static void SpawnColoredText(Vector3 position, int scores, int colorKind)
	{
		UILabel label = SpawnLabel("ColoredText", scores.ToString(), position, true);
		// Abs before modulo keeps negative kinds in range: -9 gives 9 % 7 = 2, the third color.
		label.color = textColors[Mathf.Abs(colorKind) % textColors.Length];
		// Rises 50 units in 0.8 s while fading out over the same time, then destroys itself.
		TweenPosition.Begin(label.gameObject, 0.8f, label.transform.localPosition + new Vector3(0f, 50f, 0f));
		TweenAlpha fade = TweenAlpha.Begin(label.gameObject, 0.8f, 0f);
		EventDelegate.Set(fade.onFinished, () => Object.Destroy(label.gameObject));
	}

	private static UILabel SpawnLabel(string name, string text, Vector3 position, bool world)
	{
		GameObject go = new GameObject(name);
		if (UIRoot.list.Count > 0)
		{
			// Passing false keeps local coordinates, so non-world labels sit at the root's origin.
			go.transform.SetParent(UIRoot.list[0].transform, false);
		}
		if (world)
		{
			go.transform.position = position;
		}
		UILabel label = go.AddComponent<UILabel>();
		label.text = text;
		// Depth 1000 draws the label above ordinary widgets.
		label.depth = 1000;
		return label;
	}
}
