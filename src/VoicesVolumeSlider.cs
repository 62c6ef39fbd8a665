/*
 * Connects the voices channel to the shared volume-slider logic. It supplies the slider and toggle
 * button, swaps the toggle sprite between the voice-on and voice-off names by mute state, and
 * sends toggle and volume changes to the voice settings.
 */
using UnityEngine;

public class VoicesVolumeSlider : AbstractVolumeSlider
{
	public UIProgressBar slider;
	public UIButton toggleButton;

	public override UIProgressBar GetSlider()
	{
		return slider;
	}

	public override void SetSlider(UIProgressBar aSlider)
	{
		slider = aSlider;
	}

	public override UIButton GetToggleButton()
	{
		return toggleButton;
	}

	protected override void SyncIcon()
	{
		if (toggleButton != null)
		{
			if (!SoundUtils.IsVoicesMuted())
			{
				toggleButton.transform.SetSpriteName("voice-on");
			}
			else
			{
				toggleButton.transform.SetSpriteName("voice-off");
			}
		}
	}

	protected override void ToggleVolume()
	{
		SoundUtils.ToggleVoices();
	}

	protected override void SetVolume(float volume)
	{
		SoundUtils.SetVoicesVolume(volume);
	}
}
