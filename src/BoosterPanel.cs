/*
 * Drives the booster buttons of the panel registered last, through static calls that loop over
 * that panel's cached button array. The array stays empty until PrepareButtonsAndSync collects the
 * child buttons, inactive ones included, and syncs them. Until then, every button call does
 * nothing, and so does every call made when no panel has woken.
 */
using UnityEngine;

// The in-level row of booster buttons; the static calls act on the panel of the running level.
public class BoosterPanel : MonoBehaviour
{
	static BoosterPanel instance;
	BoosterButton[] buttons = new BoosterButton[0];

	void Awake()
	{
		instance = this;
	}

	static BoosterButton[] Buttons
	{
		// Falls back to a fresh empty array when no panel exists, so the static loops need no null
		// check.
		get { return instance != null ? instance.buttons : new BoosterButton[0]; }
	}

	public void PrepareButtonsAndSync()
	{
		// Registers this panel again, so a panel prepared later takes over from one that woke
		// earlier.
		instance = this;
		buttons = GetComponentsInChildren<BoosterButton>(true);
		UpdateBoosterButtons();
	}

	public static void UpdateBoosterButton(SpellKind spell)
	{
		foreach (BoosterButton button in Buttons)
		{
			if (button.spell == spell)
			{
				button.SetSpell();
			}
		}
	}

	public static void UpdateBoosterButtons()
	{
		foreach (BoosterButton button in Buttons)
		{
			button.SetSpell();
		}
	}

	public static void DisableAllButtons()
	{
		foreach (BoosterButton button in Buttons)
		{
			button.Disable();
		}
	}

	public static void EnableAllButtons()
	{
		foreach (BoosterButton button in Buttons)
		{
			button.Enable();
		}
	}

	public static void DisableAllExcept(SpellKind spell)
	{
		foreach (BoosterButton button in Buttons)
		{
			// Buttons of the given spell keep whatever state they had; they are not enabled here.
			if (button.spell != spell)
			{
				button.Disable();
			}
		}
	}

	public static void SetBoosterActiveState(SpellKind spell, bool active)
	{
		foreach (BoosterButton button in Buttons)
		{
			if (button.spell == spell)
			{
				button.SetActiveState(active);
			}
		}
	}

	public static void SetHighlight(SpellKind spell)
	{
		foreach (BoosterButton button in Buttons)
		{
			// Matching buttons are highlighted, and every other button's highlight is cleared in
			// the same pass.
			button.SetHighlightedState(button.spell == spell);
		}
	}

	public static void ClearHighlightForAllButtons()
	{
		foreach (BoosterButton button in Buttons)
		{
			button.SetHighlightedState(false);
		}
	}

	public static void Reposition()
	{
		UIGrid grid = instance != null ? instance.GetComponent<UIGrid>() : null;
		if (grid != null)
		{
			grid.Reposition();
		}
	}
}
