/*
 * Shows the game's time left, splitting the seconds into minutes and a remainder: 125 becomes 2
 * and 5, and negative values count as 0.
 */
using UnityEngine;

public class TimePanel : MonoBehaviour
{
	public UILabel time;

	public void Sync()
	{
		if (time != null)
		{
			time.text = Format(The.gameLogic.TimeLeft);
		}
	}

	public static string Format(int seconds)
	{
		seconds = Mathf.Max(0, seconds);
		return seconds / 60 + ":" + (seconds % 60).Format00();
	}
}
