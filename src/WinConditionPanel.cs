/*
 * Base panel for showing a level's win condition. Setting a level stores its win condition, then
 * runs the virtual EnableDisable and Sync hooks in that order. StartAnimation and Close run the
 * animation and the close callback after a delay. Subclasses override the hooks. With
 * ExecuteInEditMode, ticking searchForComponents in the inspector runs SearchForComponents once,
 * even outside play mode.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class WinConditionPanel : MonoBehaviour
{
	public AudioClip animationFinish;

	internal WinCondition winCondition;

	internal Action onClose;

	internal LevelConfigAbstract currentLevel;

	public bool searchForComponents;

	/// <summary>
	/// Set once by Close and never reset here, so onClose is scheduled at most once per panel.
	/// </summary>
	bool closingStarted;

	public virtual void SetCurrentLevel(LevelConfigAbstract newCurrentLevel)
	{
		currentLevel = newCurrentLevel;
		SetWinCondition(currentLevel.WinCondition);
	}

	private void SetWinCondition(WinCondition newWinCondition)
	{
		winCondition = newWinCondition;
		Debug.Log("New win Condition: " + winCondition);
		EnableDisable();
		Sync();
	}

	private void Update()
	{
		// The flag works as a one-shot button: it is cleared after one search, so the search does
		// not repeat every frame.
		if (searchForComponents)
		{
			SearchForComponents();
			searchForComponents = false;
		}
	}

	public virtual void SearchForComponents()
	{
        Debug.Log("Virtual Search");
	}

	protected virtual void EnableDisable()
	{
        Debug.Log("Virtual EnableDisable");
	}

	protected virtual void Animate()
	{
        Debug.Log("Virtual Animate");
	}

	protected virtual void Sync()
	{
        Debug.Log("Virtual Sync");
	}

	internal void Close()
	{
		// The finish sound plays on every call, even when closing has already started.
		SoundUtils.PlaySound(animationFinish);
		if (!closingStarted)
		{
			closingStarted = true;
			if (onClose != null)
			{
				// The close callback runs after a delay of 300, so the finish sound and animation
				// can play first.
				UIUtils.SetTimeout(onClose, 300, "WinConditionPanelAutoClose");
			}
		}
	}
	
	public void SetCloseAction(Action close)
	{
	    onClose = close;
	}

	public void StartAnimation()
	{
		UIUtils.SetTimeout(Animate, 600, "WinConditionPanelAnimate");
	}


	/// <summary>
	/// Switches between the panel and a fallback object and reports whether a usable panel exists.
	/// When the panel is missing, the fallback is shown and any leftover panel object is hidden.
	/// </summary>
	public static bool WinConditionPanelExists(WinConditionPanel winConditionPanel, GameObject noWinConditionPanel)
	{
        // ReferenceEquals skips Unity's overloaded null check, so a truly missing reference is
        // told apart from a destroyed object before the panel is dereferenced.
        var isNull = ReferenceEquals(winConditionPanel, null);
        if (isNull || winConditionPanel.GetComponent<WinConditionPanel>() == null)
        {
            NGUITools.SetActiveSelf(noWinConditionPanel, true);
            if (!isNull && winConditionPanel.gameObject != null)
            {
                Debug.LogWarning("WinConditionPanel not exists for this game");
                NGUITools.SetActiveSelf(winConditionPanel.gameObject, false);
            }
            return false;
        }
        NGUITools.SetActiveSelf(noWinConditionPanel, false);
		NGUITools.SetActiveSelf(winConditionPanel.gameObject, true);
		return true;
	}
}
