/*
 * Static animation settings and tween helpers used to slide popups and tiles in and out. Boolean
 * switches are set from outside and read through getter methods. The start position is one UI-root
 * height above the resting place, and StartPopupMovement tweens the popup back down to its target.
 * StartTilesMove remembers each tile's first-seen position as its home, so moves are measured from
 * there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GuiSettings
{
	public static PreloadScreen preloadScreen;
	public static MusicManager musicManager;
	public static GameObject friendPickPrefab;
	public static GameObject friendScorePrefab;
	public static VgInterstitialNGUI bigHouseAds;
	public static bool alphaAnimationsPopups;
	public static bool popupScaleAnimation;
	public static bool popupTiles;
	public static bool buttonScale;
	public static bool buttonStartBounceAnimation;

	private static Dictionary<GameObject, Vector3> tileHomes = new Dictionary<GameObject, Vector3>();

	public static bool AlphaAnimationsPopups()
	{
		return alphaAnimationsPopups;
	}

	public static bool HasPopupScaleAnimation()
	{
		return popupScaleAnimation;
	}

	public static bool EnabledPopupTiles()
	{
		return popupTiles;
	}

	public static bool UpdateButtonScale()
	{
		return buttonScale;
	}

	public static bool HasButtonStartBounceAnimation()
	{
		return buttonStartBounceAnimation;
	}

	public static float ShowHidePositionCloseX()
	{
		return 0f;
	}

	public static float ShowHidePositionCloseY()
	{
		return GuiBase.GetUIRootHeight();
	}

	public static void SetEaseMethod(UITweener tween, UITweener.Method method)
	{
		tween.method = method;
	}

	public static void SetStartPosition(Transform transform, MainPanel mainPanel, Vector3 position)
	{
		// Close position is x + 0 and y + UI root height, so the popup starts one screen height
		// above its target.
		transform.localPosition = position + new Vector3(ShowHidePositionCloseX(), ShowHidePositionCloseY(), 0f);
		if (mainPanel != null && mainPanel.offsetObject != null)
		{
			mainPanel.offsetObject.localPosition = Vector3.zero;
		}
	}

	public static void StartPopupMovement(GameObject go, Vector3 position, EventDelegate.Callback onFinished, Action onStarted = null, int delayMs = 0)
	{
		TweenPosition tween = TweenPosition.Begin(go, 0.3f, position);
		// The delay is in milliseconds: 250 becomes a 0.25 s tween delay.
		tween.delay = delayMs / 1000f;
		SetEaseMethod(tween, UITweener.Method.BubblingIn);
		if (onFinished != null)
		{
			// The true argument makes the callback one-shot, so reuse of the tween does not fire
			// it twice.
			EventDelegate.Set(tween.onFinished, onFinished, true);
		}
		if (onStarted != null)
		{
			// onStarted runs right away, not after the tween's delay ends.
			onStarted();
		}
	}

	public static void StartTilesMove(GameObject go, int slot, bool world, EventDelegate.Callback onFinished)
	{
		if (go == null)
		{
			return;
		}
		Vector3 home;
		// The home is stored only the first time an object is seen, so repeated moves are all
		// relative to the original spot, not the current one.
		if (!tileHomes.TryGetValue(go, out home))
		{
			// Destroyed objects compare equal to null under Unity's check; they are pruned only
			// when a new object is recorded.
			foreach (GameObject dead in new List<GameObject>(tileHomes.Keys))
			{
				if (dead == null)
				{
					tileHomes.Remove(dead);
				}
			}
			home = go.transform.localPosition;
			tileHomes[go] = home;
		}
		float step = world ? 10f : GuiBase.GetUIRootWidth();
		// A negative slot drops the tile one step down. Otherwise it shifts left by slot quarter
		// steps: a width of 1280 and slot 2 give an x offset of -640.
		Vector3 target = slot < 0 ? home + new Vector3(0f, -step, 0f) : home + new Vector3(-slot * step / 4f, 0f, 0f);
		TweenPosition tween = TweenPosition.Begin(go, 0.3f, target);
		SetEaseMethod(tween, UITweener.Method.EaseOut);
		if (onFinished != null)
		{
			EventDelegate.Set(tween.onFinished, onFinished, true);
		}
	}

	public static Object AddPostEffect(Object postEffect)
	{
		return postEffect;
	}

	public static void RemovePostEffect(Object postEffect)
	{
	}

	public static void PlayClosePopupSound()
	{
		if (SoundFxManager.instance != null)
		{
			SoundUtils.PlaySound(SoundFxManager.instance.ClosePopup);
		}
	}

	public static void SpawnStarParticles(GameObject go)
	{
		// The object is scaled up to 1.5 times its scale, then tweened back to that scale in 0.3
		// s.
		TweenScale.Begin(go, 0.3f, go.transform.localScale).from = go.transform.localScale * 1.5f;
	}

	public static GameObject GetFriendPickPrefab()
	{
		return friendPickPrefab;
	}

	public static GameObject GetFriendScorePrefab()
	{
		return friendScorePrefab;
	}
}
