/*
 * Builds one TargetItem per target of the current level from a prefab and keeps their counts in
 * sync. SetLevel destroys the old items only when the level changes. SyncPanel builds items only
 * while the list is empty, so the prefab must be set before a sync for items to appear.
 */
using System.Collections.Generic;
using UnityEngine;

// Shows one TargetItem per target of the level, made from the GUI's item prefab.
public abstract class TargetItemsPanel : MonoBehaviour
{
	LevelConfig currentLevel;
	TargetItem targetItemPrefab;
	List<TargetItem> items = new List<TargetItem>();

	public void SetLevel(LevelConfig level)
	{
		if (currentLevel != level)
		{
			items.ForEach(x => Destroy(x.gameObject));
			items.Clear();
		}
		currentLevel = level;
	}

	public void SetTargetItemPrefab(TargetItem prefab)
	{
		targetItemPrefab = prefab;
	}

	public void SyncPanel()
	{
		// Items are built once per level, and later calls only refresh the counts.
		if (items.Count == 0 && targetItemPrefab != null)
		{
			foreach (ItemCount target in currentLevel.TargetCandies)
			{
				var item = NGUITools.AddChild(gameObject, targetItemPrefab.gameObject).GetComponent<TargetItem>();
				item.SetLevel(currentLevel);
				item.SetItemCount(target);
				items.Add(item);
			}
			var grid = GetComponentInChildren<UIGrid>();
			if (grid != null)
			{
				// Lays out the newly added children.
				grid.Reposition();
			}
		}
		items.ForEach(x => x.Sync());
	}
}
