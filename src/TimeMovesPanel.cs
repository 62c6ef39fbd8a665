/*
 * Shows the moves left, never below 0, and the time left formatted by TimePanel, both read from
 * the current game logic.
 */
using UnityEngine;

public class TimeMovesPanel : MonoBehaviour
{
	public UILabel moves;
	public UILabel time;

	public void Sync()
	{
		if (moves != null)
		{
			moves.text = Mathf.Max(0, The.gameLogic.LeftMoves).ToString();
		}
		if (time != null)
		{
			time.text = TimePanel.Format(The.gameLogic.TimeLeft);
		}
	}
}
