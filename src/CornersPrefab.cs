/*
 * Holds a corner set and whether its availability mask is inverted.
 */
using UnityEngine;

public class CornersPrefab : MonoBehaviour
{
	public Corners corners;
	public bool invert;
}
