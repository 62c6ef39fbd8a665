/*
 * Shows one level target as an icon and a remaining count. SetItemCount picks the sprite from the
 * target's kind and color. Sync reads the count, clamps it and repaints the label; each of its
 * steps is virtual so a subclass can replace it.
 */
using UnityEngine;

// One goal counter; as the panel's item prefab it shows one of the level's target ItemCounts.
public class TargetItem : MonoBehaviour
{
	public UILabel count;
	public UISprite icon;
	public Color colorZero = Color.green;
	public Color colorMany = Color.white;

	internal LevelConfig currentLevel;
	internal LevelConfig currentLevelCod;
	internal int newCount;
	internal int currentCount;
	internal ItemCount virtualItemCount;
	internal TargetItem targetItemPrefab;

	public void SetLevel(LevelConfig level)
	{
		currentLevel = level;
		currentLevelCod = level;
	}

	public void SetTargetItemPrefab(TargetItem prefab)
	{
		targetItemPrefab = prefab;
	}

	public void SetSprite(string spriteName)
	{
		if (icon != null)
		{
			icon.spriteName = spriteName;
		}
	}

	internal void SetItemCount(ItemCount itemCount)
	{
		virtualItemCount = itemCount;
		SetSprite(GameLogic.GetSprite(itemCount.ItemKind, itemCount.Color));
	}

	public void Sync()
	{
		GetVirtualItemCount();
		SetNewCount();
		currentCount = newCount;
		SyncLabels();
	}

	public virtual void SetNewCount()
	{
		// Negative counts show as 0; for example, -2 displays 0 in the zero color.
		newCount = Mathf.Max(0, virtualItemCount.Count);
	}

	public virtual ItemCount GetVirtualItemCount()
	{
		return virtualItemCount;
	}

	public virtual void SyncLabels()
	{
		if (count != null)
		{
			count.text = currentCount.ToString();
			// With the inspector defaults, the label turns green once the count reaches 0 and is
			// white otherwise.
			count.color = currentCount <= 0 ? colorZero : colorMany;
		}
	}
}
