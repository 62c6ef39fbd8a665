// Stand-in for the Standard Assets water WaterBase: takes the per-tile render notice and renders nothing.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
	public void WaterTileBeingRendered(Transform tr, Camera currentCam)
	{
	}
}
