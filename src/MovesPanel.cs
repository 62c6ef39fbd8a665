/*
 * Displays the moves left, clamped so a negative count shows 0.
 */
using UnityEngine;

public class MovesPanel : MonoBehaviour
{
	public UILabel moves;

	public void Sync()
	{
		if (moves != null)
		{
			moves.text = Mathf.Max(0, The.gameLogic.LeftMoves).ToString();
		}
	}
}
