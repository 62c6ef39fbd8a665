/*
 * A coloured piece whose kind is set at start and which grants one gold reward when it is removed
 * silently.
 */
using System;
using UnityEngine;

public class GoldCandy : ColorCandy {
  ItemKind itemKind;

  public void ManualStart(Cell cell, ItemKind kind) {
    itemKind = kind;
    ManualStart(cell);
  }

  public override ItemKind GetKind() {
    return itemKind;
  }

  /// <summary>
  /// The color is derived from the kind, e.g. kind value 3 gives 13.
  /// </summary>
  public override ColorKind GetColor() {
    return (ColorKind)(10 + ((int)itemKind));
  }

  public override void KillSilent(bool stopCoroutines, bool effect) {
    if (!killed && The.gameLogic.gameStarted)
      RewardHelper.Process(RewardType.GOLD, 1, string.Empty, String.Empty);
    base.KillSilent(stopCoroutines, effect);
  }
}
