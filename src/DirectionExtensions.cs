// Rows grow downwards: Down is (0, +1) in (column, row) offsets.
public static class DirectionExtensions
{
	public static bool Vertical(this GravityDirection self)
	{
		return self == GravityDirection.Down || self == GravityDirection.Up;
	}

	/// <summary>
	/// Gives the unit step of the direction; for example, Left gives (-1, 0).
	/// </summary>
	public static void GetOffset(this GravityDirection dir, out int dx, out int dy)
	{
		dx = dir == GravityDirection.Right ? 1 : dir == GravityDirection.Left ? -1 : 0;
		dy = dir == GravityDirection.Down ? 1 : dir == GravityDirection.Up ? -1 : 0;
	}

	// i1 picks the line across gravity, i2 walks along it from the end that gravity leaves.
	public static void TransposeIndeces(this GravityDirection direction, int i1, int i2, int numberOfColumns, int numberOfRows, out int column, out int row)
	{
		// With Up, i2 counts rows from the bottom, so i2 of 0 in 5 rows is row 4; Down is the
		// default and maps straight through.
		switch (direction)
		{
			case GravityDirection.Up:
				column = i1;
				row = numberOfRows - 1 - i2;
				break;
			case GravityDirection.Right:
				column = i2;
				row = i1;
				break;
			case GravityDirection.Left:
				column = numberOfColumns - 1 - i2;
				row = i1;
				break;
			default:
				column = i1;
				row = i2;
				break;
		}
	}

	/// <summary>
	/// Both diagonal steps keep the gravity component and take -1 and +1 across it; Down gives (-1,
	/// 1) and (1, 1).
	/// </summary>
	public static void GetDiagonalFallOffset(GravityDirection gravity, out int dx1, out int dy1, out int dx2, out int dy2)
	{
		int dx, dy;
		gravity.GetOffset(out dx, out dy);
		dx1 = dx != 0 ? dx : -1;
		dy1 = dy != 0 ? dy : -1;
		dx2 = dx != 0 ? dx : 1;
		dy2 = dy != 0 ? dy : 1;
	}

	public static bool FitsDiagonalFall(GravityDirection gravity, int dx, int dy)
	{
		int dx1, dy1, dx2, dy2;
		GetDiagonalFallOffset(gravity, out dx1, out dy1, out dx2, out dy2);
		return (dx == dx1 && dy == dy1) || (dx == dx2 && dy == dy2);
	}

	public static bool IsOpposite(GravityDirection gravity, GravityDirection other)
	{
		// Relies on the enum values being ordered so that opposite directions are two apart modulo
		// 4.
		return ((int)gravity + 2) % 4 == (int)other;
	}

	/// <summary>
	/// The lower enum value wins.
	/// </summary>
	public static bool HasPriorityOver(GravityDirection gravity, GravityDirection other)
	{
		return gravity < other;
	}
}
