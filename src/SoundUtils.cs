/*
 * Plays clips through NGUITools and keeps a voice mute flag and a voice volume in PlayerPrefs,
 * writing both together so they stay in step.
 */
using UnityEngine;

public static class SoundUtils
{
	private const string VoicesMutedKey = "VoicesMuted";
	private const string VoicesVolumeKey = "VoicesVolume";

	public static void PlaySound(AudioClip clip, float volume = 1f)
	{
		if (clip != null && volume > 0f)
		{
			NGUITools.PlaySound(clip);
		}
	}

	public static bool IsVoicesMuted()
	{
		// A stored volume of zero or less counts as muted even when the flag is clear.
		return PlayerPrefs.GetInt(VoicesMutedKey, 0) == 1 || GetVoicesVolume() <= 0f;
	}

	public static void ToggleVoices()
	{
		PlayerPrefs.SetInt(VoicesMutedKey, IsVoicesMuted() ? 0 : 1);
		if (PlayerPrefs.GetInt(VoicesMutedKey, 0) == 0)
		{
			// Raising the volume to at least 0.5 keeps IsVoicesMuted false after unmuting: 0
			// becomes 0.5, while 0.8 stays.
			PlayerPrefs.SetFloat(VoicesVolumeKey, Mathf.Max(GetVoicesVolume(), 0.5f));
		}
		PlayerPrefs.Save();
	}

	public static float GetVoicesVolume()
	{
		return PlayerPrefs.GetFloat(VoicesVolumeKey, 1f);
	}

	public static void SetVoicesVolume(float volume)
	{
		PlayerPrefs.SetFloat(VoicesVolumeKey, Mathf.Clamp01(volume));
		PlayerPrefs.SetInt(VoicesMutedKey, volume > 0f ? 0 : 1);
		PlayerPrefs.Save();
	}
}
