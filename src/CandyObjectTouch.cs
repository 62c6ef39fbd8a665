/*
 * Turns mouse input on one board cell into candy selection and swaps. A press lets game logic
 * handle a custom touch first; otherwise it selects the candy, or tries to swap it with an already
 * selected candy. Dragging past 0.2 board units fixes a direction, and the candy and its neighbour
 * then slide toward each other with the pointer. On release they swap if the drag passed 0.1, or
 * snap back if not. The selected and chosen flags carry state from press through drag to release.
 */
using UnityEngine;

public class CandyObjectTouch : MonoBehaviour
{
	private Cell cell;

	public void ManualStart(Cell cell)
	{
		this.cell = cell;
	}

	private bool chosen = false;
	private bool selected = false;

	/// <summary>
	/// Unit step toward the dragged neighbour, either (±1,0) or (0,±1), fixed once per drag.
	/// </summary>
	private int sx, sy;

	internal void OnMouseDown()
	{
		if (The.gameLogic.IsInputLocked() || IngamePopup.PopupsShown())
		{
			return;
		}

		if (The.gameLogic.CustomTouch(cell))
		{
			UnselectCandy();
		}
		else if (cell.candy != null && cell.candy.CanMoveUser())
		{
			ObjectSelected();
		}
	}

	private Vector3 originPosition;

	internal void ObjectSelected()
	{
		CandyObject selectedCandy = The.gameLogic.selectedCandy;
		if (selectedCandy == null)
		{
			SelectCandy();
		}
		else
		{
			UnselectCandy();
			// When Swap refuses the pair, the tapped candy becomes the new selection instead.
			if(!The.gameLogic.Swap(cell.candy, selectedCandy))
			{
				SelectCandy();
			}
			else
			{
				return;
			}
		}
		if (!cell.candy.CanMoveUser())
		{
			return;
		}
		originPosition = GetMousePosition();
		SoundUtils.PlaySound(SoundFxManager.instance.objectPickSound);

		cell.candy.SelectMe();
		selected = true;

		The.gameLogic.CancelHint();
	}

	private void UnselectCandy()
	{
		The.gameLogic.selectedCandy = null;
		Destroy(The.gameLogic.selection);
	}

	private void SelectCandy()
	{
		if(GamePrefabs.instance.candySelection != null)
		{
			cell.candy.selection = The.gameLogic.selection = NGUITools.AddChild(The.gameLogic.Board.gameObject, GamePrefabs.instance.candySelection);
			The.gameLogic.selection.transform.localPosition = cell.candy.Cell.localPosition;
		}
		else
		{
			Debug.LogError("GamePrefabs.instance.candySelection is null!");
		}
		The.gameLogic.selectedCandy = cell.candy;
	}

	void OnMouseDrag()
	{
		if (!selected || The.gameLogic.IsInputLocked() || !cell.candy.CanMoveUser())
		{
			return;
		}
		Vector3 offset = GetMouseOffset();
		if (!chosen && offset.magnitude > 0.2f)
		{
			//deselect candy
			UnselectCandy();

			float x = offset.x;
			// y is negated, so sy is +1 when the pointer moves toward negative board y.
			float y = -offset.y;
			chosen = true;
			// The larger axis wins: offset (0.3, -0.1) gives sx=1, sy=0.
			if (Mathf.Abs(x) > Mathf.Abs(y))
			{
				sx = x > 0 ? 1 : -1;
				sy = 0;
			}
			else
			{
				sx = 0;
				sy = y > 0 ? 1 : -1;
			}
		}
		if (chosen)
		{
			CandyObject neighbour = cell.candy.GetNeighbour(sx, sy);
			if (neighbour != null && neighbour.CanMoveUser() && The.gameLogic.CanSwapHard(cell.candy, neighbour))
			{
				// Projects the drag onto the chosen direction: with sy=1 and offset.y=-0.4, f is
				// 0.4, so the candy sits 40% of the way to its neighbour.
				float fx = sx * offset.x;
				float fy = -sy * offset.y;
				SwapTween(cell.candy, neighbour, fx + fy);
			}
		}
	}

	void SwapTween(CandyObject a, CandyObject b, float f)
	{
		// Vector3.Lerp clamps f to 0..1, so dragging backward keeps both candies on their cells
		// and overshoot stops at a full swap.
		a.transform.localPosition = Vector3.Lerp(a.Cell.localPosition, b.Cell.localPosition, f);
		b.transform.localPosition = Vector3.Lerp(a.Cell.localPosition, b.Cell.localPosition, 1 - f);
	}

	void OnMouseUp()
	{
		if (!selected)
		{
			return;
		}
		else
		{
			// The candy may have left the cell between press and release, so only the drag state
			// is reset.
			if (cell.candy == null)
			{
				chosen = false;
				selected = false;
				return;
			}
			cell.candy.UnSelectMe();
			Vector3 offset = GetMouseOffset();
			bool success = false;
			if (chosen)
			{
				CandyObject neighbour = cell.candy.GetNeighbour(sx, sy);
				if (neighbour != null)
				{
					float fx = sx * offset.x;
					float fy = -sy * offset.y;
					float f = fx + fy;
					// Drags of 0.1 or less count as a failed move and both candies snap back.
					if (f > 0.1f)
					{
						success = The.gameLogic.Swap(cell.candy, neighbour);
					}
					if (!success)
					{
						neighbour.NormalizePosition();
					}
					else
					{
						SoundUtils.PlaySound(SoundFxManager.instance.ShiftTheGem);
					}
				}
				if (!success)
				{
					cell.candy.NormalizePosition();
					The.gameLogic.ResetHintTimer();
					SoundUtils.PlaySound(SoundFxManager.instance.wrongMoveSound);
				}
			}
		}
		chosen = false;
		selected = false;
	}

	private Vector3 GetMousePosition()
	{
		Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		// Works in board-local space so offsets do not depend on where the board sits.
		vector = The.gameLogic.Board.InverseTransformPoint(vector);
		return vector;
	}

	private Vector3 GetMouseOffset()
	{
		return GetMousePosition() - originPosition;
	}
}
