/*
 * Tracks screen width, height, fullscreen and device orientation in LateUpdate, and on any change
 * raises onScreenSizeChanged, relays out UIOptimizedAnchor and updates the GuiBase resize factor.
 * Awake makes itself GuiBase.screenManager and resizes once.
 */
using UnityEngine;
using System.Collections;


public class ScreenManager : MonoBehaviour
{
	private static int mWidth = 0;
	private static int mHeight = 0;
	private static DeviceOrientation mOrientation;
	private static bool mIsFullScreen = false;

	public event OnScreenSizeChange onScreenSizeChanged;
	
	void Awake()
	{
		GuiBase.screenManager = this;
		
		// The cached values are static and reset here, so the first CheckSize sees a width of 0 as
		// a change and resizes again.
		mWidth = 0;
		mHeight = 0;
		mIsFullScreen = false;
		mOrientation = DeviceOrientation.Unknown;
		ResizeScreen();
	}

	void LateUpdate()
	{
		CheckSize();
	}

	void CheckSize()
	{
		var w = Screen.width;
		var h = Screen.height;
		var o = Input.deviceOrientation;
		var f = Screen.fullScreen;

		// An Unknown orientation reading never counts as a change, so it cannot overwrite a known
		// cached orientation on its own.
		if (w != mWidth || h != mHeight || f != mIsFullScreen ||
			(o != DeviceOrientation.Unknown && o != mOrientation))
		{
			mWidth = w;
			mHeight = h;
			mOrientation = o;
			mIsFullScreen = f;

			ResizeScreen();
		}
	}

	public void ResizeScreen()
	{
		if (onScreenSizeChanged != null)
			onScreenSizeChanged();
		
		UIOptimizedAnchor.OnResize();
		GuiBase.UpdateResizeKoef();
		StartCoroutine(ResizeOnceMore());
	}
	
	/// <summary>
	/// Anchors are recomputed once more a frame later, after the first pass has settled.
	/// </summary>
	IEnumerator ResizeOnceMore()
	{
		yield return null;
		UIOptimizedAnchor.OnResize();
	}
}
