/*
 * Popup offering one booster for rubies, with icon, name, count and price taken from the ruby
 * setup. The two ShowPopup overloads differ when the popup is missing: the callback form calls
 * onClose at once so the caller's flow goes on, and the other only logs. Show enables the buy
 * button only if the locked status is ignored or the spell is available in the level. Buy spends
 * the price, grants the booster and closes; without enough rubies it opens the ruby shop instead
 * and leaves this popup open.
 */
using System;
using UnityEngine;

public class BuySpellPopup : IngamePopup
{
	public UISprite Icon;
	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public UILabel CountLabel;
	public UILabel PriceLabel;
	public UIButton BuyButton;
	public GameObject Arrow;

	private SpellKind spell;

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(BuySpellPopup));
	}

	public static void ShowPopup(SpellKind spell, bool spellAlreadyInPopup, Action onClose)
	{
		if (!PopupExists())
		{
			if (onClose != null)
			{
				onClose();
			}
			return;
		}
		// This overload passes ignoreLockedStatus as true, so its buy button is always enabled,
		// with no arrow and a close cross shown.
		Show(spell, spellAlreadyInPopup, false, true, true, onClose);
	}

	public static void ShowPopup(SpellKind spell, bool spellAlreadyInPopup, bool addArrow, bool closeEnabled, bool ignoreLockedStatus)
	{
		if (!PopupExists())
		{
			Debug.LogWarning("No buy spell popup found for " + spell);
			return;
		}
		Show(spell, spellAlreadyInPopup, addArrow, closeEnabled, ignoreLockedStatus, null);
	}

	private static void Show(SpellKind spell, bool spellAlreadyInPopup, bool addArrow, bool closeEnabled, bool ignoreLockedStatus, Action onClose)
	{
		BuySpellPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(BuySpellPopup)) as BuySpellPopup;
		popup.onClose = onClose;
		popup.Init(spell, spellAlreadyInPopup, addArrow, closeEnabled, ignoreLockedStatus || GlobalLogic.IsSpellAvailableInLevel(spell));
		popup.StartAnimation();
	}

	private void Init(SpellKind newSpell, bool spellAlreadyInPopup, bool addArrow, bool closeEnabled, bool unlocked)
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
			// The description shows only when spellAlreadyInPopup is set; its key is the spell
			// name followed by Descr.
			NGUITools.SetActiveSelf(DescriptionLabel.gameObject, spellAlreadyInPopup);
			DescriptionLabel.text = Localization.Get(spell + "Descr");
		}
		if (CountLabel != null)
		{
			CountLabel.text = "x" + The.rubySetup.GetBoosterCount(spell);
		}
		if (PriceLabel != null)
		{
			PriceLabel.text = The.rubySetup.GetBoosterPrice(spell) + " [ruby]";
		}
		if (Arrow != null)
		{
			NGUITools.SetActiveSelf(Arrow, addArrow);
		}
		if (CloseCross != null)
		{
			NGUITools.SetActiveSelf(CloseCross.gameObject, closeEnabled);
		}
		BuyButton.isEnabled = unlocked;
		// Set replaces earlier handlers, so reusing the preloaded popup doesn't stack Buy calls.
		EventDelegate.Set(BuyButton.onClick, Buy);
	}

	private void Buy()
	{
		int price = The.rubySetup.GetBoosterPrice(spell);
		if (!Wealth.Consume(WealthType.RUBIES, price, TransactionType.BuyBooster))
		{
			BuyScreenNew.ShowPopup();
			return;
		}
		GlobalLogic.OnBoosterBought(spell, The.rubySetup.GetBoosterCount(spell), price);
		GuiBase.UpdateResourceListeners(ResourceType.Booster, "Booster bought");
		Close();
	}
}
