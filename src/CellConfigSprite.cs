/*
 * Displays one grid cell of a level layout. SetConfig picks the block sprite from the cell kind
 * and shows or hides the item, cage and collector overlays. When the cell is unavailable, it hides
 * the whole object instead. SetPosition places and scales the cell on the grid independently of
 * the config.
 */
using UnityEngine;

public class CellConfigSprite : MonoBehaviour 
{
	/// <summary>
	/// Grid step in local units; SetPosition multiplies cell indices by it.
	/// </summary>
	public const int CellSize = 26;
	public const float CellScale = 0.33f;
	CellConfig cellConfig;
	
	public UISprite block;
	public UISprite collector;
	public UISprite item;
	public UISprite cage;
	
	public void SetConfig(CellConfig newcellConfig)
	{
		cellConfig = newcellConfig;
		
		if(cellConfig.isAvalable)
		{
			NGUITools.SetActive(gameObject, true);
			
			// Cell kinds not listed here leave the block's previous sprite name in place.
			switch(cellConfig.cellKind)
			{
			case CellKind.Normal:
				block.spriteName = "Block";
				break;
			case CellKind.Jelly1:
				block.spriteName = "Jelly1";
				break;
			case CellKind.Jelly2:
				block.spriteName = "Jelly2";
				break;
			case CellKind.Jelly3:
				block.spriteName = "Jelly3";
				break;
			case CellKind.Jelly4:
				block.spriteName = "Jelly4";
				break;
			case CellKind.MovingJelly:
				block.spriteName = "MovingJelly";
				break;
			}
			
			// The item is enabled first, then the switch hides it again for no item or for a
			// normal item of random color.
			NGUITools.SetActive(item.gameObject, true);
			item.spriteName = GameLogic.GetSprite(cellConfig.startItem, cellConfig.startColor);
			
			switch(cellConfig.startItem)
			{
			case ItemKind.None:
				NGUITools.SetActive(item.gameObject, false);
				break;
			case ItemKind.Normal:
				if(cellConfig.startColor == ColorKind.Random)
				{
					NGUITools.SetActive(item.gameObject, false);
				}
				break;
			}
			
			NGUITools.SetActive(cage.gameObject, cellConfig.cage);
			NGUITools.SetActive(collector.gameObject, cellConfig.collector);
		}
		else
		{
			NGUITools.SetActive(gameObject, false);
		}
	}

	public void SetPosition(int x, int y)
	{
		// Rows grow downward: x = 2, y = 3 gives local position (52, -78).
		transform.localPosition = new Vector2(CellSize*x, - CellSize*y);
		
		transform.localScale = Vector3.one*CellScale;
	}
}
