/*
 * Captures a game screenshot on demand: ticking start in the inspector makes the next Update, in
 * edit or play mode, take one and clear the flag. The file is named after the first child's name,
 * or its IngamePopup type, plus a timestamp, and scale multiplies the resolution.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class ScreenshotEditor : MonoBehaviour
{
	public bool start;
	public int scale = 1;
	string GenerateFilenameForScreenshot()
	{
		string popupName = transform.name;
		foreach (Transform child in transform)
		{
			popupName = child.name;
			var ingamePopupComponent = child.gameObject.GetComponent<IngamePopup>();
			if (ingamePopupComponent != null)
			{
				popupName = ingamePopupComponent.GetType().ToString();
			}
			break;
		}
		return String.Format("Screenshot_{0}_{1}.png", popupName, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}
	void Update()
	{
		if (start)
		{
			CaptureScreenshot();
			start = false;
		}
	}

	void CaptureScreenshot()
	{
		string filename = GenerateFilenameForScreenshot();
		string path = string.Empty + filename;
		Debug.Log("!Capturing screenshot: " + path);
		Application.CaptureScreenshot(path, scale);

	}
}
