/*
 * Base class whose subclasses supply OnResize, which runs on Awake, Start, OnEnable,
 * UICamera.onScreenResize and CallResize. The static helpers give the aspect ratio and decide
 * whether an IngamePopup fits the screen.
 */
using UnityEngine;

public abstract class ScreenSizeListener : MonoBehaviour
{
	protected abstract void OnResize();

	internal void Awake()
	{
		// Subscribed in Awake and removed in OnDestroy, so each subscription is paired with its
		// removal.
		UICamera.onScreenResize += OnResize;
		OnResize();
	}

	void OnDestroy()
	{
		UICamera.onScreenResize -= OnResize;
	}

	public void CallResize()
	{
		OnResize();
	}

	void Start()
	{
		OnResize();
	}

	void OnEnable()
	{
		OnResize();
	}

	public static float GetScreenKoef()
	{
		if (Screen.height == 0)
			return 1.0f / (9.0f / 16.0f);

		return Screen.width / (float) Screen.height;
	}

	public static bool IsWide()
	{
		// 1920x1080 gives 1.78 and counts as wide; 1080x1920 gives 0.5625 and does not; a square
		// screen counts as wide.
		return GetScreenKoef() >= 1.0f;
	}
	
	/// <summary>
	/// A popup fits when the root width reaches minWideScreenWidth and either its wideScreen flag
	/// matches the screen or that minimum is positive; with minimum 1200 and width 1300 it fits
	/// either way, while with 1100 it never fits.
	/// </summary>
	public static bool Fits(IngamePopup ingamePopup)
	{
		var width = GuiBase.GetUIRootWidth();

		bool isScreenWide = IsWide();
		bool isFitsWideSize = width >= ingamePopup.minWideScreenWidth;
		bool hasMinimumWideSize = ingamePopup.minWideScreenWidth > 0;
		bool supportsDesiredWideType = ingamePopup.wideScreen == isScreenWide;

		bool fitsByWideSize = hasMinimumWideSize && isFitsWideSize;
		bool fits = (supportsDesiredWideType && isFitsWideSize) || fitsByWideSize;
		return fits;
	}
}
