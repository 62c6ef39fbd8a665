// Stand-in for the Standard Assets water PlanarReflection: takes the per-tile render notice and renders no reflection.
using UnityEngine;

public class PlanarReflection : MonoBehaviour
{
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
	}
}
