/*
 * Inspector-editable pairing of a track kind with its clip and volume, registered by
 * PrefabLibrary.Add.
 */
using UnityEngine;

[System.Serializable]
public class MusicConfig
{
	public MusicTrackKind TrackKind;
	public AudioClip Clip;
	public float Volume = 1f;
}
