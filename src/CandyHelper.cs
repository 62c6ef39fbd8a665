/// <summary>
/// Static rules for candy kinds: a Cake covers 2x2 cells and every other kind 1x1, so only Cake is
/// multi-cell. HasColor lists the kinds that carry a colour, and every other kind returns false.
/// </summary>
public static class CandyHelper
{
	public static void GetCandyDimensions(ItemKind kind, out int width, out int height)
	{
		width = height = kind == ItemKind.Cake ? 2 : 1;
	}

	public static bool IsMultiCellCandy(ItemKind kind)
	{
		int width, height;
		GetCandyDimensions(kind, out width, out height);
		return width > 1 || height > 1;
	}

	public static bool HasColor(ItemKind kind)
	{
		switch (kind)
		{
			case ItemKind.Normal:
			case ItemKind.NormalWithChangeling:
			case ItemKind.LineCandy:
			case ItemKind.LineHorizontal:
			case ItemKind.LineVertical:
			case ItemKind.Fantik:
			case ItemKind.Harvest:
			case ItemKind.Bomb:
			case ItemKind.BombDefused:
			case ItemKind.BonusTime:
			case ItemKind.BonusTurn:
				return true;
		}
		return false;
	}
}
