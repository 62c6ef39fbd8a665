using UnityEngine;
using System.Collections;

/// <summary>
/// Runs a level's step-by-step tutorial. tutorialStep indexes The.level.tutorial, and null means
/// normal play. CreateTutorial grants the level's free boosters and starts at step 0.
/// SetupTutorialStep then masks which cells can move or be seen and shows the step's popup. A candy
/// move advances a non-booster step, and a matching spell cast advances a booster step.
/// ShowNextTutorialStep either ends the tutorial after the last step or blocks input for one second
/// before setting up the next step. A finger coroutine moves a marker between the first two hint
/// candies until it is stopped.
/// </summary>
public class Tutorial : MonoBehaviour {
	
	// Index of the current tutorial step in the active tutorial. If tutorial is not active, the value is null, and the game is in normal mode.
	internal int? tutorialStep;

	/// <summary>
	/// The single finger marker in the scene. StopAnimateTutorialFinger destroys it, and that call
	/// runs first in every step setup and every finger animation start.
	/// </summary>
	private GameObject tutorialFinger;
	
	/// <summary>
	/// currentStep and NeedFinger cast tutorialStep to int, which throws when it is null, so
	/// callers check this first.
	/// </summary>
	public bool IsActive() {
		return tutorialStep != null;
	}
	
	/// <summary>
	/// Does nothing when inactive. With three steps, step 2 becomes 3, 3 &gt;= 3 holds, and the
	/// tutorial is disabled. Step 0 becomes 1, and the next step is set up after a delay.
	/// </summary>
	private void ShowNextTutorialStep() {
		if (tutorialStep != null) {
			tutorialStep++;
			if (tutorialStep >= The.level.tutorial.Count) {
				DisableTutorial();
			} else {
				StartCoroutine(SetupTutorialCoroutine());
			}
		}
	}
	
	/// <summary>
	/// Uses the same cell flags as an inactive tutorial, so every cell becomes movable and visible.
	/// It also removes the finger but leaves tutorialStep unchanged.
	/// </summary>
	public void ClearTutorialFade() {
		foreach(Cell cell in The.gameLogic.cells) cell.SetTutorial(true, true);
		StopAnimateTutorialFinger();
	}

	/// <summary>
	/// Input stays blocked for one second between steps; afterwards it is unblocked and the hint
	/// refreshed before the new step is applied.
	/// </summary>
	IEnumerator SetupTutorialCoroutine() {
		The.gameLogic.BlockInput();
		yield return new WaitForSeconds(1f);
		The.gameLogic.UnblockInput();
		The.gameLogic.UpdateHint();
		SetupTutorialStep();
	}

	/// <summary>
	/// With the step cleared, SetupTutorialStep takes its else branch, which closes the popup and
	/// restores all cells.
	/// </summary>
	public void DisableTutorial() {
		tutorialStep = null;
		SetupTutorialStep();
	}

	/// <summary>
	/// Needs the finger prefab and at least one hint entry. The animation loop itself moves the
	/// finger only while the hint holds two or more candies.
	/// </summary>
	void AnimateTutorialFinger() {
		StopAnimateTutorialFinger();
		if (GamePrefabs.instance.tutorialFinger == null) {
			Debug.LogError("Tutorial finger is null!");
			return;
		}
		if (The.gameLogic.hint.Count > 0) {
			CreateFinger();
			// Started by name so that the StopCoroutine call with the same string can stop it.
			StartCoroutine("AnimateTutorialFingerCoroutine");
		} else {
			Debug.LogError("Hint count = 0. Unable to get position for tutorialFinger");
		}
	}

	void CreateFinger() {
		tutorialFinger = The.gameLogic.AddChild(GamePrefabs.instance.tutorialFinger, Vector3.zero);
	}

	void CreateBoosterFinger() {
		// Falls back to the normal finger prefab when no booster finger is assigned.
		tutorialFinger = The.gameLogic.AddChild(GamePrefabs.instance.tutorialBoosterFinger ?? GamePrefabs.instance.tutorialFinger, Vector3.zero);
	}

	void StopAnimateTutorialFinger() {
		StopCoroutine("AnimateTutorialFingerCoroutine");
		Destroy(tutorialFinger);
	}

	/// <summary>
	/// Loops until stopped. Each cycle spends 0.75 seconds lerping from hint[0] to hint[1] by the
	/// timer's GetCompletePercent value, for example the midpoint at 0.5, then pauses 0.5 seconds.
	/// If the hint drops below two candies, the move phase ends early.
	/// </summary>
	public IEnumerator AnimateTutorialFingerCoroutine() {
		while (true) {
			Timer t = new Timer(0.75f);
			while (!t.IsEnded() && The.gameLogic.hint.Count >= 2) {
				tutorialFinger.transform.localPosition = Vector3.Lerp(The.gameLogic.hint[0].Cell.localPosition, The.gameLogic.hint[1].Cell.localPosition, t.GetCompletePercent());
				yield return null;
			}
			t = new Timer(0.5f); // Пауза между анимациями
			while(!t.IsEnded()) yield return null;
		}
	}
	
	/// <summary>
	/// Returns false, and grants no boosters, when the level has no steps. Boosters are added
	/// before step 0, so a booster step can be played. Otherwise it returns whether the popup was
	/// shown.
	/// </summary>
	public bool CreateTutorial() {
		if (The.level.tutorial.Count > 0) {
			foreach(var booster in The.level.freeBoosters) {
				GlobalLogic.AddTempBooster(booster.spellKind, booster.count);
			}
			tutorialStep = 0;
			return SetupTutorialStep();
		}
		return false;
	}
	
	/// <summary>
	/// A cell stays visible with no tutorial, when the step reveals it, when its config marks it
	/// unavailable, or when no fade prefab exists.
	/// </summary>
	public bool IsCellVisible(Cell cell) {
		if (tutorialStep == null || The.level.tutorial[(int)tutorialStep].IsCellVisible(cell.row, cell.column) || !cell.cellConfig.isAvalable || GamePrefabs.instance.tutorialFade == null) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same rule as IsCellVisible, but without the availability exception.
	/// </summary>
	public bool CanMoveCell(Cell cell) {
		if (tutorialStep == null || The.level.tutorial[(int)tutorialStep].CanMoveCell(cell.row, cell.column) || GamePrefabs.instance.tutorialFade == null) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Clears booster highlights and the finger first, so nothing from the previous step remains. A
	/// booster step locks the UI to its spell, and CheckNextOnBoosterCast unlocks it. Returns false
	/// when inactive or when no cell is available.
	/// </summary>
	bool SetupTutorialStep() {
		BoosterPanel.ClearHighlightForAllButtons();
		StopAnimateTutorialFinger();
		if (tutorialStep != null) {
		
			TutorialStep step = The.level.tutorial[(int)tutorialStep];
			if (step.tutorialKind == TutorialKind.BoosterTutorial && step.spellTutorial != SpellKind.None) {
				BoosterPanel.SetHighlight(step.spellTutorial);
				BoosterPanel.DisableAllExcept(step.spellTutorial);
				GameGui.instance.DisableGameUI();
			}
			
			foreach(var cell in The.gameLogic.cells) cell.SetTutorial(CanMoveCell(cell), IsCellVisible(cell));
			
			
			Cell firstCell = null;
			// There is no break, so the popup anchors at the last available cell in iteration
			// order.
			foreach(var cell in The.gameLogic.cells) if (cell.IsAvailable()) firstCell = cell;
			if (firstCell != null) {
				The.gameLogic.CheckPossibleMoves(true);
				return TutorialScreen.ShowPopup(step.tutorialKind, The.gameLogic.GetGlobalPositionFromLocal(firstCell.localPosition));
			}
		} else {
			TutorialScreen.CloseTutorialPopup();
			foreach(var cell in The.gameLogic.cells) cell.SetTutorial(true, true);
		}
		return false;
	}

	/// <summary>
	/// Throws when the tutorial is inactive; CheckFinger tests IsActive first.
	/// </summary>
	public bool NeedFinger() {
		return The.level.tutorial[(int) tutorialStep].tutorialKind != TutorialKind.BoosterTutorial;
	}

	public void CheckFinger(System.Collections.Generic.List<CandyObject> hint) {
		// The finger is shown only on non-booster steps of an active tutorial.
		if (IsActive() && NeedFinger()) {
			AnimateTutorialFinger();
		}
	}

	/// <summary>
	/// The UI is re-enabled on every cast, even outside a tutorial. The step advances only when the
	/// cast spell matches the booster step's spell.
	/// </summary>
	public void CheckNextOnBoosterCast(SpellKind spellKind) {
		BoosterPanel.EnableAllButtons();
		GameGui.instance.EnableGameUI();
		
		if (IsActive() && currentStep.tutorialKind == TutorialKind.BoosterTutorial && currentStep.spellTutorial == spellKind) {
			ShowNextTutorialStep();
		}
	}
	public TutorialStep currentStep {
		// Throws when tutorialStep is null; use only while IsActive is true.
		get { return The.level.tutorial[(int) tutorialStep]; }
	}

	/// <summary>
	/// Any candy move advances a non-booster step.
	/// </summary>
	public void CheckNextOnCandyMove() {
		if (IsActive() && currentStep.tutorialKind != TutorialKind.BoosterTutorial) {
			ShowNextTutorialStep();
		}
	}

	/// <summary>
	/// Places the booster finger on the first movable cell in iteration order. With no tutorial
	/// active, every cell is movable, so that is the first cell.
	/// </summary>
	public void ShowFingerForBooster(SpellKind spellKind) {
		foreach(var cell in The.gameLogic.cells) if (CanMoveCell(cell)) {
			CreateBoosterFinger();
			tutorialFinger.transform.localPosition = cell.localPosition;
			break;
		}
	}
}
