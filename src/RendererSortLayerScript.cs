/*
 * Copies the sorting layer and order onto this object's Renderer every frame; does nothing without
 * one.
 */
using UnityEngine;

public class RendererSortLayerScript : MonoBehaviour
{
	public string sortingLayerName = "Default";
	public int sortingOrder;

	void Update()
	{
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			r.sortingLayerName = sortingLayerName;
			r.sortingOrder = sortingOrder;
		}
	}
}
