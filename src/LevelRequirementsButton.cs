/*
 * Base for the panels that each show one kind of level unlock requirement. Sync stores the level
 * config, reads its requirements, hides the unlock button and binds it to UnlockLevel. Subclasses
 * call base Sync first, then show, disable or hide their own controls. UnlockLevel runs the
 * optional callback set by SetActions, then unlocks the level, saves, opens the difficulty popup,
 * clears friend keys and reports a statistic.
 */
using UnityEngine;

public class LevelRequirementsButton : MonoBehaviour {
	public LevelRequirements levelRequirements;

	public UIButton UnlockButton;

	internal System.Action unlockAction;

	internal System.Action onCloseAction;

	internal LevelConfigAbstract currentLevelConfig;


	public virtual void Sync (LevelConfigAbstract newCurrentLevelConfig)
	{
		// The unlock button starts hidden on every sync, so it shows only when a subclass calls
		// ShowAndEnableUnlockButton or DisableUnlockButton.
		HideUnlockButton ();
		currentLevelConfig = newCurrentLevelConfig;
		levelRequirements = currentLevelConfig.GetRequirements ();
		if (UnlockButton != null) {
			EventDelegate.Set (UnlockButton.onClick, UnlockLevel);
		}
		Debug.Log ("Virtual sync:" + levelRequirements);
	}

	internal void HideButton ()
	{
		Debug.Log ("Disabling:" + name, gameObject);
		NGUITools.SetActive (gameObject, false);
	}

	/// <summary>
	/// Subclasses override this to disable their own action button; here it only logs.
	/// </summary>
	public virtual void DisableButton ()
	{
		Debug.Log ("Virtual Hiding:" + name, gameObject);
	}

	internal void HideUnlockButton ()
	{
		if (UnlockButton != null) {
			UIUtils.SetEnabled (UnlockButton, false);
			NGUITools.SetActive (UnlockButton.gameObject, false);
		}
	}

	/// <summary>
	/// Keeps the unlock button visible but not clickable, unlike HideUnlockButton, which also hides
	/// it.
	/// </summary>
	internal void DisableUnlockButton ()
	{
		if (UnlockButton != null) {
			UIUtils.SetEnabled (UnlockButton, false);
			NGUITools.SetActive (UnlockButton.gameObject, true);
		}
	}

	internal void ShowAndEnableUnlockButton ()
	{
		if (UnlockButton != null) {
			NGUITools.SetActive (UnlockButton.gameObject, true);
			UIUtils.SetEnabled (UnlockButton, true);
		}
	}

	/// <summary>
	/// Must be called before a click for the callbacks to run; unset actions are skipped or passed
	/// on as null.
	/// </summary>
	internal void SetActions (System.Action newUnlockAction, System.Action newOnCloseAction)
	{
		unlockAction = newUnlockAction;
		onCloseAction = newOnCloseAction;
	}

	internal void UnlockLevel ()
	{
		Debug.Log ("UnlockLevel");
		if (unlockAction != null) {
			Debug.Log ("unlockAction");
			unlockAction ();
		}
		// The static helper takes the level and close callback as arguments, so it relies on
		// nothing but them.
		UnlockLevelStatic (currentLevelConfig, onCloseAction);
	}

	static void UnlockLevelStatic (LevelConfigAbstract currentLevelConfig, System.Action onClose)
	{
		Debug.Log ("Unlock level static");
		ProgressLogic.UnlockLevel (currentLevelConfig.Campaign, currentLevelConfig.Index);
		// Progress is saved right after the unlock and before the popup opens, so the unlock is
		// stored even if the popup is left.
		Saves.SaveProgress ();
		DifficultySelectorPopup.ShowPopup (currentLevelConfig, onClose);
		Friends.ClearFriendsKeys ();
		PassGateStat.ReportPassGateStat (currentLevelConfig.IndexTotal.ToString (), Wealth.Get (WealthType.RUBIES), 0, Wealth.Get (WealthType.RUBIES));
	}

	/// <summary>
	/// Re-reads the stored config, so Sync must have run once before this is called.
	/// </summary>
	internal void ReSync ()
	{
		Sync (currentLevelConfig);
	}
}
