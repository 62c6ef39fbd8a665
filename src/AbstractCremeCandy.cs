/*
 * A board blocker that cannot be swapped, moved, shuffled or burned by a match; a burn or a
 * neighbour's kill only reaches the OnKill hook, which does nothing here. ManualStart stores its
 * ItemKind and counts it in TotalNoOfCreme, and KillSilent on a living one takes it off the count.
 */
using System.Collections;

// A blocker that stays in place and breaks from a neighbouring kill or a blast.
public abstract class AbstractCremeCandy : CandyObject
{
	ItemKind kind;

	/// <summary>
	/// This overload stores the kind before the base start and counts the creme.
	/// </summary>
	public void ManualStart(Cell cell, ItemKind kind)
	{
		this.kind = kind;
		ManualStart(cell);
		The.gameLogic.TotalNoOfCreme++;
	}

	protected virtual void OnKill(int? comboId = null)
	{
	}

	public override void OnNeighbourKilled(int comboId)
	{
		// A creme already killed or queued for a kill ignores further hits.
		if (!killed && !needToKill)
		{
			OnKill(comboId);
		}
	}

	protected override IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId)
	{
		OnNeighbourKilled(comboId);
		yield break;
	}

	public override void KillSilent(bool stopCoroutines, bool effect)
	{
		// The count drops only while killed is still false, so a repeated kill does not decrement
		// again.
		if (!killed)
		{
			The.gameLogic.TotalNoOfCreme--;
		}
		base.KillSilent(stopCoroutines, effect);
	}

	public override bool CanSwap(CandyObject b, bool checkReady)
	{
		return false;
	}

	protected override bool ActivateOnSwapPrivate(CandyObject b)
	{
		return false;
	}

	public override bool CanBurn()
	{
		return false;
	}

	public override void CheckBurnPrivate(bool forced)
	{
	}

	public override ItemKind GetKind()
	{
		return kind;
	}

	public override ColorKind GetColor()
	{
		return ColorKind.Random;
	}

	public override bool CanMoveInternal()
	{
		return false;
	}

	public override bool CanShuffle()
	{
		return false;
	}

	public override int GetEstimatedScore()
	{
		return 300;
	}
}
