/*
 * Adds no members to TargetItemsPanel, only a distinct component type.
 */
using UnityEngine;

public class CollectTargetItemsPanel: TargetItemsPanel
{
}
