/*
 * Counts down to an end time measured in real time since startup, redrawing the label every frame.
 * SetTimer starts it. While it runs, Update fires action once when it reaches zero. Until then, if
 * syncTimeout is positive, it calls the sync action every syncTimeout seconds.
 */
using System;
using UnityEngine;

public class CountDown : MonoBehaviour
{
	public UILabel label;
	public Action action;

	private Action syncAction;
	private float endTime;
	private float syncTimeout;
	private float nextSync;
	private bool hideWhenDone;
	private bool running;
	private UIButton errorButton;

	public void SetTimer(float seconds, int syncTimeout, bool hideWhenDone, UIButton errorButton = null)
	{
		endTime = Time.realtimeSinceStartup + seconds;
		this.syncTimeout = syncTimeout;
		nextSync = Time.realtimeSinceStartup + syncTimeout;
		this.hideWhenDone = hideWhenDone;
		this.errorButton = errorButton;
		// A zero or negative duration leaves the timer stopped; only a negative one shows the
		// error button.
		running = seconds > 0f;
		if (errorButton != null)
		{
			NGUITools.SetActiveSelf(errorButton.gameObject, seconds < 0f);
		}
		if (hideWhenDone)
		{
			NGUITools.SetActiveSelf(gameObject, running);
		}
		ShowTime();
	}

	public void SetSyncAction(Action syncAction)
	{
		this.syncAction = syncAction;
	}

	public float GetSecondsLeft()
	{
		return Mathf.Max(0f, endTime - Time.realtimeSinceStartup);
	}

	void Update()
	{
		ShowTime();
		if (!running)
		{
			return;
		}
		if (GetSecondsLeft() <= 0f)
		{
			running = false;
			if (hideWhenDone)
			{
				NGUITools.SetActiveSelf(gameObject, false);
			}
			if (action != null)
			{
				action();
			}
		}
		else if (syncTimeout > 0f && Time.realtimeSinceStartup >= nextSync)
		{
			nextSync = Time.realtimeSinceStartup + syncTimeout;
			if (syncAction != null)
			{
				syncAction();
			}
		}
	}

	private void ShowTime()
	{
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}
		if (label == null)
		{
			return;
		}
		// Seconds are rounded up, then split: 3725 seconds gives 1 hour, 2 minutes and 5 seconds.
		int seconds = Mathf.CeilToInt(GetSecondsLeft());
		int hours = seconds / 3600;
		if (hours > 0)
		{
			label.text = hours + ":" + (seconds / 60 % 60).Format00() + ":" + (seconds % 60).Format00();
		}
		else
		{
			label.text = seconds / 60 + ":" + (seconds % 60).Format00();
		}
	}
}
