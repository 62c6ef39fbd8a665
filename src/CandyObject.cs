/*
 * Abstract base for a board piece that ties a MonoBehaviour to a grid Cell, moves it onto that
 * cell by falling (Drop) or flying (Fly), and then marks it Ready and asks the subclass whether it
 * burns. Killing runs CandyKill, then KillRaw, KillSilent and Delete, and destruction waits while
 * any lock counter is above zero. Lock, LockFall and BlockInput each raise a counter on the candy
 * and call the matching method on The.gameLogic, so each must be paired with its unlock; UnlockAll
 * pairs them when a kill stops coroutines. Update runs deferred burn checks and kills a candy
 * whose cell no longer points back to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public abstract class CandyObject : MonoBehaviour
{
	public delegate void CandyKilldelegate(CandyObject candy);
	/// <summary>
	/// Raised by KillRaw after KillSilent, and only when the candy was not already killed; calling
	/// KillSilent directly does not raise it.
	/// </summary>
	public static event CandyKilldelegate CandyKillEvent;

	#region public stuff for Prefab

	public List<Sprite> sprites;
	public bool useTweenScaleOnDestroy;

	#endregion

	#region common state vars

	/// <summary>
	/// Anchor cell of the candy. SetCellRaw points it back at this candy, and for multi-cell pieces
	/// ClearCell also clears the width × height cells measured from this anchor.
	/// </summary>
	internal Cell Cell;
	internal bool isSelected = false;
	internal bool activationDisabled = false;
	internal GameObject selection = null;
	internal Animator internalAnimator = null;
	Material material;
	Vector3 initialScale;
	internal bool Ready = false;
	bool activated = false;
	protected bool activatedThis = false;
	/// <summary>
	/// Hard lock count. While it is above zero CandyKill only sets needToKill, and UnlockThis runs
	/// the deferred kill once it drops back to zero.
	/// </summary>
	int locked = 0;
	/// <summary>
	/// Soft lock count raised by LockFall and BlockInput; it does not defer a kill, but Delete
	/// waits for it.
	/// </summary>
	int softLocked = 0;
	internal bool needToKill = false;
	SpriteRenderer render;
	/// <summary>
	/// Set when a burn check had to be deferred; Update consumes it once the game logic is ready.
	/// </summary>
	bool checkBurnScheduled = false;
	internal bool killed = false;
	/// <summary>
	/// Falling speed, kept between consecutive Drop calls; lastVelocityFrame and lastDirection
	/// decide whether it carries over.
	/// </summary>
	float velocity = 0;
	int lastVelocityFrame = 0;
	Vector3 lastDirection;
	internal bool killEffectPlayed = false;
	bool animateInProcess = false;
	bool readyInProgress = false;

	#endregion

	#region locks counters

	/// <summary>
	/// Per-kind lock counters, so UnlockAll can release exactly what was taken on The.gameLogic.
	/// </summary>
	int lockedFall;
	int lockedInput;
	int lockedCommon;

	#endregion

	#region killing
	/// <summary>
	/// Set on every kill path, deferred or not, so WillBeKilled lets the candy above treat this
	/// cell as soon free.
	/// </summary>
	bool willBeKilled = false;
	internal bool survivesCombo = false;
	/// <summary>
	/// Set by PreKillCandy so that KillRaw does not repeat the cell and neighbour notifications.
	/// </summary>
	bool ignoreCellOnKilled = false;
	bool killNeighboursInFuture = false;
	/// <summary>
	/// Shared counter appended to each game object name to keep names distinct.
	/// </summary>
	private static int nameIndex;

	#endregion

	#region additional stuff

	internal int height;
	internal int width;
	internal Changeling changeling;
	bool killWithoutDestroyAnimation = false;
	internal bool killWithoutPenalty = false;
	public float delayBeforeDestory;
	public float delayFallAfterKill;
	GameObject selectMe;

	#endregion

	public void KillWithoutAnimation()
	{
		killWithoutDestroyAnimation = true;
	}

	#region abstracts

	public abstract bool CanSwap(CandyObject b, bool checkReady);

	protected abstract bool ActivateOnSwapPrivate(CandyObject b);

	public virtual int GetSwapEstimation(CandyObject b)
	{
		return 0;
	}

	protected abstract IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId);

	/// <summary>
	/// Subclasses opt in through CanExplodeInternal; the result is false once BurnCoroutine has set
	/// activatedThis or while activationDisabled is set.
	/// </summary>
	public virtual bool CanExplode()
	{
		return CanExplodeInternal() && !activationDisabled && !activatedThis;
	}

	protected virtual bool CanExplodeInternal()
	{
		return false;
	}

	public abstract bool CanBurn();

	public abstract void CheckBurnPrivate (bool forced);

	public abstract ItemKind GetKind();

	public abstract ColorKind GetColor();

	#endregion

	#region check burn

	/// <summary>
	/// Killed candies are ignored. While the game logic is locked and forced is false, the check is
	/// deferred to Update through checkBurnScheduled. Harvesting comes before burning: when
	/// CheckHarvest collects the candy, CheckBurnPrivate is skipped.
	/// </summary>
	public void CheckBurn(bool forced = false)
	{
		if (killed)
		{
			return;
		}

		if (The.gameLogic.IsUnlocked() || forced)
		{
			if (!CheckHarvest())
			{
				CheckBurnPrivate(forced);
			}
		}
		else
		{
			ScheduleCheckBurn();
		}
	}

	protected void ScheduleCheckBurn()
	{
		checkBurnScheduled = true;
		The.gameLogic.ResetLoseTimer();
	}

	protected virtual bool CheckHarvest()
	{
		// Harvest only happens in CollectTargetItems levels, on a collector cell, and when the
		// candy matches a target.
		if ((The.level.WinCondition == WinCondition.CollectTargetItems) && Cell.collector && FitTarget(null))
		{
			Harvest();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stops at the first target that Fit accepts and passes only that one to func; an empty target
	/// list gives false.
	/// </summary>
	public bool FitTarget(Action<ItemCount> func)
	{
		foreach (var c in The.level.TargetCandies)
		{
			if (Fit(c))
			{
				if (func != null)
				{
					func(c);
				}
				return true;
			}
		}
		return false;
	}
    #endregion

    #region activation
    public bool ActivateOnSwap(CandyObject b)
	{        
		return ActivateOnSwapPrivate(b);
    }

	public void BurnCoroutine(bool scores, bool lineBurn, int comboId)
	{
		// activatedThis works as a once-only latch, so BurnPrivate starts at most once; nothing in
		// this class clears it again.
		if (!activatedThis && !activationDisabled)
		{
			activatedThis = true;
			StartCoroutine(BurnPrivate(scores, lineBurn, comboId));
		}
	}

	#endregion

	#region start, animate, select

	/// <summary>
	/// Initialiser that subclasses call. SetCell must run before GetNeighbour, because the
	/// neighbour lookup reads Cell. Placing with bounce true and forced false makes the candy Drop
	/// into its cell. It inherits the falling speed of the candy at row + 1, so a new candy keeps
	/// pace with the one next to it.
	/// </summary>
	protected void ManualStart(Cell cell)
	{
		Destroy(GetComponent<Collider>());

		CandyHelper.GetCandyDimensions(GetKind(), out width, out height);

		render = transform.GetComponentInChildren<SpriteRenderer>();

		if (!useTweenScaleOnDestroy)
		{
			internalAnimator = GetComponentInChildren<Animator>();
		}

		if (render != null)
		{
			material = render.material;
			material.shader = GamePrefabs.instance.ObjectsShader;
		}

		initialScale = transform.localScale;
		if (sprites != null && sprites.Count > 0 && render != null)
		{
			render.sprite = sprites[UnityEngine.Random.Range(0, sprites.Count)];
		}
		SetCell(cell, null, true, false);

		var neighbour = GetNeighbour(0, 1);
		if (neighbour != null)
		{
			velocity = neighbour.velocity;
		}
		name = string.Format("{0}x{1} {2} {3} {4}", cell.column, cell.row, GetKind(), GetColor(), (nameIndex++));

		The.gameLogic.OnCreateCandy(this);
	}

	internal void AnimateIn(float time)
	{
		// Delayed start. StopAnimating cancels a pending Invoke as well as a running pulse.
		Invoke("Animate", time);
	}

	internal void Animate()
	{
		animateInProcess = true;
		CancelInvoke("Animate");
		StopCoroutine("AnimateCoroutine");
		StartCoroutine("AnimateCoroutine");
	}

	/// <summary>
	/// Pulses endlessly between initialScale / 1.2 and initialScale × 1.2, taking 0.8 s each way (a
	/// scale of 1 swings between about 0.83 and 1.2), until StopCoroutine ends it.
	/// </summary>
	private IEnumerator AnimateCoroutine()
	{
		while (true)
		{
			var largeScale = initialScale * 1.2f;
			var smallScale = initialScale / 1.2f;

			var t = new Timer(0.8f);
			while (!t.IsEnded())
			{
				transform.localScale = Vector3.Lerp(smallScale, largeScale, t.GetCompletePercent());
				yield return null;
			}
			t = new Timer(0.8f);
			while (!t.IsEnded())
			{
				transform.localScale = Vector3.Lerp(largeScale, smallScale, t.GetCompletePercent());
				yield return null;
			}
			yield return null;
		}
	}

	internal void StopAnimating()
	{
        // Compares with Unity's destroyed-object null. The scale is restored only when the candy
        // is not dying, so a shrink-out effect is not undone.
        if (this != null)
        {
            CancelInvoke("Animate");
            StopCoroutine("AnimateCoroutine");
            if (!killed && !needToKill && animateInProcess)
            {
                transform.localScale = initialScale;
            }
        }
        animateInProcess = false;
	}

	internal void SelectMe()
	{
		isSelected = true;
		// material is assigned in ManualStart only when a SpriteRenderer child exists, so
		// selection tinting needs one.
		material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.5f));
	}

	internal void UnSelectMe()
	{
		isSelected = false;
		material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
	}

	internal void SelectCandy()
	{
		if (GamePrefabs.instance.candySelectMe)
		{
			selectMe = NGUITools.AddChild(gameObject, GamePrefabs.instance.candySelectMe);
		}
	}

	internal void UnSelectCandy()
	{
		if (selectMe)
		{
			Destroy(selectMe);
		}
	}

	#endregion

	public CandyObject GetNeighbour(int dx, int dy)
	{
		// Null when the candy is not placed or the offset lies off the board.
		if (Cell == null)
		{
			return null;
		}
		var cell = The.gameLogic.GetCell(Cell.column + dx, Cell.row + dy);
		if (cell != null)
		{
			return cell.candy;
		}
		return null;
	}

	#region cell

	/// <summary>
	/// forced true (the default) flies the candy at constant speed; forced false drops it with
	/// gravity and an optional bounce.
	/// </summary>
	public void SetCell(Cell newCell, Action onReady = null, bool bounce = false, bool forced = true, bool skipAnimation = false)
	{
		SetCellRaw(newCell);
		NormalizePosition(onReady, bounce, forced, skipAnimation);
	}

	/// <summary>
	/// The old cell is not cleared here, and a different occupant is only logged. Moving callers
	/// use MoveToCell, which calls ClearCell first. newCell must be non-null.
	/// </summary>
	public void SetCellRaw(Cell newCell)
	{
		if (Cell != null && Cell.candy != null && Cell.candy != this)
		{
			Debug.LogError("Replacing candy " + Cell.candy + " with " + this + " at " + newCell);
		}
		Cell = newCell;
		Cell.candy = this;
	}

	public void ClearCell()
	{
		// Does nothing unless the anchor still points to this candy. For a 2×2 candy anchored at
		// (3,5) it clears (4,5), (3,6) and (4,6) where they point here, then the anchor.
		// Afterwards Cell is null, so GetNeighbour and NormalizePosition do nothing.
		if (Cell == null || Cell.candy == null)
		{
			return;
		}
		if (Cell.candy == this)
		{
			for (int dx = 0; dx < width; dx++)
			{
				for (int dy = 0; dy < height; dy++)
				{
					if (!(dx == 0 && dy == 0))
					{
						var c = The.gameLogic.GetCell(Cell.column + dx, Cell.row + dy);
						if (c.candy == this)
						{
							c.candy = null;
						}
					}
				}
			}
		    Cell.candy = null;
			Cell = null;
		}
	}

	#endregion

	#region move

	public void NormalizePosition(Action onReady = null, bool bounce = false, bool forced = true, bool skipAnimation = false)
	{
		// Completion step: Ready turns true after SetReady's delay, the position snaps to the
		// cell, and a candy that may keep falling only schedules its burn check, so matches are
		// not tested mid-fall.
		Action a = () =>
		{
			SetReadyTrue();
			transform.localPosition = Cell.localPosition;
			if (MaybeWillFallDown() || CanFallDiagonal() || CanFallDown())
			{
				ScheduleCheckBurn();
			}
			else
			{
				CheckBurn(false);
			}
			if (onReady != null)
			{
				onReady();
			}
		};
		if (Cell == null)
		{
			return;
		}
		var distance = Vector3.Distance(Cell.localPosition, transform.localPosition);
		// Under 0.01 units away, or with skipAnimation (used for teleport falls), the completion
		// runs immediately without any animation.
		if ((distance > 0.01f) && !skipAnimation)
		{
			SetReadyFalse();
			if (forced)
			{
				StartCoroutine(Fly(a, Cell.localPosition - transform.localPosition));
			}
			else
			{
				StartCoroutine(Drop(bounce, a, Cell.localPosition - transform.localPosition));
			}
		}
		else
		{
			a();
		}
	}

	/// <summary>
	/// Lighter overload. It snaps and calls onReady but, unlike the one above, it calls neither
	/// SetReadyTrue nor CheckBurn.
	/// </summary>
	public void NormalizePosition(Action onReady)
	{
		if (Cell == null)
		{
			return;
		}
		Action a = () =>
		{
			transform.localPosition = Cell.localPosition;
			if (onReady != null)
			{
				onReady();
			}
		};
		var distance = Vector3.Distance(Cell.localPosition, transform.localPosition);
		if (distance > 0.01f)
		{
			SetReadyFalse();
			StartCoroutine(Fly(a, Cell.localPosition - transform.localPosition));
		}
		else
		{
			a();
		}
	}

    public void SetReadyTrue()
    {
        // Ready only turns true 0.1 s later; readyInProgress covers the gap, so
        // IsUnlockedAndReadyInProgress already counts the candy. The coroutine is started by name
        // so that SetReadyFalse can stop it by name.
        StartCoroutine("SetReady");
    }

    public void SetReadyFalse()
    {
        Ready = false;
        readyInProgress = false;
        StopCoroutine("SetReady");
    }

    private IEnumerator SetReady()
	{
	    readyInProgress = true;
        yield return new WaitForSeconds(0.1f);
		Ready = true;
	    readyInProgress = false;
        CheckBurn(false);
	}

	/// <summary>
	/// Gravity fall at 40 units/s². Velocity carries over only when the previous move ended on the
	/// previous frame, so chained cell-to-cell falls keep accelerating. It is quartered on a turn
	/// larger than 0.2: going from straight (0,-1) to diagonal (0.707,-0.707) differs by about
	/// 0.77.
	/// </summary>
	IEnumerator Drop(bool bounce, Action callback, Vector3 direction)
	{
		ClearSelection();

		// Cancels the landing sound still pending from an interrupted drop so sounds do not stack.
		CancelInvoke("PlayDropSound");

		float targetPath = direction.magnitude;
		direction = direction.normalized;
		float path = 0;
		if (lastVelocityFrame + 1 < Time.frameCount)
        {
            velocity = 0;
        }
        if (Vector3.Distance(direction, lastDirection) > 0.2f)
		{
			velocity /= 4;
		}
		lastDirection = direction;
		while (true)
		{
			float currentPath = velocity * Time.deltaTime;
			path += currentPath;
			// The step that would pass the target is not applied; the position is snapped to the
			// cell afterwards.
			if (path >= targetPath)
			{
				break;
			}
			transform.localPosition += direction * currentPath;
			velocity += 40f * Time.deltaTime;
			yield return null;
		}
		if (Cell == null)
		{
			yield break;
		}
		transform.localPosition = Cell.localPosition;
		var canFallDiagonal = CanFallDiagonal();
		var canFallDown = CanFallDown();
		var maybeWillFallDown = MaybeWillFallDown();

		Invoke("PlayDropSound", 0.005f);

		// Rebounds only when the candy cannot fall now but MaybeWillFallDown still holds. The
		// rebound starts at -15% of the landing speed: landing at 10 gives -1.5, and gravity
		// brings the candy back in about 2 × 1.5 / 40 = 0.075 s, when path turns positive again.
		if (!canFallDiagonal && !canFallDown && maybeWillFallDown && bounce)
		{
			path = 0;
			velocity = -velocity * 0.15f;
			while (true)
			{
				float currentPath = velocity * Time.deltaTime;
				path += currentPath;
				if (path > 0)
				{
					break;
				}
				transform.localPosition += direction * currentPath;
				velocity += 40f * Time.deltaTime;
				yield return null;
			}
		}
		// Records the finishing frame so a Drop started on the next frame keeps the speed.
		lastVelocityFrame = Time.frameCount;
		if (Cell == null)
		{
			yield break;
		}
	    transform.localPosition = Cell.localPosition;
		callback();
	}

	void PlayDropSound()
	{
		SoundFxManager.instance.PlayCandyDropSound();
	}

	/// <summary>
	/// Constant 7.5 units/s with no acceleration. velocity is zeroed at the end because
	/// lastVelocityFrame is also set, and a Drop on the next frame would otherwise inherit the
	/// flying speed.
	/// </summary>
	IEnumerator Fly(Action callback, Vector3 direction)
	{
		float targetPath = direction.magnitude;
		direction = direction.normalized;
		float path = 0;
		lastDirection = direction;
		velocity = 7.5f;
		while (true)
		{
			float currentPath = velocity * Time.deltaTime;
			path += currentPath;
			if (path >= targetPath)
			{
				break;
			}
			transform.localPosition += direction * currentPath;
			yield return null;
		}
		lastVelocityFrame = Time.frameCount;
		if (Cell != null)
		{
			transform.localPosition = Cell.localPosition;
		}
		velocity = 0;
		callback();
	}

	/// <summary>
	/// True when this candy and the cell below can move, and that cell is empty or its candy's
	/// velocity vector differs from this one's by more than 0.2. For example, a candy falling at 5
	/// above one at rest gives a difference of 5.
	/// </summary>
	internal bool MaybeWillFallDown()
	{
		return CanMove() &&
			Cell.Down != null &&
			Cell.Down.CanMove() &&
			(Cell.Down.candy == null || Vector2.Distance(Cell.Down.candy.velocity * Cell.Down.candy.lastDirection, velocity * lastDirection) > 0.2f);
	}

	#endregion

	#region destroy candy

	public void CandyKill(bool forced, bool stopCoroutines, bool effect, int comboId, bool killNeighbours = true, bool killJelly = true)
	{
		// OnDestroyCandy is reported only on the first request, before killed or needToKill is
		// set. A locked candy without forced plays the effect now and defers the kill. The
		// deferred KillRaw from UnlockThis uses a new combo id with stopCoroutines and effect
		// true, keeping only killNeighbours from this call.
		willBeKilled = true;
		if (!killed && !needToKill)
		{
			The.gameLogic.OnDestroyCandy(this);
		}
		if (locked == 0 || forced)
		{
			KillRaw (stopCoroutines, effect, comboId, killNeighbours, killJelly);
		}
		else if (!needToKill)
		{
			if (effect)
			{
				KillEffect();
			}
			needToKill = true;
			killNeighboursInFuture = killNeighbours;
		}
	}

	public virtual void Kill(bool killNeighbours = true, int? comboId = null, bool killJelly = true)
	{
		// A null comboId starts a new combo.
		var cid = comboId ?? The.gameLogic.GenerateComboId();
		CandyKill(false, true, true, cid, killNeighbours, killJelly);
	}

	public void MoveToCell(Cell emptyCell, Action callback, bool bounce, bool forced, bool skipAnimation = false)
	{
		ClearCell();
		SetCell(emptyCell, callback, bounce, forced, skipAnimation);
	}

	public bool CheckFallDiagonal()
	{
	    // The cell's fallCounter alternates which of the two diagonal offsets is tried first, so
	    // neither side is always preferred.
	    Cell.fallCounter++;
		int dx1, dy1;
		int dx2, dy2;
		DirectionExtensions.GetDiagonalFallOffset(Cell.cellConfig.gravity, out dx1, out dy1, out dx2, out dy2);
	    if (Cell.fallCounter % 2 == 0)
	    {
	        return (CheckFallDiagonal(dx1, dy1) || CheckFallDiagonal(dx2, dy2));
	    }
	    return (CheckFallDiagonal(dx2, dy2) || CheckFallDiagonal(dx1, dy1));
	}

	/// <summary>
	/// Moves without checking anything itself; callers test CanFallDown first. Through a teleport
	/// the candy is recorded in the source cell's teleportPassedCandies, and the move snaps without
	/// animation.
	/// </summary>
	public bool CheckFallDown()
	{
	    if (Cell.TeleportEnabled())
	    {
	        Cell.teleportPassedCandies.Add(this);
	    }
		MoveToCell(Cell.Down, null, true, false, Cell.TeleportEnabled());
		return true;
	}

	public bool CanFallDiagonal()
	{
		int dx1, dy1;
		int dx2, dy2;
		DirectionExtensions.GetDiagonalFallOffset(Cell.cellConfig.gravity, out dx1, out dy1, out dx2, out dy2);
		return (!killed && (CanFallDiagonal(dx1, dy1) || CanFallDiagonal(dx2, dy2)));
	}

	/// <summary>
	/// The cell below must exist, be empty and not be held by a teleport. Opposite gravity that has
	/// priority blocks the fall, both the candy and the target cell must be able to move, and a
	/// candy recorded in its cell's teleportPassedCandies is refused.
	/// </summary>
	public bool CanFallDown()
	{
		if (Cell.Down == null || Cell.Down.candy != null)
		{
			return false;
		}
		if (Cell.Down.FallBusyByTeleport(Cell))
		{
			return false;
		}
		if (DirectionExtensions.IsOpposite(Cell.cellConfig.gravity, Cell.Down.cellConfig.gravity) && DirectionExtensions.HasPriorityOver(Cell.cellConfig.gravity, Cell.Down.cellConfig.gravity))
		{
			return false;
		}
		if (!CanMove() || !Cell.Down.CanMove())
		{
			return false;
		}
		if (Cell.teleportPassedCandies.Contains(this))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Also true when the candy below is marked to die, so its cell will free up.
	/// </summary>
	public bool CanPossiblyFallDown()
	{
		if (CanFallDown())
		{
			return true;
		}
		if (Cell.Down != null && Cell.Down.candy != null && Cell.Down.candy.WillBeKilled())
		{
			return true;
		}
		return false;
	}

	private bool CheckFallDiagonal(int dx, int dy)
	{
		if (CanFallDiagonal(dx, dy))
		{
			// The cell at (column, row + dy) is checked as well: if a candy there is locked or
			// neither ready nor getting ready, the diagonal move waits.
			var currentCell = The.gameLogic.GetCell(Cell.column, Cell.row + dy);
			if (currentCell != null && currentCell.candy != null && !(currentCell.candy.IsUnlockedAndReadyInProgress()))
            {
                return false;
			}
			var targetCell = The.gameLogic.GetCell(Cell.column + dx, Cell.row + dy);
			MoveToCell(targetCell, null, false, false);
			return true;
		}
		return false;
	}

    public bool IsUnlockedAndReadyInProgress()
    {
        return ((locked == 0) && (Ready || readyInProgress));
    }

    /// <summary>
    /// Candies that CanBurn never slide. The target must be available, empty, movable, not a
    /// generator and not held by a teleport. It then walks back from the target against each
    /// gravity direction, up to MaxSize - 1 cells, through movable cells with that gravity; any
    /// candy there that can fall straight down wins, so straight falls come before diagonal slides.
    /// </summary>
    public bool CanFallDiagonal(int dx, int dy)
	{
		if (!CanMove() || killed)
		{
			return false;
		}
		if (CanBurn())
		{
			return false;
		}
		var mainCell = Cell.GetNeighbourCell(dx, dy);
		if (mainCell == null)
		{
			return false;
		}
		if (!mainCell.cellConfig.isAvalable || mainCell.candy != null || !mainCell.CanMove())
		{
			return false;
		}
		if (mainCell.FallBusyByTeleport(Cell) || mainCell.IsGenerator)
		{
			return false;
		}
		foreach (GravityDirection dir in Enum.GetValues(typeof(GravityDirection)))
		{
			int dtx, dty;
			DirectionExtensions.GetOffset(dir, out dtx, out dty);
			for (var i = 1; i < The.level.MaxSize; i++)
			{
				var curCell = The.gameLogic.GetCell(Cell.column + dx - dtx * i, Cell.row + dy - dty * i);
				if (curCell == null || !curCell.CanMove())
				{
					break;
				}
				if (curCell.cellConfig.gravity != dir)
				{
					break;
				}
				if (curCell.candy != null && curCell.candy.CanFallDown())
				{
					return false;
				}
			}
		}

		if (DirectionExtensions.FitsDiagonalFall(mainCell.cellConfig.gravity, -dx, -dy) && !DirectionExtensions.HasPriorityOver(Cell.cellConfig.gravity, mainCell.cellConfig.gravity))
		{
			return false;
		}

		return true;
	}

	public void KillRaw(bool stopCoroutines, bool effect, int comboId, bool killNeighbours, bool killJelly = true)
	{
		willBeKilled = true;
		// The killed guard makes repeat calls do nothing. OnCandyKilled must run before
		// KillSilent, because KillSilent's ClearCell sets Cell to null.
		if (!killed)
		{
			if (!ignoreCellOnKilled)
			{
				OnCandyKilled(comboId, killNeighbours, killJelly: killJelly);
			}
			KillSilent(stopCoroutines, effect);

            if (CandyKillEvent != null)
            {
                CandyKillEvent(this);
            }
		}
	}

	/// <summary>
	/// The cell notification can be turned off by a subclass through AllowCellOnCandyKilled; the
	/// neighbour notification uses the cell's column and row, so Cell must still be set.
	/// </summary>
	protected void OnCandyKilled(int comboId, bool killNeighbours = true, bool prekill = false, bool killJelly = true)
	{
		if (AllowCellOnCandyKilled())
		{
			Cell.OnCandyKilled(prekill, killJelly);
		}
		if (killNeighbours)
		{
			The.gameLogic.OnNeighbourKilled(Cell.column, Cell.row, comboId);
		}
	}

	protected virtual bool AllowCellOnCandyKilled()
	{
		return true;
	}

	/// <summary>
	/// Runs the cell and neighbour notifications early with prekill true; ignoreCellOnKilled stops
	/// KillRaw from repeating them. survivesCombo is set when the cell has a cage.
	/// </summary>
	public void PreKillCandy(int comboId, bool killNeighbours)
	{
		SetSurvivesCombo();
		ignoreCellOnKilled = true;
		OnCandyKilled(comboId, killNeighbours, prekill: true);
	}

	/// <summary>
	/// Removes the candy without cell, neighbour or event notifications. With stopCoroutines, every
	/// tracked lock is released before StopAllCoroutines, which also ends any Drop or Fly; Delete
	/// is started after that call so it survives.
	/// </summary>
	public virtual void KillSilent(bool stopCoroutines = true, bool effect = false)
	{
	    ClearSelection();
	    willBeKilled = true;
		if (killed)
		{
			Debug.LogWarning("Already killed?");
			return;
		}
		if (this == null)
		{
			Debug.LogWarning("Already killed");
			return;
		}

		StopAnimating();

		ClearCell();
		needToKill = false;
		if (stopCoroutines)
		{
			UnlockAll();
			CheckLocks();
			StopAllCoroutines();
		}
		killed = true;
	    StartCoroutine(Delete(effect));
	}

	/// <summary>
	/// Without an effect the candy vanishes at once through zero scale. Destruction waits at least
	/// 1 s and then until every lock is released, including the delay locks taken by KillEffect.
	/// </summary>
	IEnumerator Delete(bool effect)
	{
		if (effect)
		{
			KillEffect();
		}
		else
		{
			transform.localScale = Vector3.zero;
		}
		yield return new WaitForSeconds(1f);
		while (IsLocked() || IsLockedSoft() || lockedFall > 0)
		{
			yield return null;
		}
		iTween.Stop(gameObject);
		CheckLocks();
		Destroy(gameObject);
	}

	void CheckLocks()
	{
		if (IsLocked())
		{
			Debug.LogError("StopAllCoroutines on locked " + this);
		}
	}

	/// <summary>
	/// Plays only once. It uses the Animator's Destroy flag, or a 0.8 s scale tween when there is
	/// no Animator or KillWithoutAnimation was called. The configured delays hold global locks so
	/// the board waits for the removal; a delay of zero or less takes no lock.
	/// </summary>
	protected virtual void KillEffect()
	{
		StopAnimating();

		if (killEffectPlayed)
		{
			return;
		}
		killEffectPlayed = true;

		if (internalAnimator != null && !killWithoutDestroyAnimation)
		{
			internalAnimator.SetBool("Destroy", true);
		}
		else
		{
			iTween.ScaleTo(gameObject, Vector3.zero, 0.8f);
		}
		Invoke("RemoveSpriteRenderer", 0.8f);
		if (GamePrefabs.instance.starParticles)
		{
			Instantiate(GamePrefabs.instance.starParticles, transform.position, Quaternion.identity);
		}

		UnlockIn(delayBeforeDestory);
		UnlockFallIn(delayFallAfterKill);
	}

	private void UnlockIn(float f)
	{
		if (f > 0f)
		{
			Lock();
			Invoke("Unlock", f);
		}
	}

	private void UnlockFallIn(float f)
	{
		if (f > 0f)
		{
			LockFall();
			Invoke("UnlockFall", f);
		}
	}

	public void RemoveSpriteRenderer()
	{
		// Only child objects are hidden, never the root; a lens flare fades to black over 1 s
		// instead.
		var sr = GetComponentInChildren<SpriteRenderer>();
		if (sr != null && sr.gameObject != gameObject)
		{
			sr.gameObject.SetActive(false);
		}
		var ls = GetComponentInChildren<LensFlare>();
		if (ls != null && ls.gameObject != gameObject)
		{
			TweenColor.Begin(ls.gameObject, 1f, Color.black);
		}
	}

	#endregion

	#region Update

	protected void Update()
	{
		// Dead or unplaced candies skip all work. A scheduled burn check runs only when the game
		// logic is ready and this candy has no hard lock.
		if (killed || needToKill || Cell == null)
		{
			return;
		}
        if (Cell != null && checkBurnScheduled && The.gameLogic.IsReady() && !IsLocked())
		{
			checkBurnScheduled = false;
			if (!CheckHarvest())
			{
				CheckBurnPrivate(false);
			}
		}
		// Consistency check: if the cell points to another candy, this one is removed immediately,
		// with no effect and no neighbour kills.
		if (!killed && Cell.candy != this)
		{
			Debug.LogError("Unknown candy " + this);
			CandyKill(true, true, false, The.gameLogic.GenerateComboId(), false);
		}
	}

	#endregion

	#region state

	public bool CanMove()
	{
		// Both the candy and its cell must allow movement.
		return CanMoveInternal() && Cell.CanMove();
	}

    public virtual bool SuitableForMovingJelly()
    {
        return true;
    }

	public virtual bool CanMoveInternal()
	{
		return !killed && !needToKill;
	}

	public virtual bool CanMoveUser()
	{
		return CanMoveInternal() && Cell.CanMoveUser();
	}

	#endregion

	#region Harvest

	/// <summary>
	/// Kill(false) skips neighbour kills, and the score goes to AddScoreNoMult with useInStreak
	/// false; GetScore is 0 unless a subclass overrides it.
	/// </summary>
	protected void Harvest()
	{
		The.gameLogic.OnHarvestCollected(this);
		Kill(false);
		The.gameLogic.AddScoreNoMult(GetScore(), gameObject, GetColor(), useInStreak: false);
	}

	#endregion

	#region locks

	/// <summary>
	/// Raises three counters: lockedCommon for UnlockAll, locked for this candy and the global one
	/// on The.gameLogic. Unlock lowers them again and may trigger the deferred kill.
	/// </summary>
	public void Lock()
	{
		lockedCommon++;
		LockThis();
		The.gameLogic.Lock();
	}

	protected void LockThis()
	{
		locked++;
	}

	/// <summary>
	/// Killed candies take no soft lock.
	/// </summary>
	protected void LockThisSoft()
	{
		if (killed)
		{
			return;
		}
		softLocked++;
	}

	protected void UnlockThisSoft()
	{
		softLocked--;
	}

	/// <summary>
	/// Releasing the last hard lock runs a kill that CandyKill deferred.
	/// </summary>
	protected void UnlockThis()
	{
		locked--;
		if (!IsLocked() && needToKill)
		{
			KillRaw(true, true, The.gameLogic.GenerateComboId(), killNeighboursInFuture);
		}
	}

	public void Unlock()
	{
		lockedCommon--;
		The.gameLogic.Unlock();
		UnlockThis();
	}

	protected void UnlockFall()
	{
		lockedFall--;
		UnlockThisSoft();
		The.gameLogic.UnlockFall();
	}

	protected void LockFall()
	{
		lockedFall++;
		LockThisSoft();
		The.gameLogic.LockFall();
	}

	protected void BlockInput()
	{
		if (killed)
		{
			return;
		}
		lockedInput++;
		LockThisSoft();
		The.gameLogic.BlockInput();
	}

	protected void UnblockInput()
	{
		lockedInput--;
		UnlockThisSoft();
		The.gameLogic.UnblockInput();
	}

	public bool IsLocked()
	{
		return locked > 0;
	}

	public bool IsLockedSoft()
	{
		return softLocked > 0;
	}

	/// <summary>
	/// Releases every lock taken through LockFall, BlockInput and Lock so the global counters are
	/// not left held by a dying candy; a bare LockThis is not tracked and stays.
	/// </summary>
	void UnlockAll()
	{
		while (lockedFall > 0)
		{
			UnlockFall();
		}
		while (lockedInput > 0)
		{
			UnblockInput();
		}
		while (lockedCommon > 0)
		{
			Unlock();
		}
	}

	#endregion

	void OnDestroy()
	{
		if (IsLocked() || IsLockedSoft())
		{
			Debug.LogWarning("Destroying locked candy " + this);
		}
	}

	public virtual bool CanShuffle()
	{
		return true;
	}

	public virtual bool ReplaceOnShuffle()
	{
		return false;
	}

	/// <summary>
	/// Stays true from the first kill request, even while the kill is deferred.
	/// </summary>
	public bool WillBeKilled()
	{
		return willBeKilled;
	}

	public virtual int GetEstimatedScore()
	{
		return 1;
	}

	public virtual int GetScore()
	{
		return 0;
	}

	public virtual void SetDoubleScore(bool doubleScore)
	{
	}

	public virtual void OnNeighbourKilled(int comboId)
	{
	}

	void ClearSelection()
	{
		// The game's selected candy is cleared only when a selection object exists.
		if (selection != null)
		{
			Destroy(selection);
			if (The.gameLogic.selectedCandy == this)
			{
				The.gameLogic.selectedCandy = null;
			}
		}
	}

	public bool FitAs(ItemKind thisKind, ItemCount target)
	{
		var color = GetColor();
		// The kind matches exactly, or the target asks for AnyChangeling and the game logic treats
		// this candy as one. ColorKind.Random in the target matches any color, so a Random target
		// of this kind always fits.
		var thisFit = (target.ItemKind == thisKind || ((target.ItemKind == ItemKind.AnyChangeling) && The.gameLogic.IsChangeling(this)));
		var colorFit = target.Color == color || target.Color == ColorKind.Random;

        return thisFit && colorFit;
	}

	public virtual bool Fit(ItemCount target)
	{
		return FitAs(GetKind(), target);
	}

	public virtual bool FitOnStart(ItemCount target)
	{
		return Fit(target);
	}

	void SetSurvivesCombo()
	{
		// True only for a placed candy whose cell has a cage.
		survivesCombo = (Cell != null) && Cell.cage;
	}

	public virtual void AfterMove()
	{
	}

	public virtual bool CanFit(ItemCount target)
	{
		return Fit(target);
	}

	public virtual bool CanBeKilledByMega()
	{
		return true;
	}
}
