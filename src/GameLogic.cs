/*
 * Runs one puzzle level on a grid of Cell objects. Start takes a life, builds the grid and its
 * generator cells, and refills candies until a swap exists. Play then begins after an optional
 * mission popup. Each frame Update advances the clock and lets candies fall and spawn; once the
 * board settles it runs the after-move pass, hints, and win and loss checks. Three nesting
 * counters gate all of this: locked (IsUnlocked), inputIsBlocked (IsInputLocked) and lockedFall.
 * Swaps, coroutines and boosters raise and lower them in pairs, so every increment needs exactly
 * one matching decrement. Points go through AddScore into a per-frame combo multiplier, and target
 * counts move through the create, destroy and harvest callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Other code in this class reaches the running instance through The.gameLogic. Subclasses can
/// override BeginMission, StartGame and LevelCompleteFinish to change how a level opens and closes.
/// </summary>
public class GameLogic : GameLogicAbstract {
	/// <summary>
	/// Upper bound on ScoreMult, applied at the end of AddScore after the increment; ComboCount is
	/// never clamped, so it can grow past this.
	/// </summary>
	private const int MaxCombo = 7;

	/// <summary>
	/// Parent transform for everything placed by AddChild; GetGlobalPositionFromLocal converts
	/// board-local points through it.
	/// </summary>
	public Transform Board;

	[Outdated("Now we must use PopupManager and MusicManager in GuiSetttings Prefab")]
	public List<PrefabConfig> prefabConfig;

	/// <summary>
	/// Counters held as pint and read as int through the properties below. Update resyncs the GUI
	/// when the jelly count differs from last frame, and each DestroyAll win test treats zero or
	/// less as done.
	/// </summary>
	internal pint totalNoOfJellies;
	internal pint totalNoOfCreme;
	internal pint totalNoOfMovingJellies;
	internal pint totalNoOfCakes;

	/// <summary>
	/// Offsets of the four orthogonal neighbours, used for swap candidates, hint search, shuffle
	/// checks and marking cells next to a kill.
	/// </summary>
	public static XY[] Neighbours4 = {
			new XY {x = -1, y = 0},
			new XY {x = +1, y = 0},
			new XY {x = 0, y = -1},
			new XY {x = 0, y = +1},
	};

	/// <summary>
	/// Neighbours4 plus the four diagonal offsets.
	/// </summary>
	public static XY[] Neighbours8 = {
			new XY {x = -1, y = 0},
			new XY {x = +1, y = 0},
			new XY {x = 0, y = -1},
			new XY {x = 0, y = +1},
			new XY {x = -1, y = -1},
			new XY {x = +1, y = -1},
			new XY {x = -1, y = +1},
			new XY {x = +1, y = +1},
	};

	/// <summary>
	/// Read live from the static Chocolate.Instances list, which Awake clears, rather than kept as
	/// a counter.
	/// </summary>
	internal int TotalNoOfChocolate {
		get { return Chocolate.Instances.FindAll(x => !(x is ChocolateGenerator)).Count; }
	}

	internal int TotalNoOfJellies {
		get { return totalNoOfJellies; }
		set { totalNoOfJellies = value; }
	}

	internal int TotalNoOfCreme {
		get { return totalNoOfCreme; }
		set { totalNoOfCreme = value; }
	}

	internal int TotalNoOfMovingJellies {
		get { return totalNoOfMovingJellies; }
		set { totalNoOfMovingJellies = value; }
	}

	internal int TotalNoOfCakes {
		get { return totalNoOfCakes; }
		set { totalNoOfCakes = value; }
	}

	/// <summary>
	/// Returns the value cached by Update, which refreshes it only while the board is unlocked, so
	/// it can trail changelingCandies during a cascade.
	/// </summary>
	internal int TotalNoOfChangelings {
		get { return lastNumberOfChangeling; }
	}

	//Cells
	internal Cell[,] cells;
	/// <summary>
	/// ScoreMult multiplies points in AddScore and ComboCount picks the line-burn sound;
	/// ResetScoreMult puts them back to 1 and 0.
	/// </summary>
	internal int ScoreMult;
	internal int ComboCount;

	/// <summary>
	/// Game-clock seconds since chocolate last spread on timer levels; it grows with passedTime and
	/// is zeroed in Update once it passes ChocolateSpawnDelay.
	/// </summary>
	private pfloat chocolateNextSpawnTimer;

	//Target Candies
	private List<ItemCount> targetCandies;
	/// <summary>
	/// Set by CheckHint when it recomputes moves and cleared by ResetHintTimer, so moves are
	/// rescanned once per board change.
	/// </summary>
	private bool hintShowed;
	/// <summary>
	/// Nesting counter behind BlockInput and UnblockInput.
	/// </summary>
	private int inputIsBlocked;
	/// <summary>
	/// Nesting counter behind LockFall and UnlockFall; while above zero Update skips Fall entirely.
	/// </summary>
	private int lockedFall;
	private bool killerActivated;
	/// <summary>
	/// Toggled by F12 in Cheats. While on, CanMove always allows swaps and ProcessAI plays the best
	/// move. CheckWin, CheckLose and CheckLoseTimeLimit all return early.
	/// </summary>
	private bool CheatsAi;
	/// <summary>
	/// Number of candies spawned by AddNewCandy over the level; each generator's Interval divides
	/// it to decide when a configured item appears.
	/// </summary>
	private int generated;
	/// <summary>
	/// Multiplier on the game clock; the TimeFreeze booster sets it to 0.5, halving how fast
	/// passedTime and the chocolate timer grow. Nothing in this class sets it back.
	/// </summary>
	private float timerScale = 1f;
	/// <summary>
	/// Frame of the last AddScore call, so several scores in the same frame share one multiplier
	/// step.
	/// </summary>
	private int lastScoreMultIncreaseFrame;
	/// <summary>
	/// Game-clock time after which Update resets the combo; ScheduleResetScoreMove sets it one
	/// second past passedTime.
	/// </summary>
	private float resetScoreMultTime;

	internal CandyObject selectedCandy;

	/// <summary>
	/// False from MakeMove until Update sees a settled board and runs AfterMove once. It starts
	/// true so nothing runs before the first move.
	/// </summary>
	private bool afterMoveCalled = true;
	/// <summary>
	/// Nesting count of pending animations and coroutines; IsUnlocked needs it to be exactly zero,
	/// so Lock and Unlock must be balanced.
	/// </summary>
	private int locked;
	/// <summary>
	/// While above zero, Update stops the game clock; ShuffleCoroutine holds it for the whole
	/// shuffle.
	/// </summary>
	private int timerLock;

	/// <summary>
	/// One-second timer renewed by BlockInput, and by UnblockInput while input stays blocked.
	/// CheckLoseCoroutine decides a loss only after it has run out.
	/// </summary>
	private Timer checkLoseTimer = new Timer();
	/// <summary>
	/// Keeps a single CheckLoseCoroutine alive at a time. While it is set, CanPopupsPauseGame also
	/// refuses pauses.
	/// </summary>
	private bool checkLoseStarted;

	/// <summary>
	/// Values seen by Update on the previous frame, so GameGui is synced only when a count changes.
	/// </summary>
	private int totalNoOfJelliesPrev = 0;
	private int totalNoOfChocolatePrev = 0;


	internal GameObject selection;
	private bool shuffling;
	/// <summary>
	/// Last id handed out by GenerateComboId.
	/// </summary>
	private int comboId;
	/// <summary>
	/// streakScoreAccumulator sums the points of the current streak. nextScoreAction indexes the
	/// first ScoresSetup.ScoreActions threshold not yet passed. ResetScoreMult zeroes both.
	/// </summary>
	private int nextScoreAction;
	private int streakScoreAccumulator;
	/// <summary>
	/// Cells next to a kill, collected by OnNeighbourKilled and handled in one batch by
	/// KillNeighbours, which skips any cell also found in burned.
	/// </summary>
	private HashSet<Cell> killedNeighbours = new HashSet<Cell>();
	internal bool anyChocolateKilled;
	private HashSet<Cell> burned = new HashSet<Cell>();

	/// <summary>
	/// Sum of ChangelingWeights computed in FillCandies; GenerateNewChangelingObject draws a number
	/// below it.
	/// </summary>
	private int totalChangelingWeight;
	/// <summary>
	/// Details of the target that CheckTargetCandies found unreachable, recorded just before it
	/// calls Lose.
	/// </summary>
	private int lostHarvestNeeded;
	private int lostHarvestLeft;
	private ItemKind lostHarvestKind;
	private ColorKind lostHarvestColor;
	/// <summary>
	/// Candies carrying a changeling. AfterMove empties it and starts the colour-change animation
	/// on each live candy. The DestroyAllChangeling win needs it empty.
	/// </summary>
	internal HashSet<CandyObject> changelingCandies = new HashSet<CandyObject>();
	/// <summary>
	/// The two candies of the current hinted swap, or empty; CancelHint replaces it with a fresh
	/// list.
	/// </summary>
	internal List<CandyObject> hint = new List<CandyObject>();
	/// <summary>
	/// Makes Update schedule the first combo reset only once, on the first ready frame.
	/// </summary>
	private bool initialReset;
	/// <summary>
	/// Action of the last streak threshold passed, run once at the start of the next AfterMove.
	/// While one is pending, points still add to the streak, but no new action is picked.
	/// </summary>
	private Action scheduledStreakScoreAction;
	private HashSet<CandyObject> scheduledActivations = new HashSet<CandyObject>();
	/// <summary>
	/// Set by CastBooster and cleared by OnBoosterUsed. Boosters that finish inside CastBooster
	/// have already cleared it by the time the tutorial check runs, so only deferred boosters get
	/// the finger shown.
	/// </summary>
	private bool castingBooster;
	/// <summary>
	/// Changeling count cached by Update while the board is unlocked.
	/// </summary>
	private int lastNumberOfChangeling;

	internal Tutorial tutorial;
	/// <summary>
	/// Time.time of the last line effect per row and per column, sized in CreateField; zero means
	/// none yet.
	/// </summary>
	float[] lastLineEffectAtRow;
	float[] lastLineEffectAtColumn;
	/// <summary>
	/// When set by SetFixedRandom, RandomRange draws from fixedRandom instead of
	/// UnityEngine.Random.
	/// </summary>
	internal bool fixedRandomSeed;
	private System.Random fixedRandom;






	/// <summary>
	/// Adds the Tutorial component before base.Awake, then clears the counters and the static
	/// chocolate list left from an earlier level. targetCandies is a new list, but it holds the
	/// level's own ItemCount objects, which are reference types. Changing a Count during play
	/// therefore also changes the entries in The.level.TargetCandies.
	/// </summary>
	public override void Awake() {
		tutorial = gameObject.AddComponent<Tutorial>();
		base.Awake();
		PrefabLibrary.Add(prefabConfig);
		totalNoOfJellies = 0;
		totalNoOfCreme = 0;
		Chocolate.Instances.Clear();
		totalNoOfMovingJellies = 0;
		totalNoOfCakes = 0;
		targetCandies = new List<ItemCount>(The.level.TargetCandies);
	}

	/// <summary>
	/// Pre-increment, so the first id is 1 and ids do not repeat within a level.
	/// </summary>
	public int GenerateComboId() {
		return ++comboId;
	}

	/// <summary>
	/// Reports the start and takes one life in campaign mode unless lives are unlimited, then
	/// builds the field. The BlockInput and Lock taken here are released only in StartGame, so no
	/// swap or check runs before the mission begins. While the preload screen is up, the start
	/// waits one second.
	/// </summary>
	void Start() {
		StartLevelStat.ReportLevelStart(The.level.IndexTotal, Wealth.Get(WealthType.LIVES), -1, Wealth.Get(WealthType.RUBIES), 0, Wealth.Get(WealthType.RUBIES));
		if ((The.gameKind == GameKind.Campaign) && !Wealth.HasUnlimitedLives()) {
			Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
		}
		ResetScoreMult();
		GameGui.instance.SetWinCondition(The.level.WinCondition);
		BoosterPanel.UpdateBoosterButtons();

		if (The.config.HasFlag(Flag.SHOW_TUTORIAL) && (The.level.tutorial.Count > 0)) {
			SetFixedRandom(The.level.tutorialRandomSeed);
		}
		CreateField();
		BlockInput();
		bool hideMissionPopup = false;
		if (The.config.HasFlag(Flag.SHOW_TUTORIAL)) {
			hideMissionPopup = tutorial.CreateTutorial();
		}
		if (The.level.WinCondition == WinCondition.None) {
			Debug.LogError("No win condition");
		}
		Lock();
		if (PreloadScreen.IsShown()) {
			UIUtils.SetTimeout(() => BeginMission(hideMissionPopup), 1000, "BeginMission");
		} else {
			BeginMission(hideMissionPopup);
		}
	}


	/// <summary>
	/// Skips the popup in dev, in the editor, or when the tutorial asked to hide it. Otherwise
	/// MissionPopup appears after one second, with StartGame as its callback.
	/// </summary>
	protected virtual void BeginMission(bool hideMissionPopup) {
		if (dev || The.gameKind == GameKind.Editor || hideMissionPopup) {
			StartGame();
		} else {
			UIUtils.SetTimeout(() => MissionPopup.ShowPopup(The.level, StartGame), 1000, "MissionPopupShowPopup");
		}
	}

	/// <summary>
	/// cells is indexed [row, column] while Cell is built from (column, row); GetCell takes
	/// (column, row) and does the swap.
	/// </summary>
	private void CreateField() {
		lastLineEffectAtRow = new float[The.level.numberOfRows];
		lastLineEffectAtColumn = new float[The.level.numberOfColumns];
		cells = new Cell[The.level.numberOfRows, The.level.numberOfColumns];
		for (int j = 0; j < The.level.numberOfColumns; j++) {
			for (int i = 0; i < The.level.numberOfRows; i++) {
				Cell cell = new Cell(j, i);
				if (cell.cellConfig.generator == GeneratorState.ForceEnabled) {
					cell.IsGenerator = true;
				}
				cells[i, j] = cell;
			}
		}


		// For each gravity direction, scans every line from the end given by TransposeIndeces and
		// stops at the first available cell. That cell becomes a generator if its gravity matches
		// and it is not ForceDisabled. Unavailable passable cells are skipped over; an unavailable
		// impassable cell ends the line with no generator. Example: a column whose first cell is a
		// passable gap and whose second cell is available with matching gravity gets its generator
		// in the second cell.
		foreach (GravityDirection direction in Enum.GetValues(typeof(GravityDirection))) {
			int count1 = direction.Vertical() ? The.level.numberOfColumns : The.level.numberOfRows;
			int count2 = direction.Vertical() ? The.level.numberOfRows : The.level.numberOfColumns;
			for (int i1 = 0; i1 < count1; i1++) {
				for (int i2 = 0; i2 < count2; i2++) {
					int column, row;
					DirectionExtensions.TransposeIndeces(direction, i1, i2, The.level.numberOfColumns, The.level.numberOfRows, out column, out row);
					Cell cell = cells[row, column];
					if (!cell.cellConfig.isAvalable) {
						if (!cell.cellConfig.isPassable) {
							break;
						}
					} else {
						if ((cell.cellConfig.gravity == direction) && (cell.cellConfig.generator != GeneratorState.ForceDisabled)) {
							cell.IsGenerator = true;
						}
						break;
					}
				}
			}
		}

		// Runs only after every cell exists and all generator flags are set.
		foreach (Cell cell in cells) {
			cell.PostInitialize();
		}

		FillCandies();

		// A negative target count is replaced, after the fill, with the number of board candies
		// that FitOnStart matches.
		foreach (ItemCount target in targetCandies) {
			if (target.Count < 0) {
				target.Count = GetCandyCountOnStart(target);
			}
		}


		// Corner decorations go around available cells, each placed half a cell left and up from
		// its cell's target position.
		if ((GamePrefabs.instance != null) && (GamePrefabs.instance.cornersPrefab != null)) {
			var invert = false;
			Corners cornersField = null;
				cornersField = GamePrefabs.instance.cornersPrefab.corners;
				invert = GamePrefabs.instance.cornersPrefab.invert;
			

			if ((cornersField != null) && (cornersField.corners.Length > 0)) {
				cornersField.FillCorners(The.level.numberOfColumns, The.level.numberOfRows,
					//IsAvaliable
					(x, y) => {
						Cell cell = GetCell(x, y);
						return (cell != null) && cell.cellConfig.isAvalable;
					},
					//Add
					(x, y, prefab) => {
						AddChild(prefab, Cell.GetTargetPosition(x, y) + new Vector3(-0.5f, +0.5f));
					}, invert);
			}
		}
	}

	/// <summary>
	/// Releases the Lock and BlockInput taken in Start and zeroes both clocks, so time counts only
	/// from here.
	/// </summary>
	protected virtual void StartGame() {
		Unlock();
		gameStarted = true;
		passedTime = 0f;
		chocolateNextSpawnTimer = 0f;
		UnblockInput();
		GameGui.instance.Sync();
		SoundUtils.PlaySound(SoundFxManager.instance.StartGame, 1);
	}

	/// <summary>
	/// Syncs the GUI only when the combo really changed, but always restarts the streak thresholds.
	/// Update calls it once passedTime passes resetScoreMultTime.
	/// </summary>
	private void ResetScoreMult() {
		if ((ScoreMult != 1) || (ComboCount != 0)) {
			ScoreMult = 1;
			ComboCount = 0;
			SyncCombo();
		}
		nextScoreAction = 0;
		streakScoreAccumulator = 0;
	}

	private void SyncCombo() {
		GameGui.instance.Sync();
	}

	/// <summary>
	/// noUsingColor counts fillable cells whose start item has a colour but no fixed start colour.
	/// The fill is retried up to 100 times, killing the candies it placed, until a swap exists. It
	/// also stops after the first pass if nothing was placed, if some candy can still fall, or if
	/// fewer than 10 cells take random colours. Example: with 8 random-colour cells and no move,
	/// the first fill is kept, and the first hint check in Update finds no moves and shuffles.
	/// </summary>
	private void FillCandies() {
		totalChangelingWeight = 0;
		foreach (CandyWeight candyWeight in The.level.ChangelingWeights) {
			totalChangelingWeight += candyWeight.weight;
		}
		int noUsingColor = 0;
		foreach (Cell cell in cells) {
			if ((cell.CanFill()) && CandyHelper.HasColor(cell.cellConfig.startItem) && (cell.cellConfig.startColor == ColorKind.None)) {
				noUsingColor++;
			}
		}
		for (int i = 0; i < 100; i++) {
			if (i > 0) {
				Debug.Log("Retry fill " + i);
				foreach (Cell cell in cells) {
					if ((cell.candy != null) && cell.CanFill()) {
						cell.candy.KillSilent();
					}
				}
			}
			bool hasCanPossiblyFallDown = false;
			bool mergable = false;
			foreach (Cell cell in cells) {
				if (cell.CanFill()) {
					ColorKind? color = null;
					if (cell.cellConfig.startColor != ColorKind.None) {
						color = cell.cellConfig.startColor;
					}
					// An exception in one cell is logged, and the other cells still get filled.
					try {
						cell.FillCandy(null, null, cell.cellConfig.startItem, color, true, cell.cellConfig);
						if (cell.candy != null) {
							mergable = true;
						}
						if ((cell.candy != null) && cell.candy.CanPossiblyFallDown()) {
							hasCanPossiblyFallDown = true;
						}
					} catch (Exception e) {
						Debug.LogError(e);
					}
				}
			}
			// Moves are counted without requiring candies to be Ready, since the level has not
			// started.
			var currentMoves = GetPossibleMoves(false);
			if ((currentMoves.Count > 0) || !mergable || hasCanPossiblyFallDown || (noUsingColor < 10)) {
				break;
			}
		}
		CheckTargetCandies();
		ResetHintTimer();
	}

	private int GetCandyCountOnStart(ItemCount itemCount) {
		int count = 0;
		foreach (Cell cell in cells) {
			if ((cell.candy != null) && cell.candy.FitOnStart(itemCount)) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// The shuffling flag drops a new request while one runs; ShuffleCoroutine clears it at the
	/// end.
	/// </summary>
	private void Shuffle(bool booster) {
		if (!shuffling) {
			shuffling = true;
			StartCoroutine(ShuffleCoroutine(booster));
		}
	}





	/// <summary>
	/// Holds the timer lock and a board Lock for the whole shuffle and disables boosters. A booster
	/// shuffle makes one attempt. Otherwise it makes up to 50 attempts in developer or tutorial
	/// mode and 300 elsewhere, one second apart. If no attempt yields a swap and it was not a
	/// booster, the level is lost with NoPossibleMoves. Otherwise it waits until every candy is
	/// Ready before releasing the locks.
	/// </summary>
	private IEnumerator ShuffleCoroutine(bool booster) {
		Debug.Log("ShuffleCoroutine+");
		BoosterPanel.DisableAllButtons();
		LockTimer();
		Lock();

		var bonusShow = false;
		var timer = new Timer(2f);
		// Continues when the big text reports done or after two seconds, whichever comes first.
		GuiBase.SpawnBigText(Localization.Get("ShuffleAction"), () => bonusShow = true);
		SoundUtils.PlaySound(SoundFxManager.instance.Shuffle, 1);
		while (!bonusShow && !timer.IsEnded()) {
			yield return null;
		}

		var isDeveloping = (GlobalSetup.developer || tutorial.IsActive());

		var maxShuffleCount = booster ? 1 : isDeveloping ? 50 : 300;
		var found = false;
		int count;
		for (count = 0; count < maxShuffleCount; count++) {
			if (count > 0) {
				Debug.Log("Shuffle " + count);
			}
			// Collect candies and cells
			var candies = new List<CandyObject>();
			var cellsLeft = new List<Cell>();
			var cellsArray = The.gameLogic.cells;
			// Every shuffleable candy is detached before any is placed again, so all target cells
			// are empty during reassignment.
			for (var i = 0; i < cellsArray.GetLength(0); i++) {
				for (var j = 0; j < cellsArray.GetLength(1); j++) {
					var cell = cellsArray[i, j];
					if (cell.CanShuffle()) {
						var candy = cell.candy;
						cellsLeft.Add(cell);

						candy.ClearCell();
						candies.Add(candy);
					}
				}
			}
			// Shuffle
			Utils.Shuffle(candies);
			// Apply
			int k = 0;
			foreach (var cell in cellsLeft) {
				if (k < candies.Count) {
					CandyObject candy = candies[k];
					// Candies that ReplaceOnShuffle or carry a changeling are destroyed, and their
					// cell gets a fresh normal candy instead.
					if (candy.ReplaceOnShuffle() || IsChangeling(candy)) {
						candy.KillSilent(true);
						cell.AddNormalCandy();
					} else {
						candy.SetCell(cell, () => { }, false, true, true);
					}
					k++;
				}
			}
			if (k < candies.Count) {
				Debug.LogError("i < candies");
			}

			// Marks each movable candy and its neighbours Ready so that CanSwap with checkReady
			// true can pass, then looks for any legal swap.
			foreach (Cell cell in cellsArray) {
				CandyObject candy = cell.candy;
				if (candy != null) {
					if (candy.CanMove()) {
						candy.Ready = true;
						foreach (XY xy in Neighbours4) {
							CandyObject neighbour = cell.GetNeighbour(xy.x, xy.y);
							if (neighbour != null) {
								neighbour.Ready = true;
								if (CanSwap(candy, neighbour, true)) {
									found = true;
								}
							}
						}
					}
				}
			}

			if (found) {
				foreach (Cell cell in The.gameLogic.cells) {
					// Multi-cell candies are left out of this second SetCell pass.
					if ((cell.candy != null) && !CandyHelper.IsMultiCellCandy(cell.candy.GetKind())) {
						cell.candy.SetCell(cell, null, false, true);
					}
				}
				break;
			} else {
				yield return new WaitForSeconds(1);
			}
		}
		if (!found && !booster) {
			The.gameLogic.Lose(LostCondition.NoPossibleMoves);
		} else {
			yield return null;
			// Counts visited cells across the waits; past ten times the cell count it only logs
			// and keeps waiting.
			int max = 0;
			while (true) {
				var ready = true;
				foreach (Cell cell in The.gameLogic.cells) {
					if ((cell.candy != null) && !cell.candy.Ready) {
						ready = false;
					}
					max++;
				}
				if (ready) {
					break;
				} else {
					yield return new WaitForSeconds(1);
				}
				if (max > cells.GetLength(0) * cells.GetLength(1) * 10) {
					Debug.LogError("Very long shuffle");
				}
			}
		}

		Unlock();
		ResetHintTimer();
		UnlockTimer();
		shuffling = false;
		Debug.Log("ShuffleCoroutine-");
		BoosterPanel.EnableAllButtons();

		if (booster) {
			OnBoosterUsed(SpellKind.Shuffle);
		}
	}

	/// <summary>
	/// Runs onIfNotWin only if CheckWin does not start a win at this moment.
	/// </summary>
	private IEnumerator PreLoseCoroutine(Action onIfNotWin) {
		if (!CheckWin()) {
			onIfNotWin();
		}
		yield break;
	}

	/// <summary>
	/// Each LockTimer needs one UnlockTimer; IsTimerLocked is true while any are outstanding.
	/// </summary>
	protected void LockTimer() {
		timerLock++;
	}

	protected void UnlockTimer() {
		timerLock--;
	}

	private bool IsTimerLocked() {
		return timerLock > 0;
	}


	/// <summary>
	/// Takes (column, row), reads cells[row, column], and returns null outside the grid.
	/// </summary>
	public Cell GetCell(int x, int y) {
		if ((x < 0) || (x >= The.level.numberOfColumns) || (y < 0) || (y >= The.level.numberOfRows)) {
			return null;
		}
		return cells[y, x];
	}




	/// <summary>
	/// A legal swap counts a move and takes two Locks, one released by each candy's SetCell
	/// callback through CheckActivate. Both callbacks call CheckActivate, which acts only when both
	/// candies pass IsUnlockedAndReadyInProgress. In dev mode, an illegal swap still exchanges the
	/// candies, with no move, locks or activation.
	/// </summary>
	public bool Swap(CandyObject a, CandyObject b) {
		if (CanSwap(a, b, true) && The.gameLogic.CanMove()) {
			MakeMove();
			Lock();
			Lock();
			Cell aCell = a.Cell;
			Cell bCell = b.Cell;

			a.SetReadyFalse();
			b.SetReadyFalse();

			a.ClearCell();
			b.ClearCell();
			a.SetCell(bCell, () => {
				CheckActivate(a, b);
			});
			b.SetCell(aCell, () => {
				CheckActivate(a, b);
			});
			return true;
		} else if (dev && !GlobalSetup.bot) {
			Cell aCell = a.Cell;
			Cell bCell = b.Cell;

			a.ClearCell();
			b.ClearCell();
			a.SetCell(bCell);
			b.SetCell(aCell);
			return true;
		}
		return false;
	}

	/// <summary>
	/// a gets the first chance to activate against b, and b tries only if a declines; then both
	/// check for burns.
	/// </summary>
	protected void CheckActivate(CandyObject a, CandyObject b) {
		Unlock();
		if (a.IsUnlockedAndReadyInProgress() && b.IsUnlockedAndReadyInProgress()) {
			if (!a.ActivateOnSwap(b)) {
				if ((b != null) && (a != null)) {
					b.ActivateOnSwap(a);
				}
			}
			a.CheckBurn(true);
			b.CheckBurn(true);
		}
	}

	/// <summary>
	/// Flushes pending neighbour kills, cancels any invoked combo reset, flags the coming
	/// AfterMove, adds the per-move time bonus and clears the hint. WinCoroutine also calls it for
	/// each bonus candy, so those add to moves.
	/// </summary>
	private void MakeMove() {
		tutorial.ClearTutorialFade();
		KillNeighbours();
		CancelInvoke("ResetScoreMult");
		afterMoveCalled = false;
		CancelHint();
		moves++;
		TimeLimit += The.level.addTimeForEveryMove;
		ResetHintTimer();
		GameGui.instance.Sync();
	}

	/// <summary>
	/// Stops the animation on every candy on the board, not only the hinted pair.
	/// </summary>
	public void CancelHint() {
		if (hint != null) {
			foreach (CandyObject candy in hint) {
				candy.StopAnimating();
			}
		}
		hint = new List<CandyObject>();
		foreach (Cell cell in cells) {
			if (cell.candy != null) {
				cell.candy.StopAnimating();
			}
		}
	}

	public void ResetHintTimer() {
		hintShowed = false;
	}

	private bool CanMove() {
		return CheatsAi || (gameStarted && !gameEnded);
	}

	/// <summary>
	/// Needs orthogonal adjacency with no wall between the cells. For a horizontal pair the left
	/// cell's wall blocks it; for a vertical pair the smaller-row cell's wallHorizontal blocks it.
	/// Example: cells in columns 3 and 4 of one row cannot swap when the column-3 cell has wall
	/// set.
	/// </summary>
	public bool CanSwapHard(CandyObject a, CandyObject b) {
		var swapXHard = (Mathf.Abs(a.Cell.column - b.Cell.column) == 1) && (a.Cell.row == b.Cell.row);
		var swapYHard = (Mathf.Abs(a.Cell.row - b.Cell.row) == 1) && (a.Cell.column == b.Cell.column);
		if (swapXHard) {
			var left = a.Cell.column < b.Cell.column ? a.Cell : b.Cell;
			if (left.wall) {
				return false;
			}
		}
		if (swapYHard) {
			var top = a.Cell.row < b.Cell.row ? a.Cell : b.Cell;
			if (top.wallHorizontal) {
				return false;
			}
		}
		return swapYHard || swapXHard;
	}

	/// <summary>
	/// Also needs both candies to be user-movable, and a combo from either side unless the level
	/// sets ignoreComboOnMove.
	/// </summary>
	private bool CanSwap(CandyObject a, CandyObject b, bool checkReady) {
		if (!CanSwapHard(a, b)) { return false; }
		return a.CanMoveUser() && b.CanMoveUser() && (a.CanSwap(b, checkReady) || b.CanSwap(a, checkReady) || The.level.ignoreComboOnMove);
	}

	/// <summary>
	/// Exchanges two candies' Cell references and cell occupants directly, with no animation or
	/// ready handling.
	/// </summary>
	public void SpawnCandyTemp(CandyObject a, CandyObject b) {
		Cell c = a.Cell;
		a.Cell = b.Cell;
		b.Cell = c;
		a.Cell.candy = a;
		b.Cell.candy = b;
	}

	// Update is called once per frame
	private void Update() {
		// Counts changed elsewhere during the frame are pushed to the GUI once here.
		if (TotalNoOfJellies != totalNoOfJelliesPrev) {
			totalNoOfJelliesPrev = TotalNoOfJellies;
			GameGui.instance.Sync();
		}
		if (TotalNoOfChocolate != totalNoOfChocolatePrev) {
			totalNoOfChocolatePrev = TotalNoOfChocolate;
			GameGui.instance.Sync();
		}

		if (IsUnlocked() && (lastNumberOfChangeling != changelingCandies.Count)) {
			lastNumberOfChangeling = changelingCandies.Count;
			GameGui.instance.Sync();
		}

		PintHelper.CheckHacking();
		if (!gameStarted) {
			return;
		}
		// The clock advances only when started, not ended, not timer-locked, with no popup, free
		// input and a ready board, so cascades and popups do not use up time.
		if (!gameEnded && gameStarted && !IsTimerLocked()) {
			if (!IngamePopup.PopupsShown()) {
				if (!IsInputLocked() && IsReady()) {
					passedTime += Time.deltaTime * timerScale;
					chocolateNextSpawnTimer += Time.deltaTime * timerScale;
					if (resetScoreMultTime < passedTime) {
						ResetScoreMult();
					}
				}
			}
		}
		// The chocolate spread on timer levels is checked every started frame, but its timer grows
		// only while the clock runs.
		if (The.level.IsChocolateTimer && (chocolateNextSpawnTimer > The.level.ChocolateSpawnDelay)) {
			chocolateNextSpawnTimer = 0f;
			Chocolate.EatNeighbour();
			ResetHintTimer();
		}
		Cheats();
		if (!IsFallLocked()) {
			Fall();
		}
		// AfterMove runs once per move, only after the board has settled; hint, win and time-loss
		// checks then repeat on every ready frame.
		if (!IsInputLocked() && IsReady() && !shuffling) {
			if (!afterMoveCalled) {
				afterMoveCalled = true;
				AfterMove();
			}
			if (IsReady()) {
				if (!initialReset) {
					initialReset = true;
					ScheduleResetScoreMove();
				}
				CheckHint();
				CheckWin();
				CheckLoseTimeLimit();
				if (GlobalSetup.bot && !IngamePopup.PopupsShown()) { // Bot
					CheckPossibleMoves();
				}
			}
		}
	}

	/// <summary>
	/// Order: the pending streak action fires first, then neighbour kills, burns, moving jelly and
	/// chocolate. Win is checked before lose, so a final move that meets the goal sets gameEnded
	/// and CheckLose returns. Changelings are copied and the set cleared before each live one takes
	/// a board Lock and starts its colour change.
	/// </summary>
	private void AfterMove() {
		if (scheduledStreakScoreAction != null) {
			scheduledStreakScoreAction();
			scheduledStreakScoreAction = null;
		}
		KillNeighbours();
		CheckBurn();
		MovingJelly.CheckMovingJelly();
		CheckChocolate();
		CheckWin();
		CheckLose();
		ScheduleResetScoreMove();
		foreach (Cell cell in cells) {
			if (cell.candy != null) {
				cell.candy.AfterMove();
			}
		}
		var copy = new List<CandyObject>(changelingCandies);
		changelingCandies.Clear();
		foreach (CandyObject c in copy) {
			if ((c != null) && !c.killed && c.Cell != null) {
				The.gameLogic.Lock();
				StartChangeColor(c);
			}
		}
		tutorial.CheckNextOnCandyMove();
		CheckHint();
		CheckTargetCandies();
	}

	/// <summary>
	/// Instantiates the changeling prefab under the candy and registers the pair through
	/// SetChangeling.
	/// </summary>
	public void AddChangeling(CandyObject candy) {
		var changelingGO = NGUITools.AddChild(candy.gameObject, GamePrefabs.instance.changeling);
		var changeling = changelingGO.GetComponent<Changeling>();
		SetChangeling(candy, changeling);
	}

	/// <summary>
	/// Links candy and changeling both ways and adds the candy to changelingCandies.
	/// </summary>
	public void SetChangeling(CandyObject candy, Changeling changeling) {
		The.gameLogic.changelingCandies.Add(candy);
		changeling.transform.parent = candy.transform;
		changeling.candy = candy;
		candy.changeling = changeling;

	}

	/// <summary>
	/// Detaches the changeling from its candy and fires its Changed animation trigger; the Lock
	/// taken in AfterMove is not released here.
	/// </summary>
	private void StartChangeColor(CandyObject c) {
		c.changeling.transform.parent = null;
		c.changeling.GetComponent<Animator>().SetTrigger("Changed");
	}

	/// <summary>
	/// Example: at passedTime 12.3 the combo resets once the clock passes 13.3, so each score keeps
	/// the combo for one more second of game time.
	/// </summary>
	private void ScheduleResetScoreMove() {
		resetScoreMultTime = passedTime + 1f;
	}

	private void CheckHint() {
		if (!hintShowed) {
			hintShowed = true;

			CheckPossibleMoves();
		}
	}

	/// <summary>
	/// True only when a tutorial step is active and that step's kind is BoosterTutorial; false when
	/// either game logic or tutorial is missing.
	/// </summary>
	public static bool IsBoosterTutorialActive() {
		GameLogic gameLogic = The.gameLogic;
		if (gameLogic == null) {
			return false;
		}
		Tutorial tutorial = gameLogic.tutorial;
		if (tutorial == null) {
			return false;
		}
		int? tutorialStep = tutorial.tutorialStep;
		return tutorialStep.HasValue && (The.level.tutorial[tutorialStep.Value].tutorialKind == TutorialKind.BoosterTutorial);
	}

	/// <summary>
	/// In developer, tutorial or forced mode the hint is the highest-scoring swap. Otherwise it is
	/// a random one, and the current pair is kept while it is still among the moves. With no moves
	/// it ends the tutorial, or shuffles when no tutorial is active. Booster tutorials and
	/// unsettled boards defer the scan by resetting the hint flag.
	/// </summary>
	internal void CheckPossibleMoves(bool forceBest = false) {
		CancelHint();
		CheckBurn();
		if (!IsReady() || IsBoosterTutorialActive()) {
			ResetHintTimer();
			return;
		}
		var hints = GetPossibleMoves(true);

		if (hints.Count > 0) {
			if (GlobalSetup.developer || tutorial.IsActive() || forceBest) {
				hint = GetBestMove(hints);
			} else {
				var exist = false;
				foreach (var hi in hints) {
					// The pair must match in the same order; with fewer than two hinted candies
					// nothing matches.
					if ((hint.Count >= 2) && (hi[0] == hint[0]) && (hi[1] == hint[1])) {
						exist = true;
					}
				}
				if (!exist) {
					hint = GetRandomMove(hints);
				}
			}

			if (!IsInputLocked()) {
				UpdateHint();
			}

			ProcessAI(hints);
		} else {
			if (tutorial.IsActive()) {
				tutorial.DisableTutorial();
			} else {
				Shuffle(false);
			}
		}
	}

	/// <summary>
	/// CanSwap gives the same answer in both directions, so each legal pair is listed twice, once
	/// from each candy.
	/// </summary>
	private List<List<CandyObject>> GetPossibleMoves(bool checkReady) {
		var hints = new List<List<CandyObject>>();
		foreach (Cell cell in cells) {
			var candy = cell.candy;
			if ((candy != null) && candy.CanMoveUser()) {
				foreach (XY xy in Neighbours4) {
					CandyObject neighbour = cell.GetNeighbour(xy.x, xy.y);
					if ((neighbour != null) && CanSwap(candy, neighbour, checkReady)) {
						var list = new List<CandyObject>();
						list.Add(candy);
						list.Add(neighbour);
						hints.Add(list);
					}
				}
			}
		}
		return hints;
	}

	private static List<CandyObject> GetRandomMove(List<List<CandyObject>> hints) {
		return hints[Random.Range(0, hints.Count)];
	}

	/// <summary>
	/// Plays only for the cheat AI or the bot on free input with no popup. On time-limit levels
	/// each bot move also uses two seconds of game time.
	/// </summary>
	private void ProcessAI(List<List<CandyObject>> hints) {
		if (CheatsAi || (GlobalSetup.bot && !IsInputLocked() && !IngamePopup.PopupsShown())) {
			var hintSwap = GetBestMove(hints);
			if (hintSwap != null) {
				Swap(hintSwap[0], hintSwap[1]);

				if (The.level.IsTimeLimit) {
					passedTime += 2;
				}
			}
		}
	}

	/// <summary>
	/// The first pair with the top score wins ties; returns null only for an empty list.
	/// </summary>
	private List<CandyObject> GetBestMove(List<List<CandyObject>> hints) {
		var bestScore = int.MinValue;
		List<CandyObject> hintSwap = null;
		foreach (var hi in hints) {
			var score = GetComboScore(hi[0], hi[1]);
			if (score > bestScore) {
				bestScore = score;
				hintSwap = hi;
			}
		}
		return hintSwap;
	}

	private int GetComboScore(CandyObject a, CandyObject b) {
		int result = a.GetEstimatedScore();
		result += b.GetEstimatedScore();
		result += a.GetSwapEstimation(b);
		return result;
	}


	/// <summary>
	/// AnimateIn gets 0 while a tutorial is active and 2 otherwise, and the tutorial finger is
	/// placed on the pair.
	/// </summary>
	public void UpdateHint() {
		if (hint != null) {
			foreach (CandyObject candy in hint) {
				candy.StopAnimating();
				candy.AnimateIn(tutorial.IsActive() ? 0 : 2);
			}
			tutorial.CheckFinger(hint);
		}
	}


	/// <summary>
	/// Works only when GlobalSetup.cheats is on. F11 maps to win, lose, or using up all moves and
	/// time, depending on the extra flags passed to Utils.GetKeyDown. F12 also raises MoveLimit to
	/// 1000000.
	/// </summary>
	private void Cheats() {
		GlobalLogic.Cheats();
		if (GlobalSetup.cheats) {
			if (Utils.GetKeyDown(KeyCode.F10)) {
				Shuffle(false);
			}

			if (Utils.GetKeyDown(KeyCode.F11)) {
				Win();
			}
			if (Utils.GetKeyDown(KeyCode.F6)) {
				BoosterMegaCandy();
			}
			if (Utils.GetKeyDown(KeyCode.F11, false, true)) {
				Lose(LostCondition.MovesOut);
			}
			if (Utils.GetKeyDown(KeyCode.F11, false, false, true)) {
				moves = MoveLimit;
				passedTime = TimeLimit.GetValue();
				GameGui.instance.Sync();
			}
			if (Utils.GetKeyDown(KeyCode.F12)) {
				CheatsAi = !CheatsAi;
				MoveLimit = 1000000;
				CheckPossibleMoves();
			}

			if (Utils.GetKeyDown(KeyCode.F8)) {
				Wealth.Add(WealthType.RUBIES, 1000, TransactionType.Cheats);
			}

			if (Utils.GetKeyDown(KeyCode.F7)) {
				BoosterBestHint();
			}
		}
	}

	/// <summary>
	/// Ignored before start, after end, under the cheat AI, or once PintHelper.WasHacked is set;
	/// calls Win itself on success.
	/// </summary>
	private bool CheckWin() {
		if (!gameStarted || gameEnded || CheatsAi || PintHelper.WasHacked) {
			return false;
		}
		if (IsWin()) {
			Win();
			return true;
		}
		return false;
	}

	/// <summary>
	/// The three target-item conditions share the empty-target test, and WinCondition.None never
	/// wins.
	/// </summary>
	private bool IsWin() {
		bool win = false;
		switch (The.level.WinCondition) {
			case WinCondition.None: {
				break;
			}
			case WinCondition.Scores: {
				if (WinByScores()) {
					win = true;
				}
				break;
			}
			case WinCondition.DestroyTargetItems:
			case WinCondition.CollectTargetItems:
			case WinCondition.ShowTargetItems: {
				if (WinByEmptyTargetItems()) {
					win = true;
				}
				break;
			}
			case WinCondition.DestroyAllJelly: {
				if (WinByDestroyAllJelly()) {
					win = true;
				}
				break;
			}
			case WinCondition.DestroyAllChocolate: {
				if (WinByDestroyAllChocolate()) {
					win = true;
				}
				break;
			}
			case WinCondition.DestroyAllMovingJelly: {
				if (WinByDestroyAllMovingJelly()) {
					win = true;
				}
				break;
			}
			case WinCondition.DestroyAllCakeCandy: {
				if (WinByDestroyAllCakeCandy()) {
					win = true;
				}
				break;
			}
			case WinCondition.DestroyAllCreme: {
				if (WinByDestroyAllCreme()) {
					win = true;
				}
				break;
			}
			case WinCondition.DestroyAllChangeling: {
				if (WinByDestroyAllChangeling()) {
					win = true;
				}
				break;
			}
			default: {
				Debug.LogError("Unknown " + The.level.WinCondition);
				break;
			}
		}
		return win;
	}

	/// <summary>
	/// A target list that is empty, or whose counts are all zero or less, wins at once.
	/// </summary>
	private bool WinByEmptyTargetItems() {
		foreach (ItemCount target in targetCandies) {
			if (target.Count > 0) {
				return false;
			}
		}
		return true;
	}


	private bool WinByDestroyAllChocolate() {
		return TotalNoOfChocolate <= 0;
	}

	private bool WinByDestroyAllJelly() {
		return TotalNoOfJellies <= 0;
	}

	private bool WinByDestroyAllMovingJelly() {
		return TotalNoOfMovingJellies <= 0;
	}

	private bool WinByDestroyAllCakeCandy() {
		return TotalNoOfCakes <= 0;
	}

	private bool WinByDestroyAllCreme() {
		return TotalNoOfCreme <= 0;
	}

	/// <summary>
	/// Requires the board to be unlocked, because AfterMove empties the set while changeling
	/// animations still hold Locks.
	/// </summary>
	private bool WinByDestroyAllChangeling() {
		return IsUnlocked() && (changelingCandies.Count == 0);
	}

	private bool WinByScores() {
		return score >= The.level.TargetScore;
	}

	/// <summary>
	/// gameEnded makes repeated calls return before a second WinCoroutine starts.
	/// </summary>
	public override void Win() {
		if (gameEnded) {
			return;
		}
		base.Win();
		gameEnded = true;
		StartCoroutine(WinCoroutine());
	}

	/// <summary>
	/// After the completion effect, leftover moves become bonus line candies; on time-limit levels
	/// it is leftover seconds divided by three. Each bonus replaces a random normal candy and
	/// counts as a move. They come in waves of at most 27, with the delay shrinking 5% per candy
	/// and WaitForCrash after each wave. Example: 40 moves left gives waves of 27 and 13.
	/// </summary>
	private IEnumerator WinCoroutine() {
		BlockInput();
		BoosterPanel.DisableAllButtons();
		GameGui.instance.DisableGameUI();
		yield return new WaitForSeconds(0.75f);
		if (!SoundUtils.IsVoicesMuted()) {
			SoundUtils.PlaySound(SoundFxManager.instance.winCoroutineStart, 1);
		}
		if (GameGui.instance.TaskCompleteEffect != null) {
			GameGui.instance.TaskCompleteEffect.SetActive(true);
			Pause();
			var timer = new RealTimer(2);
			while (!timer.IsEnded()) {
				yield return null;
			}
			Unpause();
			GameGui.instance.TaskCompleteEffect.SetActive(false);
		}
		// Writes into The.level itself, raising the colour count to at least 5 for the bonus
		// cascades.
		The.level.numberOfColours = Mathf.Max(The.level.numberOfColours, 5);
		yield return StartCoroutine(WaitForCrash());
		var bonusForTime = 3;
		var bonusCandies = The.level.IsMoveLimit ? LeftMoves : The.level.IsTimeLimit ? TimeLeft / bonusForTime : 0;
		while (bonusCandies > 0) {
			int createdCandies = 0;
			var delay = 0.2f;
			while (bonusCandies > 0 && createdCandies < 27) {
				var possibleCandies = new List<NormalCandy>();
				Cell[,] cellsArray = The.gameLogic.cells;
				for (int i = 0; i < cellsArray.GetLength(0); i++) {
					for (int j = 0; j < cellsArray.GetLength(1); j++) {
						Cell cell = cellsArray[i, j];
						var candy = cell.candy as NormalCandy;
						if (candy != null) {
							possibleCandies.Add(candy);
						}
					}
				}
				if (possibleCandies.Count > 0) {
					// On time-only levels each bonus uses three seconds, and if under three then
					// remain, those go too. Example: 4 seconds left drops to 1, then to 0.
					if (!The.level.IsMoveLimit && The.level.IsTimeLimit) {
						passedTime += bonusForTime;
						if (TimeLeft < bonusForTime) {
							passedTime += TimeLeft;
						}
					}
					bonusCandies--;
					createdCandies++;
					MakeMove();
					NormalCandy victim = possibleCandies[Random.Range(0, possibleCandies.Count)];
					ColorKind color = victim.GetColor();
					Cell cell = victim.Cell;
					victim.KillSilent();

					// RandomRange(0, 2) yields 0 or 1, choosing one of two orientations; a
					// colourless victim passes null as the colour.
					var orientation = (LineCandyOrientation)(The.gameLogic.RandomRange(0, 2) == 0 ? 0 : 1);
					cell.AddLineCandy(color == ColorKind.None ? null : color, orientation);
					yield return new WaitForSeconds(delay);

					delay *= 0.95f;
				} else {
					break;
				}
			}
			if (createdCandies == 0) {
				break;
			} else {
				yield return StartCoroutine(WaitForCrash());
			}
		}

		yield return new WaitForSeconds(1);

		LevelComplete();
	}

	/// <summary>
	/// firstPassed is read before SetLevelCompleted marks the level, so the reward sees a first
	/// clear. Stats and rewards happen only in campaign mode. When The.progress is null the reward
	/// is still applied, with firstPassed false.
	/// </summary>
	private void LevelComplete() {
		Debug.Log("LevelComplete");
		gameFinished = true;
		if (The.gameKind == GameKind.Campaign) {
			var firstPassed = false;
			if (The.progress != null) {
				if (!ProgressLogic.IsLevelCompleted(The.level)) {
					firstPassed = true;
				}
				ProgressLogic.SetLevelCompleted(The.level.Campaign, The.level.Index, score);
				var stars = ProgressLogic.GetStars(The.level);
				LevelStat.CollectLevelStat(The.level.IndexTotal, score, stars, string.Empty, true, !firstPassed, UsedBoostersCount(), startingRubies, Wealth.Get(WealthType.RUBIES) - startingRubies, Wealth.Get(WealthType.RUBIES));
			}
			GlobalLogic.ApplyReward(The.level, firstPassed);
		}
		SoundUtils.PlaySound(SoundFxManager.instance.Win, 1);
		LevelCompleteFinish();
	}

	protected virtual void LevelCompleteFinish() {
		WinLevelPopup.ShowPopup();
	}

	/// <summary>
	/// Explodes one candy at a time and waits for the board to settle, until a pass finds none or
	/// 1000 passes. After five seconds, time speeds up by 1.015 to the power of the extra seconds,
	/// capped at 100, and colours rise by mult/4 up to 6. Example: 50 s in gives mult about 1.95,
	/// so play runs about twice as fast with no extra colour. Both values are restored at the end.
	/// </summary>
	private IEnumerator WaitForCrash() {
		if (The.level.WinCondition == WinCondition.ShowTargetItems) {
			yield break;
		}
		var startTime = Time.time;
		var originalColors = The.level.numberOfColours;
		for (int i = 0; i < 1000; i++) {
			var any = false;
			Cell[,] cellsArray = The.gameLogic.cells;
			for (var i1 = 0; i1 < cellsArray.GetLength(0); i1++) {
				for (var j = 0; j < cellsArray.GetLength(1); j++) {
					Cell cell = cellsArray[i1, j];
					CandyObject candy = cell.candy;
					if ((candy != null) && candy.CanExplode() && candy.Cell.CanExplode()) {
						candy.BurnCoroutine(true, false, The.gameLogic.GenerateComboId());
						any = true;
						break;
					}
				}
				if (any) {
					break;
				}
			}
			do {
				var time = Time.time - startTime - 5;
				if (time > 0) {
					var mult = Mathf.Clamp(Mathf.Pow(1.015f, time), 0, 100);
					Utils.SetTimeScale(GlobalSetup.GetTimeScale() * mult);
					The.level.numberOfColours = Mathf.Min(originalColors + ((int) mult / 4), 6);
				}
				yield return null;
			} while (!IsReady());
			if (!any) {
				break;
			}
		}
		Utils.SetTimeScale(GlobalSetup.GetTimeScale());
		The.level.numberOfColours = originalColors;
		CheckPossibleMoves();
	}

	/// <summary>
	/// Allows one line effect per row or column per half second, and stamps the time even when it
	/// refuses. Example: calls at 10.0 and 10.3 on one row: the first passes, the second is refused
	/// and restamps the row, so the next passes only after 10.8.
	/// </summary>
	public bool IsLineEffectAllowed(int column, int row, LineCandyOrientation orientation) {
		bool allowed;
		if (orientation == LineCandyOrientation.Horizontal) {
			allowed = (lastLineEffectAtRow[row] == 0) || (Time.time > lastLineEffectAtRow[row] + 0.5f);
			lastLineEffectAtRow[row] = Time.time;
		} else {
			allowed = (lastLineEffectAtColumn[column] == 0) || (Time.time > lastLineEffectAtColumn[column] + 0.5f);
			lastLineEffectAtColumn[column] = Time.time;
		}
		return allowed;
	}

	/// <summary>
	/// Starts the loss check only when moves or time are used up.
	/// </summary>
	private void CheckLose() {
		if (!gameStarted || gameEnded || CheatsAi) {
			return;
		}
		if (IsGameEnded()) {
			StartCoroutine(CheckLoseCoroutine());
		}
	}

	/// <summary>
	/// Blocks input while limits are out and waits out falls; once checkLoseTimer expires, a win
	/// takes priority. For moves or time out it unblocks and goes through PreLose to MayLose. There
	/// the level is lost, or checkLoseStarted is cleared so a later check can run once moves or
	/// time were added. If the limits stop being out, it unblocks and ends.
	/// </summary>
	private IEnumerator CheckLoseCoroutine() {
		if (checkLoseStarted) {
			yield break;
		}
		checkLoseStarted = true;

		Debug.Log("CheckLoseCoroutine");
		BlockInput();
		while (IsGameEnded()) {
			if (CanPossiblyFallDown()) {
				yield return null;
			} else {
				if (checkLoseTimer.IsEnded()) {
					if (IsWin()) {
						UnblockInput();
						yield break;
					}

					if (IsGameEndedByMoveLimit()) {
						Debug.Log("IsGameEndedByMoveLimit");
						UnblockInput();
						PreLose(() => {
							if (IsGameEndedByMoveLimit()) {
								MayLose(SpellKind.AddMoves, () => {
									if (IsGameEndedByMoveLimit()) {
										Lose(LostCondition.MovesOut);
									} else {
										checkLoseStarted = false;
									}
								}, () => {
									checkLoseStarted = false;
								});
							} else {
								checkLoseStarted = false;
							}
						});
						yield break;
					}

					if (IsGameEndedByTimeLimit()) {
						UnblockInput();
						Debug.Log("IsGameEndedByTimeLimit");
						PreLose(() => {
							if (IsGameEndedByTimeLimit()) {
								MayLose(SpellKind.AddTime, () => {
									if (IsGameEndedByTimeLimit()) {
										Lose(LostCondition.TimeOut);
									} else {
										checkLoseStarted = false;
									}
								}, () => {
									checkLoseStarted = false;
								});
							} else {
								checkLoseStarted = false;
							}
						});
						yield break;
					}
				}
				// Rechecks once per second until the lose timer has run out.
				yield return new WaitForSeconds(1);
			}
		}
		UnblockInput();
		checkLoseStarted = false;
		Debug.Log("CheckLoseCoroutine fiish");
	}

	private void PreLose(Action onIfNotWin) {
		StartCoroutine(PreLoseCoroutine(onIfNotWin));
	}

	/// <summary>
	/// True when any candy on the board reports CanPossiblyFallDown.
	/// </summary>
	private bool CanPossiblyFallDown() {
		foreach (Cell cell in cells) {
			if ((cell.candy != null) && cell.candy.CanPossiblyFallDown()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Takes a Lock that the popup callback releases. When the spell can be cast now, SpellPopup
	/// opens and onFinishUse picks the branch by whether limits are still out. Otherwise
	/// BuySpellPopup opens; afterwards a castable spell is cast and treated as bought, else the
	/// loss goes ahead.
	/// </summary>
	private void MayLose(SpellKind spell, Action onNotBuyBooster, Action onBuyBooster) {
		Lock();
		Action useBoosterLocal = () => {
			Unlock();
			if (GlobalLogic.CanCastNow(spell)) {
				The.gameLogic.CastBooster(spell);
				onBuyBooster();
			} else {
				onNotBuyBooster();
			}
		};
		Action onFinishUse = () => {
			Debug.LogError("onFinishUse Unlock on MayLose");
			Unlock();
			if (IsGameEnded()) {
				onNotBuyBooster();
			} else {
				onBuyBooster();
			}
		};
		if (GlobalLogic.CanCastNow(spell)) {
			SpellPopup.ShowPopup(spell, onFinishUse, false, false);
		} else {
			Debug.Log("BuySpellPopup.ShowPopup");
			BuySpellPopup.ShowPopup(spell, false, useBoosterLocal);
		}
	}

	/// <summary>
	/// True when either the move limit or the time limit is used up.
	/// </summary>
	private bool IsGameEnded() {
		return IsGameEndedByMoveLimit() || IsGameEndedByTimeLimit();
	}

	private void CheckLoseTimeLimit() {
		if (!gameStarted || gameEnded || CheatsAi) {
			return;
		}
		if (IsGameEndedByTimeLimit()) {
			StartCoroutine(CheckLoseCoroutine());
		}
	}

	/// <summary>
	/// moves grows in MakeMove; reaching MoveLimit exactly ends the level.
	/// </summary>
	private bool IsGameEndedByMoveLimit() {
		return The.level.IsMoveLimit && (moves >= MoveLimit);
	}

	private bool IsGameEndedByTimeLimit() {
		return The.level.IsTimeLimit && (passedTime >= TimeLimit);
	}

	/// <summary>
	/// A second call only reshows the lost popup when no popup is up. Stats are collected only in
	/// campaign mode.
	/// </summary>
	public override void Lose(LostCondition lostCondition, Action closeButtonAction = null) {
		if (gameEnded) {
			Debug.Log("Game already Ended!");
			if (!IngamePopup.PopupsShown()) {
				LiveLostPopup.ShowPopup(lostCondition, closeButtonAction);
			}
			return;
		}
		gameEnded = true;
		gameFinished = true;
		GlobalLogic.UpdateTimesFailed(lostCondition);
		if (The.gameKind == GameKind.Campaign) {
			LevelStat.CollectLevelStat(The.level.IndexTotal, score, 0, lostCondition.ToString(), false, ProgressLogic.IsLevelCompleted(The.level), UsedBoostersCount(), startingRubies, Wealth.Get(WealthType.RUBIES) - startingRubies, Wealth.Get(WealthType.RUBIES));
		}
		SoundUtils.PlaySound(SoundFxManager.instance.GameFailed, 1);
		LiveLostPopup.ShowPopup(lostCondition, closeButtonAction);
	}


	/// <summary>
	/// Ready only when every candy is Ready, not about to fall and not locked; empty cells do not
	/// block it.
	/// </summary>
	public bool IsReady() {
		foreach (Cell cell in cells) {
			CandyObject candy = cell.candy;
			if (candy != null) {
				if (!candy.Ready || candy.CanFallDown() || candy.IsLocked()) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// False for out-of-range columns and while the board is locked; otherwise it checks only the
	/// Ready flag of the column's candies.
	/// </summary>
	public bool IsReadyColumn(int column) {
		if ((column < 0) || (column >= The.level.numberOfColumns) || !IsUnlocked()) {
			return false;
		}
		for (int i = 0; i < The.level.numberOfRows; i++) {
			if ((cells[i, column].candy != null) && !cells[i, column].candy.Ready) {
				return false;
			}
		}
		return true;
	}

	private void CheckBurn() {
		foreach (Cell cell in cells) {
			if (cell.candy != null) {
				cell.candy.CheckBurn();
			}
		}
	}

	/// <summary>
	/// Scans from the last row to the first. If any candy that can fall is still busy, generators
	/// skip this frame. Generators fill only when empty and CanMove. Then comes a second straight
	/// pass, and diagonal falls only for candies that cannot fall straight.
	/// </summary>
	private void Fall() {
		var fallBusy = false;
		for (int i = The.level.numberOfRows - 1; i >= 0; i--) {
			for (int j = 0; j < The.level.numberOfColumns; j++) {
				Cell cell = cells[i, j];
				if (!cell.TeleportEnabled()) {
					continue;
				}
				if (cell.candy == null) {
					continue;
				}
				if (!cell.candy.CanFallDown()) {
					continue;
				}
				if (cell.candy.IsUnlockedAndReadyInProgress()) {
					cell.candy.CheckFallDown();
				} else {
					fallBusy = true;
				}
			}
		}
		if (!fallBusy) {
			for (int j = 0; j < The.level.numberOfColumns; j++) {
				for (int i = 0; i < The.level.numberOfRows; i++) {
					Cell cell = cells[i, j];
					if (cell.IsGenerator && (cell.candy == null) && cell.CanMove()) {
						AddNewCandy(cell);
						SoundFxManager.instance.PlaySpawn();
					}
				}
			}
		}
		for (int i = The.level.numberOfRows - 1; i >= 0; i--) {
			for (int j = 0; j < The.level.numberOfColumns; j++) {
				Cell cell = cells[i, j];
				if ((cell.candy != null) && cell.candy.CanFallDown() && cell.candy.IsUnlockedAndReadyInProgress()) {
					cell.candy.CheckFallDown();
				}
			}
		}
		for (int i = The.level.numberOfRows - 1; i >= 0; i--) {
			for (int j = 0; j < The.level.numberOfColumns; j++) {
				Cell cell = cells[i, j];
				if ((cell.candy != null) && cell.candy.CanFallDiagonal() && !cell.candy.CanFallDown() && cell.candy.IsUnlockedAndReadyInProgress()) {
					cell.candy.CheckFallDiagonal();
				}
			}
		}
	}

	/// <summary>
	/// New candies start one cell against gravity. While the game runs, each spawn adds to
	/// generated, and the first config with Count left where generated divides by its Interval (at
	/// least 1) supplies its item instead. Example: Interval 5 and Count 2 place the item at spawns
	/// 5 and 10, then normal candies.
	/// </summary>
	private void AddNewCandy(Cell cell) {
		int xDiff, yDiff;
		cell.cellConfig.gravity.GetOffset(out xDiff, out yDiff);
		if (!gameEnded) {
			generated++;
			foreach (ItemGeneratorConfig config in The.level.ItemGenerator) {
				var itemGeneratorInterval = Mathf.Max(1, config.Interval);
				if ((config.Count > 0) && (generated % itemGeneratorInterval == 0)) {
					cell.FillCandy(-xDiff, -yDiff, config.ItemKind, config.ColorKind);
					config.Count--;
					return;
				}
			}
		}
		cell.AddNormalCandy(null, Cell.GetTargetPosition(cell.column - xDiff, cell.row - yDiff));
	}

	/// <summary>
	/// Parents the instance under Board, then sets the prefab's local scale again so the board's
	/// scale applies after reparenting.
	/// </summary>
	public GameObject AddChild(GameObject prefab, Vector3 localPosition) {
		if (prefab == null) {
			Debug.LogError("Adding child failed! Prefab is null!");
			return null;
		}

		GameObject child = Instantiate(prefab);
		if (child == null) {
			Debug.LogError("Adding child failed! Instantiate of " + prefab.name + " is null!");
			return null;
		}
		child.transform.parent = Board;
		child.transform.localPosition = localPosition;
		child.transform.localScale = prefab.transform.localScale;
		return child;
	}

	/// <summary>
	/// Gives colours 1 to numberOfColours inclusive, since the upper bound is exclusive.
	/// </summary>
	public ColorKind GetRandomColor() {
		return (ColorKind)RandomRange(1, The.level.numberOfColours+1);
	}

	/// <summary>
	/// Weighted pick: draws below the total and subtracts weights in order until the draw goes
	/// negative. Example: weights 3 and 1: a draw of 2 picks the first and a draw of 3 the second.
	/// With no weights it returns a normal candy of a random colour.
	/// </summary>
	public CandyWeight GenerateNewChangelingObject() {
		if (totalChangelingWeight > 0) {
			int result = RandomRange(0, totalChangelingWeight);
			foreach (CandyWeight candyWeight in The.level.ChangelingWeights) {
				result -= candyWeight.weight;
				if (result < 0) {
					return candyWeight;
				}
			}
		}
		return new CandyWeight {candy = ItemKind.Normal, color = (ColorKind)RandomRange(1, The.level.numberOfColours+1)};
	}

	/// <summary>
	/// Gives only colours 1 or 2.
	/// </summary>
	public ColorKind GetRandomHarvestColor() {
		return (ColorKind) RandomRange(1, 3);
	}

	/// <summary>
	/// Cells hit by several kills are stored once; the real handling waits for KillNeighbours,
	/// which gives them a fresh combo id.
	/// </summary>
	public void OnNeighbourKilled(int column, int row, int comboId) {
		foreach (XY xy in Neighbours4) {
			Cell cell = GetCell(column + xy.x, row + xy.y);
			if (cell != null) {
				killedNeighbours.Add(cell);
			}
		}
	}

	/// <summary>
	/// Streak points move nextScoreAction past every threshold strictly below the total, keeping
	/// only the last action passed. Example: with thresholds 100 and 300, a streak of 350 schedules
	/// the 300 action and skips the 100 one.
	/// </summary>
	public void AddScoreNoMult(int scores, GameObject context, ColorKind colorKind, bool useInStreak = true) {
		if (useInStreak) {
			streakScoreAccumulator += scores;
			if (scheduledStreakScoreAction == null) {
				Action actionToSchedule = null;
				while ((nextScoreAction < ScoresSetup.ScoreActions.Count) && (ScoresSetup.ScoreActions[nextScoreAction].NeededScores < streakScoreAccumulator)) {
					actionToSchedule = ScoresSetup.ScoreActions[nextScoreAction].action;
					nextScoreAction++;
				}
				scheduledStreakScoreAction = actionToSchedule;
			}
		}
		score += scores;
		GameGui.instance.Sync();
		GuiBase.SpawnColoredText(context.transform.position, scores, (int)colorKind);
	}

	/// <summary>
	/// Scores in the same frame share one step: the undo at the top cancels the previous call's
	/// increment. Example: at ScoreMult 2, three scores in one frame each pay twice and leave it at
	/// 3. ScoreMult is clamped to 7 after incrementing.
	/// </summary>
	public void AddScore(int scores, GameObject context, ColorKind colorKind) {
		if (lastScoreMultIncreaseFrame == Time.frameCount) {
			ScoreMult--;
			ComboCount--;
			SyncCombo();
		} else {
			SoundFxManager.instance.PlayLineBurn(ComboCount);
		}
		AddScoreNoMult(scores * ScoreMult, context, colorKind);

		lastScoreMultIncreaseFrame = Time.frameCount;

			ScoreMult++;
			ComboCount++;
		ScheduleResetScoreMove();
		SyncCombo();
		ScoreMult = Mathf.Min(ScoreMult, MaxCombo);
	}

	/// <summary>
	/// For DestroyTargetItems a matching destroyed candy counts down. For ShowTargetItems it counts
	/// back up, since OnCreateCandy counts down. Every destroy ends in CheckTargetCandies, which
	/// may lose the level.
	/// </summary>
	public void OnDestroyCandy(CandyObject candy) {
		if (hint.Contains(candy)) {
			CancelHint();
			ResetHintTimer();
		}
		if ((The.level.WinCondition == WinCondition.DestroyTargetItems) || (The.level.WinCondition == WinCondition.ShowTargetItems)) {
			foreach (ItemCount itemCount in targetCandies) {
				if (candy.Fit(itemCount)) {
					if (The.level.WinCondition == WinCondition.DestroyTargetItems) {
						itemCount.Decrease();
					} else {
						itemCount.Count++;
					}
					UpdateGoal();
				}
			}
		}
		CheckTargetCandies();
	}

	/// <summary>
	/// Only ShowTargetItems levels count candies on creation.
	/// </summary>
	public void OnCreateCandy(CandyObject candy) {
		if (The.level.WinCondition == WinCondition.ShowTargetItems) {
			foreach (ItemCount itemCount in targetCandies) {
				if (candy.Fit(itemCount)) {
					itemCount.Decrease();
					Debug.Log("Left " + itemCount);
					UpdateGoal();
				}
			}
		}
	}

	private void UpdateGoal() {
		GameGui.instance.Sync();
	}

	/// <summary>
	/// Only CollectTargetItems levels count harvests; each matching target also plays the collect
	/// sound.
	/// </summary>
	public void OnHarvestCollected(CandyObject candy) {
		if (The.level.WinCondition == WinCondition.CollectTargetItems) {
			foreach (ItemCount itemCount in targetCandies) {
				if (candy.Fit(itemCount)) {
					itemCount.Decrease();
					Debug.Log("Left " + itemCount);
					UpdateGoal();
					SoundUtils.PlaySound(SoundFxManager.instance.HarvestCollected, 1);
				}
			}
		}
	}

	public void BoosterTimeFreeze() {
		timerScale = 0.5f;
		OnBoosterUsed(SpellKind.TimeFreeze);
	}

	public void BoosterShuffle() {
		Shuffle(true);
	}

	/// <summary>
	/// Adds to TimeLimit rather than reducing passedTime, so TimeLeft grows by the given seconds.
	/// </summary>
	public void AddTime(int seconds) {
		TimeLimit += seconds;
		Debug.Log("Now time: " + TimeLimit);
		GameGui.instance.Sync();
	}

	public void BoosterAddTime(int seconds) {
		AddTime(seconds);
		OnBoosterUsed(SpellKind.AddTime);
	}

	public void AddMoves(int movesToAdd) {
		MoveLimit += movesToAdd;
		Debug.Log("Now moves: " + MoveLimit);
		GameGui.instance.Sync();
	}

	public void BoosterAddMoves(int movesToAdd) {
		AddMoves(movesToAdd);
		OnBoosterUsed(SpellKind.AddMoves);
	}

	/// <summary>
	/// The Lock taken here is released inside the coroutine once popups have closed.
	/// </summary>
	public void BoosterMegaCandy() {
		Lock();
		StartCoroutine(BoosterMegaCandyCoroutine());
	}

	public void BoosterJoker(int count) {
		Lock();
		StartCoroutine(BoosterJokerCoroutine(count));
	}

	public void BoosterKillerCandy() {
		killerActivated = true;
		NGUITools.SetActive(GameGui.instance.KillerHelper, true);
		BoosterPanel.SetBoosterActiveState(SpellKind.Killer, true);
	}

	protected internal override void UnCastBooster(SpellKind booster) {
		if ((booster == SpellKind.Killer) && killerActivated) {
			killerActivated = false;
			castingBooster = false;
			NGUITools.SetActive(GameGui.instance.KillerHelper, false);
			BoosterPanel.SetBoosterActiveState(booster, false);
		}
	}

	public void BoosterBestHint() {
		CheckPossibleMoves(true);
		OnBoosterUsed(SpellKind.BestHint);
	}

	/// <summary>
	/// Picks a random normal candy to become the Mega candy; when none exists, it logs and
	/// OnBoosterUsed is not called, so no booster is consumed.
	/// </summary>
	private IEnumerator BoosterMegaCandyCoroutine() {
		while (IngamePopup.PopupsShown()) {
			yield return null;
		}
		yield return new WaitForSeconds(0.1f);
		Unlock();
		var possibleCandies = new List<BaseColorCandy>();
		Cell[,] cellsArray = The.gameLogic.cells;
		for (int i = 0; i < cellsArray.GetLength(0); i++) {
			for (int j = 0; j < cellsArray.GetLength(1); j++) {
				Cell cell = cellsArray[i, j];
				var candy = cell.candy as NormalCandy;
				if (candy != null) {
					possibleCandies.Add(candy);
				}
			}
		}
		if (possibleCandies.Count > 0) {
			BaseColorCandy victim = possibleCandies[RandomRange(0, possibleCandies.Count)];
			Debug.Log(victim);
			Cell cell = victim.Cell;
			victim.Kill(true, null, true);
			cell.AddMegaCandy();
			OnBoosterUsed(SpellKind.Mega);
		} else {
			Debug.LogError("No space for Mega candy");
		}
	}

	/// <summary>
	/// Places count jokers on random normal candies 0.1 s apart, each kept locked until all are
	/// placed. Then the board Lock from BoosterJoker is released and burns are checked.
	/// </summary>
	private IEnumerator BoosterJokerCoroutine(int count) {
		while (IngamePopup.PopupsShown()) {
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		BlockInput();
		var newCandies = new List<CandyObject>();
		for (var i = 0; i < count; i++) {
			var possibleCandies = new List<BaseColorCandy>();
			Cell[,] cellsArray = The.gameLogic.cells;
			for (int i1 = 0; i1 < cellsArray.GetLength(0); i1++) {
				for (var j = 0; j < cellsArray.GetLength(1); j++) {
					Cell cell = cellsArray[i1, j];
					var candy = cell.candy as NormalCandy;
					if (candy != null) {
						possibleCandies.Add(candy);
					}
				}
			}
			if (possibleCandies.Count > 0) {
				BaseColorCandy victim = possibleCandies[RandomRange(0, possibleCandies.Count)];
				Cell cell = victim.Cell;
				victim.KillSilent();
				cell.AddJokerCandy();
				cell.candy.Lock();
				newCandies.Add(cell.candy);
			} else {
				Debug.LogError("No space for Santa candy");
			}
			yield return new WaitForSeconds(0.1f);
		}

		foreach (var candy in newCandies) {
			candy.Unlock();
		}
		Unlock();
		CheckBurn();
		UnblockInput();
		OnBoosterUsed(SpellKind.Joker);
	}

	/// <summary>
	/// One use: the first available cell touched after the Killer booster gets its effect. Returns
	/// false when no killer is armed or the cell is unavailable.
	/// </summary>
	public bool CustomTouch(Cell cell) {
		if (killerActivated && cell.IsAvailable()) {
			killerActivated = false;
			cell.ActivateKiller();
			UpdateGoal();
			OnBoosterUsed(SpellKind.Killer);
			return true;
		}
		return false;
	}

	public void Lock() {
		locked++;
	}

	public void Unlock() {
		locked--;
	}

	public bool IsUnlocked() {
		return locked == 0;
	}

	/// <summary>
	/// Each block also restarts the lose timer, so a loss cannot be decided within a second of it.
	/// </summary>
	public void BlockInput() {
		inputIsBlocked++;
		ResetLoseTimer();
	}

	public void ResetLoseTimer() {
		checkLoseTimer = new Timer(1);
	}

	/// <summary>
	/// Restarts the lose timer only if input is still blocked after this call.
	/// </summary>
	public void UnblockInput() {
		inputIsBlocked--;
		if (inputIsBlocked > 0) {
			ResetLoseTimer();
		}
	}

	/// <summary>
	/// Also true whenever the board is not ready.
	/// </summary>
	public bool IsInputLocked() {
		return inputIsBlocked > 0 || !IsReady();
	}

	public void LockFall() {
		lockedFall++;
	}

	public void UnlockFall() {
		lockedFall--;
	}

	private bool IsFallLocked() {
		return lockedFall > 0;
	}

	/// <summary>
	/// Recounts cells whose content is AbstractJelly and logs when the count differs from
	/// TotalNoOfJellies.
	/// </summary>
	public void CheckJelly() {
		int allJelliesUsed = 0;
		foreach (Cell cell in cells) {
			if (cell.content is AbstractJelly) {
				allJelliesUsed++;
			}
		}
		if (allJelliesUsed != TotalNoOfJellies) {
			Debug.LogError(allJelliesUsed + " " + TotalNoOfJellies);
		}
	}

	/// <summary>
	/// Normal cells use the Block sprite and jelly kinds use their enum name; any other kind logs
	/// and gives an empty name.
	/// </summary>
	public static string GetSpriteCell(CellKind startItem, ColorKind startColor = ColorKind.None) {
		switch (startItem) {
			case CellKind.Normal:
				return "Block";
			case CellKind.Jelly1:
			case CellKind.Jelly2:
			case CellKind.MovingJelly:
			case CellKind.Jelly3:
			case CellKind.Jelly4:
				return startItem.ToString();
			default:
				Debug.LogError("Unknown start item:" + startItem);
				return string.Empty;
		}
	}

	/// <summary>
	/// Builds the sprite name from the kind, usually plus the colour name. Defused bombs share the
	/// Bomb sprite, LineCandy uses the horizontal one, and Jelly and MovingJelly use the cell
	/// sprites.
	/// </summary>
	public static string GetSprite(ItemKind startItem, ColorKind startColor = ColorKind.None) {
		switch (startItem) {
			case ItemKind.BonusTurn:
				return "BonusMove" + startColor;
			case ItemKind.BonusTime:
			case ItemKind.BonusBooster:
				return startItem + startColor.ToString();
			case ItemKind.Bomb:
			case ItemKind.BombDefused:
				return ItemKind.Bomb + startColor.ToString();
			case ItemKind.NormalWithChangeling:
				return ItemKind.AnyChangeling.ToString();
			case ItemKind.AnyChangeling:
				return startItem.ToString();
			case ItemKind.None:
				return string.Empty;
			case ItemKind.Normal:
				return startItem + startColor.ToString();
			case ItemKind.Mega:
				return startItem.ToString();
			case ItemKind.Dummy:
			case ItemKind.Creme1:
			case ItemKind.Creme2:
			case ItemKind.Creme3:
			case ItemKind.Creme4:
			case ItemKind.ChocolateGenerator:
				return startItem.ToString();
			case ItemKind.Fantik:
				return startItem + startColor.ToString();
			case ItemKind.Joker:
				return startItem.ToString();
			case ItemKind.Harvest:
				return startItem + startColor.ToString();
			case ItemKind.LineCandy:
				return ItemKind.LineHorizontal + startColor.ToString();
			case ItemKind.LineHorizontal:
				return startItem + startColor.ToString();
			case ItemKind.LineVertical:
				return startItem + startColor.ToString();
			case ItemKind.Cake:
				return "CakeCandy";
			case ItemKind.Score:
				return "Score";
			case ItemKind.Jelly:
				return CellKind.Jelly3.ToString();
			case ItemKind.Chocolate:
				return "Chocolate";
			case ItemKind.MovingJelly:
				return CellKind.MovingJelly.ToString();
			default:
				Debug.LogError("Unknown start item:" + startItem);
				return string.Empty;
		}
	}

	/// <summary>
	/// Does nothing with zero boosters left. Uses fixed amounts: 10 moves, 30 seconds, 5 jokers.
	/// The count drops in OnBoosterUsed, which shuffle, mega, joker and killer reach only later.
	/// </summary>
	public override void CastBooster(SpellKind spellKind) {
		var boosterCount = GlobalLogic.GetBoosterCount(spellKind);
		if (boosterCount == 0) {
			return;
		}
		castingBooster = true;
		switch (spellKind) {
			case SpellKind.TimeFreeze: {
				BoosterTimeFreeze();
				break;
			}
			case SpellKind.AddMoves: {
				BoosterAddMoves(10);
				break;
			}
			case SpellKind.AddTime: {
				BoosterAddTime(30);
				break;
			}
			case SpellKind.Shuffle: {
				BoosterShuffle();
				break;
			}
			case SpellKind.Joker: {
				BoosterJoker(5);
				break;
			}
			case SpellKind.Mega: {
				BoosterMegaCandy();
				break;
			}
			case SpellKind.Killer: {
				BoosterKillerCandy();
				break;
			}
			case SpellKind.BestHint: {
				BoosterBestHint();
				break;
			}
			default: {
				Debug.LogError("Unknown booster " + spellKind);
				break;
			}
		}

		CheckBoosterTutorialAfterCast(spellKind);
	}

	private void CheckBoosterTutorialAfterCast(SpellKind spellKind) {
		BoosterPanel.ClearHighlightForAllButtons();
		if (IsBoosterTutorialActive() && castingBooster) {
			BoosterPanel.DisableAllButtons();
			tutorial.ShowFingerForBooster(spellKind);
		}
	}

	/// <summary>
	/// Takes one booster off the count, reports it, hides the killer helper, advances the tutorial
	/// and rescans moves.
	/// </summary>
	protected override void OnBoosterUsed(SpellKind spellKind) {
		base.OnBoosterUsed(spellKind);
		castingBooster = false;
		GlobalLogic.AddBoosterCount(spellKind, -1, true);
		ActivateBooster.CollectBoosterStat(The.level.IndexTotal, spellKind.ToString(), 1, GlobalLogic.GetBoosterCount(spellKind), score, 0, 0, 0);
		NGUITools.SetActive(GameGui.instance.KillerHelper, false);
		BoosterPanel.SetBoosterActiveState(spellKind, false);
		tutorial.CheckNextOnBoosterCast(spellKind);
		CheckPossibleMoves();
	}

	public Vector3 GetGlobalPositionFromLocal(Vector3 position) {
		return Board.TransformPoint(position);
	}

	/// <summary>
	/// Popups can pause only a running level that is not deciding a loss.
	/// </summary>
	public override bool CanPopupsPauseGame() {
		return gameStarted && !gameEnded && !checkLoseStarted;
	}

	public override void PauseThis() {
		GameGui.Pause();
	}

	public override void UnpauseThis() {
		GameGui.Unpause();
	}

	/// <summary>
	/// All cells in one flush share one combo id. The loop works on a copy, and the set is cleared
	/// afterwards, so cells added during the loop are cleared too.
	/// </summary>
	public void KillNeighbours() {
		var comboId = GenerateComboId();
		var copy = new List<Cell>(killedNeighbours);
		foreach (Cell cell in copy) {
			if (!burned.Contains(cell)) {
				cell.OnNeighbourKilled(comboId);
			}
		}
		killedNeighbours.Clear();
		burned.Clear();
		scheduledActivations.Clear();
	}

	/// <summary>
	/// Loses early when a target can no longer be met. Mega and Chocolate targets are skipped.
	/// Kinds with a colour are taken as reachable when their colour is within numberOfColours or a
	/// Normal generator makes it. Otherwise remaining generator counts plus matching board candies
	/// must reach the target. Example: need 5, generators hold 2, board holds 2, so 4 &lt; 5 loses
	/// with NoPossibleHarvest.
	/// </summary>
	private void CheckTargetCandies() {
		if ((The.level.WinCondition == WinCondition.CollectTargetItems) || (The.level.WinCondition == WinCondition.DestroyTargetItems)) {
			// Check that it is possible complete
			foreach (ItemCount target in targetCandies) {
				var skippedKind = target.ItemKind == ItemKind.Mega || target.ItemKind == ItemKind.Chocolate;
				if (skippedKind) {
					continue;
				}
				if (target.Count > 0) {
					var precondition = (target.ItemKind == ItemKind.Normal) || (target.ItemKind == ItemKind.LineHorizontal) || (target.ItemKind == ItemKind.LineCandy) || (target.ItemKind == ItemKind.Fantik) || (target.ItemKind == ItemKind.LineVertical);
					if (precondition) {
						if (The.level.numberOfColours >= (int)target.Color) {
							continue;
						} else {
							var matchByGenerator = false;
							foreach (ItemGeneratorConfig itemGeneratorConfig in The.level.ItemGenerator) {
								if ((itemGeneratorConfig.ItemKind == ItemKind.Normal) && (itemGeneratorConfig.ColorKind == target.Color)) {
									matchByGenerator = true;
								}
							}
							if (matchByGenerator) {
								continue;
							}
						}
					}
					int leftByGenerators = 0;
					foreach (ItemGeneratorConfig itemGeneratorConfig in The.level.ItemGenerator) {
						if (Fit(itemGeneratorConfig, target)) {
							leftByGenerators += itemGeneratorConfig.Count;
						}
					}

					foreach (Cell cell in cells) {
						if ((cell.candy != null) && cell.candy.CanFit(target)) {
							leftByGenerators++;
						}
					}
					if (leftByGenerators < target.Count) {
						lostHarvestNeeded = target.Count;
						lostHarvestLeft = leftByGenerators;
						lostHarvestKind = target.ItemKind;
						lostHarvestColor = target.Color;
						Debug.LogError("It is not possible reach target " + lostHarvestNeeded + "x" + lostHarvestKind + "/" + lostHarvestColor + ". Left only " + lostHarvestLeft);
						Lose(LostCondition.NoPossibleHarvest, The.scenesLogic.Replay);
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// A target with no colour matches any generator colour, and a Bomb generator also counts
	/// toward BombDefused targets.
	/// </summary>
	private bool Fit(ItemGeneratorConfig g, ItemCount target) {
		if ((target.Color != g.ColorKind) && (target.Color != ColorKind.None)) {
			return false;
		}
		if (g.ItemKind == target.ItemKind) {
			return true;
		}
		if ((g.ItemKind == ItemKind.Bomb) && (target.ItemKind == ItemKind.BombDefused)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Chocolate spreads after a move only when none was destroyed in it and the level has no
	/// spread timer; the flag resets every move.
	/// </summary>
	public void CheckChocolate() {
		if (!anyChocolateKilled && !The.level.IsChocolateTimer) {
			Chocolate.EatNeighbour();
		}
		anyChocolateKilled = false;
	}

	public bool IsChangeling(CandyObject candyObject) {
		return changelingCandies.Contains(candyObject);
	}

	/// <summary>
	/// With a fixed seed it returns Next() modulo the span plus min, so max is exclusive as with
	/// Random.Range; max must be greater than min.
	/// </summary>
	public int RandomRange(int min, int max) {
		if (fixedRandomSeed) {
			return fixedRandom.Next() % (max - min) + min;
		}
		return Random.Range(min, max);
	}

	/// <summary>
	/// Every later RandomRange call uses this seeded sequence.
	/// </summary>
	public void SetFixedRandom(int seed) {
		fixedRandomSeed = true;
		fixedRandom = new System.Random(seed);
	}

	/// <summary>
	/// Grid offset with x as the column change and y as the row change.
	/// </summary>
	public struct XY {
		internal int x;
		internal int y;
	}
}
