/*
 * Places buttons along a circular or elliptical arc. RealignButtons gives each active transform in
 * transformList an evenly spaced fraction from 0 to 1. SetRadialPosition turns that fraction into
 * an angle and a position scaled by buttonSizeX and buttonSizeY.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class RadialTransformPosition : MonoBehaviour
{
	public List<Transform> transformList;
	
	public int radialStart;//smooth animation rotation
	public int buttonSizeX = 205;
	public int buttonSizeY = 205;
	public int radialSize = 90;
	
	void RealignButtons()
	{
		List<Transform> activeTransforms = new List<Transform>();
		
		foreach (Transform item in transformList)
		{
			if (item != null && item.gameObject.activeSelf)
			{
				activeTransforms.Add(item);
			}
		}
		
		int i = 0;
		foreach (Transform activeTransform in activeTransforms)
		{
			// A single active item gets fraction 0, which avoids dividing by zero.
			float perc = activeTransforms.Count > 1 ? (float)i / (float)(activeTransforms.Count - 1) : 0f;
			SetRadialPosition(activeTransform, perc);
			i++;
		}
	}

	// Update is called once per frame
	void Update () 
	{
	}

	void Awake () 
	{
	}

	//in order to smooth animation
	public void SetRadialPosition(Transform item, float perc)
	{
		// The fraction spans radialSize degrees starting at radialStart. With radialSize 90 and
		// radialStart 0, three items get 0, 45 and 90 degrees, placing them at (0, 205), (145,
		// 145) and (205, 0) with the default sizes.
		float degreesPerGrad = 180/(float)radialSize;

		float radial = (float)(radialStart * System.Math.PI) / 180;

		float radialSegment = (perc) * (Mathf.PI / degreesPerGrad) + radial;

		float x = buttonSizeX * Mathf.Sin(radialSegment);
		float y = buttonSizeY * Mathf.Cos(radialSegment);

		item.localPosition = new Vector3(x, y, 0);
	}
}
