/*
 * Keeps the registered track configs and the current track. Play marks a track current even when
 * it has no clip, and with restart false a repeat call for the current track does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Music
{
	public static Dictionary<MusicTrackKind, MusicConfig> musics = new Dictionary<MusicTrackKind, MusicConfig>();
	public static MusicTrackKind current = MusicTrackKind.None;
	public static AudioClip currentClip;

	public static void Play(MusicTrackKind track, bool restart = true)
	{
		if (track == current && !restart)
		{
			return;
		}
		MusicConfig config;
		musics.TryGetValue(track, out config);
		current = track;
		currentClip = config != null ? config.Clip : null;
		if (currentClip != null)
		{
			NGUITools.PlaySound(currentClip);
		}
	}
}
