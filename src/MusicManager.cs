/*
 * Keeps one static table of music configs keyed by track kind. ManualAwake hands that table to
 * Music and then adds the inspector list. A later entry with the same kind replaces the earlier
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public List<MusicConfig> MusicTracks;

	private static Dictionary<MusicTrackKind, MusicConfig> musics = new Dictionary<MusicTrackKind, MusicConfig>();


	internal void ManualAwake()
	{
		Music.musics = musics;
		AddRaw(MusicTracks);
	}

    public static void AddRaw(List<MusicConfig> musicTracks)
    {
        foreach (var config in musicTracks)
        {
            AddMoreMusic(config);
        }
    }

    public static void AddMoreMusic(MusicConfig musicConfig)
    {
        // Null configs are logged and skipped.
        if (musicConfig != null)
            musics[musicConfig.TrackKind] = musicConfig;
        else
        {
            Debug.LogError("Adding null music!");
        }
    }

    public static void AddMusic(MusicConfig musicConfig)
    {
        // Fills only an empty table; if any entry is present, it warns and changes nothing.
        if (musics.Count > 0)
        {
            Debug.LogWarning("Adding raw to FULL musics manager");
            return;
        }
        musics.Clear();
        if (musicConfig != null)
            musics[musicConfig.TrackKind] = musicConfig;
        else
        {
            Debug.LogError("Adding null music!");
        }
    }
}
