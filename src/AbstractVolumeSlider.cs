/*
 * On Start, binds a slider and a toggle button, both supplied by the subclass, to its volume
 * methods, and refreshes the icon after each change and once at start.
 */
using UnityEngine;

public abstract class AbstractVolumeSlider : MonoBehaviour
{
	public abstract UIProgressBar GetSlider();

	public abstract void SetSlider(UIProgressBar aSlider);

	public abstract UIButton GetToggleButton();

	protected abstract void SyncIcon();

	protected abstract void ToggleVolume();

	protected abstract void SetVolume(float volume);

	void Start()
	{
		// Without an assigned slider, a UIProgressBar on the same object is used if there is one.
		if (GetSlider() == null)
		{
			SetSlider(GetComponent<UIProgressBar>());
		}
		if (GetSlider() != null)
		{
			EventDelegate.Set(GetSlider().onChange, OnSliderChange);
		}
		if (GetToggleButton() != null)
		{
			EventDelegate.Set(GetToggleButton().onClick, OnToggle);
		}
		SyncIcon();
	}

	private void OnSliderChange()
	{
		// UIProgressBar.current is the bar that is raising onChange.
		SetVolume(UIProgressBar.current.value);
		SyncIcon();
	}

	private void OnToggle()
	{
		ToggleVolume();
		SyncIcon();
	}
}
