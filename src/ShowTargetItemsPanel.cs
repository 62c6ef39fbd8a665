/*
 * Win-condition panel for showing target items, using TargetItemsPanel's behaviour unchanged.
 */
using UnityEngine;

public class ShowTargetItemsPanel : TargetItemsPanel {
}
