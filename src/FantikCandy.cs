/*
 * Implements the bomb piece. Clearing it only arms it: ActivateBomb stores a radius, blocks input
 * and sets bombActivated. The blast waits until the game logic reports ready; then any bomb's
 * Update scans the board, and CheckBomb starts the Bomb coroutine. Bomb clears the square around
 * the piece and, on the final pass, removes the piece itself. Line burns and bomb-on-bomb swaps
 * fire one blast at once without removing the piece, and arm a second blast that fires later.
 */
using UnityEngine;
using System.Collections;

public class FantikCandy : BombAbstractCandy {
  bool bombActivated;
  bool bombStarted;
  int bombRadius;
  bool bombWait;

  public void ManualStart(Cell cell, ColorKind color, bool silent) {
    ManualStart(cell, color);
    if (!silent) {
      SoundUtils.PlaySound(SoundFxManager.instance.TransformToFantik, 1);
    }
  }

  public override ItemKind GetKind() {
    return ItemKind.Fantik;
  }

  /// <summary>
  /// Refuses once the bomb is armed, exploding or killed, so one piece never triggers twice.
  /// </summary>
  override protected bool CanExplodeInternal() {
    return !bombActivated && !bombStarted && !killed;
  }

  /// <summary>
  /// A line burn fires a radius-1 blast now, then arms a second one. Bomb reads bombWait before
  /// ActivateBomb sets it, so the first blast doesn't wait and the armed one waits 0.5 s.
  /// </summary>
  override protected IEnumerator BurnPrivate(bool scores, bool lineBurn, int comboId) {
    if (lineBurn) {
      StartCoroutine(Bomb(1, false, comboId));
      ActivateBomb(1, true, comboId);      
    } else {
      Kill(true, comboId, true);
    }
    yield break;
  }

  /// <summary>
  /// Only arms the bomb, and a null comboId gets a fresh one. Repeat calls while the bomb is armed
  /// or exploding do nothing.
  /// </summary>
  override public void Kill(bool killNeighbours, int? comboId = null, bool killJelly = true) {
    if (!bombActivated && !bombStarted) {
      ActivateBomb(1, false, comboId ?? The.gameLogic.GenerateComboId());
    }
  }

  void ActivateBomb(int radius, bool wait, int comboId) {
    OnCandyKilled(comboId);
    BlockInput();
    bombRadius = radius;
    bombActivated = true;
    bombWait = wait;
  }

  public override bool CanSwap(CandyObject b, bool checkReady) {
    return b is FantikCandy || b is LineCandy || base.CanSwap(b, checkReady);
  }

  override protected bool ActivateOnSwapPrivate(CandyObject b) {
    // Both pieces of a bomb swap share one comboId.
    int comboId = The.gameLogic.GenerateComboId();
    FantikCandy fantik = b as FantikCandy;
    if (fantik != null) {
      BigBurn(comboId);
      fantik.BigBurn(comboId);
      return true;
    }

    var line = b as LineCandy;
    if (line != null) {
      line.StartBurnFantik(this, this.Cell, comboId);
      return true;
    }

    return false;
  }

  void BigBurn(int comboId) {
    StartCoroutine(Bomb(2, false, comboId));
    ActivateBomb(2, false, comboId);
  }

  void Update () {
    base.Update();

    // Armed, exploding or dying pieces show level 2.
    if (killed || needToKill || bombStarted) {
      SetLevel2();
    } else if (bombActivated) {
      SetLevel2();
    } else {
      SetLevel1();
    }

    // Each bomb scans the whole board, but the bombStarted guard in CheckBomb starts each armed
    // bomb only once.
    if (The.gameLogic.IsReady() && !killed) {
      // search bomb fantiks
      foreach (var cell in The.gameLogic.cells) {
        FantikCandy fantik = cell.candy as FantikCandy;
        if (fantik != null) {
          fantik.CheckBomb();
        }
      }
    }
  }

  void CheckBomb() {
    if (!bombStarted && bombActivated && !killed) {
      UnblockInput();
      bombStarted = true;
      bombActivated = false;
      StartCoroutine(Bomb(bombRadius, true, The.gameLogic.GenerateComboId()));
    }
  }

  IEnumerator Bomb(int radius, bool kill, int comboId) {
    BringToFrontRenderer();
    LockThis();
    if (bombWait) {
      yield return new WaitForSeconds(0.5f);
    }
    SoundUtils.PlaySound(SoundFxManager.instance.fantikExplodeSound, 1);

    GameObject effect;
    if (!kill) {
      effect = Instantiate(GamePrefabs.instance.fantik1Explosion, transform.position, Quaternion.identity) as GameObject;     
    } else {
      effect = Instantiate(GamePrefabs.instance.fantik2Explosion, transform.position, Quaternion.identity) as GameObject;     
    }
    effect.AddComponent<CandyEffect>().ManualStart(UnlockThis);

    Cell cell = this.Cell;
    The.gameLogic.AddScoreNoMult(ScoresSetup.fantikCandyKill, gameObject, GetColor(), true);

    // Covers the square around the cell without its centre: radius 1 hits 8 cells and radius 2
    // hits 24. Off-board cells come back null and are skipped.
    for (int dx = -radius; dx <= radius; dx++) {
      for (int dy = -radius; dy <= radius; dy++) {
        if (dx != 0 || dy != 0) {
          Cell c = The.gameLogic.GetCell(cell.column + dx, cell.row + dy);
          if (c != null) {
            // Burnable candy with physics is pushed, and other burnable candy is burned. Cells
            // without burnable candy have their content cleared.
            if (c.candy != null && c.CanBurnCandy()) {
              CandyPhysics cp = c.candy.gameObject.GetComponent<CandyPhysics>();
              if (cp) {
                cp.ApplyForce(this, comboId);
              } else
                c.candy.BurnCoroutine(false, true, comboId);
            } else {
              c.ClearContent(comboId);
            }
          }
        }
      }
    }

    if (kill) {
      // burn self
      CandyKill(false, true, true, comboId, true);
    }
    bombStarted = false;
  }

  public override int GetEstimatedScore() {
    return 50;
  }

	public override int GetScore() {
		return ScoresSetup.fantikCandyKill;
	}
}
