using System;
using UnityEngine;

public class GiftTimer : MonoBehaviour
{
	public UILabel label;
	public Action onTimerFinish;

	void Update()
	{
		int seconds = (int)Friends.GetDelayTillNextRequest(GiftType.LIFE);
		if (label != null)
		{
			label.text = seconds / 60 + ":" + (seconds % 60).Format00();
		}
		if (seconds <= 0 && onTimerFinish != null)
		{
			Action finish = onTimerFinish;
			onTimerFinish = null;
			finish();
		}
	}
}
