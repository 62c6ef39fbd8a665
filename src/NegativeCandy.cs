/*
 * Color candy whose kind is set at start and whose color code is that kind's value plus 10.
 */
using UnityEngine;

public class NegativeCandy : ColorCandy {

	private ItemKind itemKind = ItemKind.Negative;

	public void ManualStart (Cell cell, ItemKind kind)
	{
		itemKind = kind;
		ManualStart(cell);
	}

	public override ItemKind GetKind ()
	{
		return itemKind;
	}

	public override ColorKind GetColor ()
	{
		return (ColorKind)(10 + (int)itemKind);
	}
}
