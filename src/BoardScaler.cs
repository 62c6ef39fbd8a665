/*
 * Board scale: min(1, fittingSize / MaxSize), so a MaxSize of 12 gives 0.75, and 1 without a
 * level.
 */
using System;
using UnityEngine;

[Serializable]
public class BoardScaler
{
	public int fittingSize = 9;

	public float GetFittingScale()
	{
		return The.level != null ? Mathf.Min(1f, fittingSize / (float)The.level.MaxSize) : 1f;
	}
}
