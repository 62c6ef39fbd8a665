/*
 * Holds the game's sound clips set in the inspector and plays them through SoundUtils. Awake
 * registers the newest component as both the static instance and The.soundManager. OnDestroy
 * clears the instance only while it still points here. The star clips are returned for the caller
 * to play.
 */
using UnityEngine;

public class SoundFxManager : MonoBehaviour, ISoundFxManager
{
	public static SoundFxManager instance;

	public AudioClip ChocolateDestoryed;
	public AudioClip ChocolateSpawn;
	public AudioClip GameFailed;
	public AudioClip HarvestCollected;
	public AudioClip JellyDestoryed;
	public AudioClip ShiftTheGem;
	public AudioClip Shuffle;
	public AudioClip StartGame;
	public AudioClip TransformToFantik;
	public AudioClip TransformToLine;
	public AudioClip Win;
	public AudioClip fantikExplodeSound;
	public AudioClip objectPickSound;
	public AudioClip whopSound;
	public AudioClip winCoroutineStart;
	public AudioClip wrongMoveSound;
	public AudioClip ClosePopup;
	public AudioClip CandyDrop;
	public AudioClip Spawn;
	public AudioClip[] LineBurn;
	public AudioClip GotStar1;
	public AudioClip GotStar2;
	public AudioClip GotStar3;

	void Awake()
	{
		instance = this;
		The.soundManager = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void PlayCandyDropSound()
	{
		SoundUtils.PlaySound(CandyDrop);
	}

	public void PlaySpawn()
	{
		SoundUtils.PlaySound(Spawn);
	}

	/// <summary>
	/// The combo is clamped to the array: with three clips, combo 7 plays the last, a negative
	/// combo the first, and an empty or unset array plays nothing.
	/// </summary>
	public void PlayLineBurn(int combo)
	{
		if (LineBurn != null && LineBurn.Length > 0)
		{
			SoundUtils.PlaySound(LineBurn[Mathf.Clamp(combo, 0, LineBurn.Length - 1)]);
		}
	}

	public AudioClip GetGotStar1()
	{
		return GotStar1;
	}

	public AudioClip GetGotStar2()
	{
		return GotStar2;
	}

	public AudioClip GetGotStar3()
	{
		return GotStar3;
	}
}
