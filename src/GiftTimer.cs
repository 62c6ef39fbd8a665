/*
 * Shows the countdown to the next life request and calls onTimerFinish once when it runs out.
 */
using System;
using UnityEngine;

public class GiftTimer : MonoBehaviour
{
	public UILabel label;
	public Action onTimerFinish;
	private bool counting;

	void Update()
	{
		int seconds = Friends.GetDelayTillNextRequest(GiftType.LIFE);
		if (label != null)
		{
			// For 125 seconds the label gets 2 minutes, then the remainder 5 passed through
			// Format00.
			label.text = seconds / 60 + ":" + (seconds % 60).Format00();
		}
		if (seconds > 0)
		{
			counting = true;
		}
		else if (counting && onTimerFinish != null)
		{
			counting = false;
			Action finish = onTimerFinish;
			onTimerFinish = null;
			finish();
		}
	}
}
