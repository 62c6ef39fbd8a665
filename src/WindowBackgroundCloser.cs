/*
 * A popup background that fades in when enabled, closes its parent IngamePopup on click if the
 * popup allows it, and fades out over a given time in EndAnimation.
 */
using UnityEngine;

public class WindowBackgroundCloser : MonoBehaviour
{
	private IngamePopup popup;

	void Awake()
	{
		popup = NGUITools.FindInParents<IngamePopup>(gameObject);
		if (popup != null)
		{
			popup.windowBackgroundCloser = this;
		}
	}

	void OnEnable()
	{
		TweenAlpha.Begin(gameObject, 0.3f, 1f);
	}

	void OnClick()
	{
		if (popup != null && popup.IsActiveForMove())
		{
			popup.Close();
		}
	}

	public void EndAnimation(float duration)
	{
		TweenAlpha.Begin(gameObject, duration, 0f);
	}
}
