/*
 * Shows or hides the single tutorial screen held by the game prefabs. The text comes from a
 * localization key made of Tutorial plus the kind name, and the pointer moves to the given world
 * position. ShowPopup returns false and logs a warning when no screen exists.
 */
using UnityEngine;

public class TutorialScreen : MonoBehaviour
{
	public UILabel text;
	public Transform pointer;

	private static TutorialScreen GetInstance()
	{
		return GamePrefabsAbstract.instanceAbstract != null ? GamePrefabsAbstract.instanceAbstract.tutorialScreen : null;
	}

	public static bool ShowPopup(TutorialKind tutorialKind, Vector3 position)
	{
		TutorialScreen screen = GetInstance();
		if (screen == null)
		{
			Debug.LogWarning("No tutorial screen for " + tutorialKind);
			return false;
		}
		NGUITools.SetActive(screen.gameObject, true);
		if (screen.text != null)
		{
			screen.text.text = Localization.Get("Tutorial" + tutorialKind);
		}
		if (screen.pointer != null)
		{
			screen.pointer.position = position;
		}
		return true;
	}

	public static void CloseTutorialPopup()
	{
		TutorialScreen screen = GetInstance();
		if (screen != null)
		{
			NGUITools.SetActive(screen.gameObject, false);
		}
	}
}
