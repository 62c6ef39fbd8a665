using System;
using UnityEngine;

// corners[mask] is placed at each grid corner; mask bits say which of the four cells around it
// are available: 1 up-left, 2 up-right, 4 down-left, 8 down-right.
[Serializable]
public class Corners
{
	public GameObject[] corners;

	public void FillCorners(int numberOfColumns, int numberOfRows, Func<int, int, bool> isAvailable, Action<int, int, GameObject> add, bool invert)
	{
		for (int y = 0; y <= numberOfRows; y++)
		{
			for (int x = 0; x <= numberOfColumns; x++)
			{
				int mask = (isAvailable(x - 1, y - 1) ? 1 : 0) | (isAvailable(x, y - 1) ? 2 : 0) | (isAvailable(x - 1, y) ? 4 : 0) | (isAvailable(x, y) ? 8 : 0);
				if (invert)
				{
					mask ^= 15;
				}
				if (mask > 0 && mask < corners.Length && corners[mask] != null)
				{
					add(x, y, corners[mask]);
				}
			}
		}
	}
}
