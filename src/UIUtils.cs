/*
 * Small NGUI helpers for delayed callbacks, enabling buttons, localizing labels, camera size and
 * ghost animations. SetTimeout creates a temporary object whose coroutine waits, destroys the
 * object and then runs the action. The ghost animations clone an object beside the original, tween
 * only the copy, and destroy the copy when its fade ends.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public static class UIUtils
{
	/// <summary>
	/// An empty component that only hosts the timeout coroutine.
	/// </summary>
	private class Timeout : MonoBehaviour
	{
	}

	public static void SetTimeout(Action action, int milliseconds, string name, bool realtime = false, bool keepOnLoad = false)
	{
		GameObject go = new GameObject(name);
		// Without this, loading a new scene destroys the host object and the action never runs.
		if (keepOnLoad)
		{
			Object.DontDestroyOnLoad(go);
		}
		// Dividing by 1000f keeps the fraction, so 1500 becomes 1.5 seconds.
		go.AddComponent<Timeout>().StartCoroutine(RunTimeout(go, action, milliseconds / 1000f, realtime));
	}

	private static IEnumerator RunTimeout(GameObject go, Action action, float seconds, bool realtime)
	{
		float end = Time.realtimeSinceStartup + seconds;
		// A scaled wait is used only when it was requested and time isn't paused, because
		// WaitForSeconds would not finish while the time scale is 0; otherwise the wait falls back
		// to real time.
		bool scaled = !realtime && Time.timeScale > 0f;
		if (scaled)
		{
			yield return new WaitForSeconds(seconds);
		}
		// The real-time branch polls each frame until the end time fixed at the start.
		while (!scaled && Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
		// The host is destroyed before the action runs, so an exception thrown by the action
		// doesn't keep it alive.
		Object.Destroy(go);
		action();
	}

	public static void SetEnabled(UIButton button, bool enabled)
	{
		if (button != null)
		{
			button.isEnabled = enabled;
		}
	}

	public static void SetEnabled(Transform transform, bool enabled)
	{
		// Includes inactive children, so buttons that are hidden now are set as well.
		foreach (UIButton button in transform.GetComponentsInChildren<UIButton>(true))
		{
			button.isEnabled = enabled;
		}
	}

	public static void Localize(UILabel label, string key)
	{
		label.text = Localization.Get(key);
	}

	public static bool CorrectUrl(string url)
	{
		return Uri.IsWellFormedUriString(url, UriKind.Absolute);
	}

	public static bool IsUnityIPhonePlayer()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static float GetCameraHeight()
	{
		return Camera.main.orthographicSize * 2f;
	}

	public static float GetCameraWidth()
	{
		// The orthographic height is twice orthographicSize, and the width follows the screen
		// aspect: size 5 on 1920x1080 gives 10 by about 17.8.
		return GetCameraHeight() * Screen.width / Screen.height;
	}

	public static void AnimateGhost(GameObject go, float scale = 1.5f, float duration = 0.5f)
	{
		GameObject ghost = CreateGhost(go);
		TweenScale.Begin(ghost, duration, go.transform.localScale * scale);
		TweenAlpha.Begin(ghost, duration, 0f).SetOnFinished(() => Object.Destroy(ghost));
	}

	public static void AnimateGhostBack(GameObject go, float sizeTween, float posTween, float duration, Action onDone)
	{
		GameObject ghost = CreateGhost(go);
		// The copy starts sizeTween percent larger and posTween units higher on local y, then
		// moves back onto the original while fading in; a sizeTween of 20 starts it at 1.2 times
		// the scale.
		ghost.transform.localScale = go.transform.localScale * (1f + sizeTween / 100f);
		ghost.transform.localPosition = go.transform.localPosition + new Vector3(0f, posTween, 0f);
		TweenPosition.Begin(ghost, duration, go.transform.localPosition);
		TweenScale.Begin(ghost, duration, go.transform.localScale);
		TweenAlpha alpha = TweenAlpha.Begin(ghost, duration, 1f);
		// Begin takes the copy's current alpha as the start, so from is reset to 0 to fade in from
		// invisible.
		alpha.from = 0f;
		alpha.SetOnFinished(() =>
		{
			Object.Destroy(ghost);
			if (onDone != null)
			{
				onDone();
			}
		});
	}

	private static GameObject CreateGhost(GameObject go)
	{
		GameObject ghost = Object.Instantiate(go);
		// Parenting the copy beside the original lets the copied local position and scale place it
		// exactly on top of the original.
		ghost.transform.SetParent(go.transform.parent, false);
		ghost.transform.localPosition = go.transform.localPosition;
		ghost.transform.localScale = go.transform.localScale;
		return ghost;
	}
}
