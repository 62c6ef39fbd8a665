/*
 * Shows a booster's icon, name, description and count in a preloaded popup whose Use button casts
 * the booster and closes the popup. When no popup prefab exists, the first ShowPopup overload runs
 * its callback and the second casts the booster at once. Show sets the close callback and works
 * out whether Use is enabled, then hands that to Init.
 */
using System;
using UnityEngine;

public class SpellPopup : IngamePopup
{
	public UISprite Icon;
	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public UILabel CountLabel;
	public UIButton UseButton;
	public GameObject Arrow;

	private SpellKind spell;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(SpellPopup));
	}

	public static void ShowPopup(SpellKind spell, Action onFinishUse, bool showCachedSpell = false, bool refreshCountValues = false)
	{
		if (!PopupExists())
		{
			if (onFinishUse != null)
			{
				onFinishUse();
			}
			return;
		}
		// This overload shows the close cross but no arrow, and it skips the lock check, so Use is
		// always enabled.
		Show(spell, onFinishUse, false, true, true);
	}

	public static void ShowPopup(SpellKind spell, GameObject parentPanel, bool showCachedSpell, bool refreshCountValues, bool ignoreLockedStatus, bool addArrow, bool closeEnabled)
	{
		if (!PopupExists())
		{
			The.gameLogicAbstract.CastBooster(spell);
			return;
		}
		Show(spell, null, addArrow, closeEnabled, ignoreLockedStatus);
	}

	private static void Show(SpellKind spell, Action onClose, bool addArrow, bool closeEnabled, bool ignoreLockedStatus)
	{
		SpellPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(SpellPopup)) as SpellPopup;
		popup.onClose = onClose;
		// Use is enabled when the lock check is skipped or the spell is available.
		popup.Init(spell, addArrow, closeEnabled, ignoreLockedStatus || GlobalLogic.IsSpellAvailable(spell));
		popup.StartAnimation();
	}

	private void Init(SpellKind newSpell, bool addArrow, bool closeEnabled, bool unlocked)
	{
		spell = newSpell;
		if (Icon != null)
		{
			Icon.spriteName = IconsHelper.Convert(RewardType.BOOSTER, spell.ToString());
		}
		if (NameLabel != null)
		{
			NameLabel.text = Localization.Get(spell.ToString());
		}
		if (DescriptionLabel != null)
		{
			// The description key is the spell name followed by Descr.
			DescriptionLabel.text = Localization.Get(spell + "Descr");
		}
		if (CountLabel != null)
		{
			CountLabel.text = GlobalLogic.GetBoosterCount(spell).ToString();
		}
		if (Arrow != null)
		{
			NGUITools.SetActiveSelf(Arrow, addArrow);
		}
		if (CloseCross != null)
		{
			NGUITools.SetActiveSelf(CloseCross.gameObject, closeEnabled);
		}
		UseButton.isEnabled = unlocked;
		// Set replaces any earlier click handlers, so showing the reused popup again doesn't stack
		// Use calls.
		EventDelegate.Set(UseButton.onClick, Use);
	}

	private void Use()
	{
		The.gameLogicAbstract.CastBooster(spell);
		Close();
	}
}
