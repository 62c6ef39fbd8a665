/*
 * Applies rewards to the player's progress and wealth, and turns bonus responses into display text
 * and popups. Most grant paths end in the five-argument Process, which switches on RewardType,
 * changes the matching store, saves where needed and notifies GUI resource listeners; the other
 * Process overloads convert their input into those arguments. The string-based overload parses
 * booster and artifact names with Enum.Parse, so an unknown name throws to its caller, which
 * Mailbox.Add catches.
 */
using System;
using System.Collections.Generic;

public class RewardHelper
{
     #region Old
     public static void Process(BonusResponse bonus)
     {
     	// The amount doubles as the hours argument, and the spell or artifact kind is passed only
     	// for BOOSTER and ITEM rewards.
     	Process(
     		bonus.rewardType,
     		bonus.amount,
     		bonus.rewardType == RewardType.BOOSTER ? bonus.GetSpellKind() : SpellKind.None,
     		bonus.rewardType == RewardType.ITEM ? bonus.GetArtifactKind() : ArtifactKind.None,
     		bonus.amount
     	);
     }
     
     public static void Process(FriendEventConfig friendEventConfig)
     {
     	// Only unlimited lives are applied directly, using the configured hours. Any other reward
     	// is wrapped as a single BonusItem in a MESSAGE mail from the client's own uid and stored
     	// through Mailbox.Add(MailboxItem), so it skips the duplicate and capacity checks.
     	if(friendEventConfig.eventRewardType == RewardType.UNLIMITED_LIVES)
     	{
     		Process(
     			friendEventConfig.eventRewardType,
     			friendEventConfig.rewardAmount,
     			friendEventConfig.spellKind,
     			friendEventConfig.artifactKind,
     			friendEventConfig.hours
     		);
     	}
     	else
     	{
     		BonusItem bonusItem = new BonusItem
	    	{
	    		item = string.Empty,
	    		amount = friendEventConfig.rewardAmount,
	    		type = friendEventConfig.eventRewardType.ToString(),
	    	};
	    	List<BonusItem> items = new List<BonusItem>{bonusItem};
	    	MailboxItem mail = new MailboxItem(string.Empty, GiftType.MESSAGE, Auth.GetClientUid(), Utils.UnixTimeMillis() * 2, (long) (Utils.GetUnixTime(null) * 1000), items);
			The.progress.mailbox.Add(mail);
     	}
     }

	/// <summary>
	/// Reward types without a case here are ignored. GOLD saves to the server, STARS saves locally,
	/// and ITEM adds a single artifact whatever the amount; hours is read only for UNLIMITED_LIVES.
	/// </summary>
	public static void Process(RewardType rewardType, int amount, SpellKind boosterType, ArtifactKind artifactKind, int hours)
	{
		switch (rewardType)
		{
			case RewardType.GOLD:
				The.progress.AddGold(amount);
				UnityEngine.Debug.Log("RA001: add gold");
				Saves.SaveProgressToServer();
				break;
			case RewardType.STARS:
				The.progress.bonusStars += amount;
				Saves.SaveProgress();
				GuiBase.UpdateResourceListeners(ResourceType.Star);
				break;
			case RewardType.ITEM:
				ProgressLogic.AddArtifact(artifactKind);
				GuiBase.UpdateResourceListeners(ResourceType.Artifact);
				break;
			case RewardType.UNLIMITED_LIVES:
				Wealth.GiveEnchant(WealthType.UNLIMITED_LIVES, TimeSpan.FromHours(hours));
				Wealth.SaveCurrentState();
				GuiBase.UpdateResourceListeners(ResourceType.Life);
				GuiBase.UpdateResourceListeners(ResourceType.PremiumAccount);
				break;
			case RewardType.RUBIES:
				Wealth.Add(WealthType.RUBIES, amount, TransactionType.BonusIncome);
				GuiBase.UpdateResourceListeners(ResourceType.Ruby);
				break;
			case RewardType.LIFE:
				Wealth.Add(WealthType.LIVES, amount, TransactionType.BonusIncome);
				GuiBase.UpdateResourceListeners(ResourceType.Life);
				GuiBase.UpdateResourceListeners(ResourceType.PremiumAccount);
				break;
			case RewardType.BOOSTER:
                GlobalLogic.AddBoosterCount(boosterType, amount);
				break;
		}
	}

	/// <summary>
	/// Currency types read as the amount plus a localized name or font icon tag; for example, 5
	/// rubies with icons gives "5 [ruby]". Items and boosters show a count only above one.
	/// </summary>
	public static string GetRewardName(BonusResponse bonus, bool icons = false)
	{
		switch (bonus.rewardType)
		{
			case RewardType.RUBIES:
			case RewardType.GOLD:
			case RewardType.LIFE:
			case RewardType.STARS:
				if (icons)
				{
					return bonus.amount + " " + GetFontIcon(bonus.rewardType); // font name of icon
				}
				else
				{
					return bonus.amount + " " + Localization.Get(bonus.rewardType.ToString());
				}
			case RewardType.ITEM:
				if(bonus.amount > 1)
				{
					return bonus.amount + " " + Localization.Get(bonus.GetArtifactKind().ToString());
				}
				return Localization.Get(bonus.GetArtifactKind().ToString());
			case RewardType.BOOSTER:
				if(bonus.amount > 1)
				{
					return bonus.amount + " " + LanguageUtils.GetUnits(bonus.amount, bonus.GetSpellKind().ToString());
				}
				return LanguageUtils.GetUnits(1, bonus.GetSpellKind().ToString());
			default:
				return string.Empty;
		}
	}
	
	public static string GetRewardAmount(BonusResponse bonus, bool icons = false)
	{
		return GetRewardAmount(bonus.rewardType, bonus.amount);
	}

	public static string GetRewardAmount(RewardType rewardType, int amount)
	{
		switch (rewardType)
		{
			case RewardType.RUBIES:
			case RewardType.GOLD:
			case RewardType.LIFE:
			case RewardType.STARS:
			return amount.ToString();
			case RewardType.ITEM:
			case RewardType.UNLIMITED_LIVES:
			case RewardType.BOOSTER:
			// Item, unlimited-lives and booster counts are blank for one or less, so a single unit
			// shows no number.
			if(amount > 1)
				return amount.ToString();
			return string.Empty;
			default:
			return string.Empty;
		}
	}

	private static string GetFontIcon(RewardType rewardType)
	{
		switch (rewardType)
		{
			case RewardType.RUBIES: return "[ruby]";
			case RewardType.GOLD: return "[gold]";
			case RewardType.ITEM: break;
			case RewardType.LIFE: return "[life]";
			case RewardType.STARS: return "[star]";
			case RewardType.UNLIMITED_LIVES: return "[unlimited]";
			case RewardType.BOOSTER: break;
		}
		return string.Empty;
	}

	public static string GetRewardSpriteName(BonusResponse bonus)
	{
		return IconsHelper.Convert(bonus.rewardType, bonus.GetSpellKind(), bonus.GetArtifactKind());
	}

	public static void ShowPopup(BonusResponse bonusResponse, Action onClose)
	{
		// Bonus types not listed here, and listed types with a reward type that has no case, show
		// no popup.
		switch (bonusResponse.bonusType)
		{
			case BonusType.PER_DAY_CHAINED:
				DailyBonusPopup.ShowPopup(bonusResponse, onClose);
				break;
			case BonusType.PER_DAY:
			case BonusType.ONE_TIME:
			case BonusType.REFERRAL:
			case BonusType.VIP:
			switch (bonusResponse.rewardType)
			{
				case RewardType.UNLIMITED_LIVES:
                    SmallItemPopup.ShowPopup(GetRewardSpriteName(bonusResponse), GetRewardName(bonusResponse), onClose);
                    break;
				case RewardType.BOOSTER:
                    SmallItemPopup.ShowPopup(GetRewardSpriteName(bonusResponse), GetRewardName(bonusResponse), onClose);
					break;
				case RewardType.RUBIES:
					BonusPopupRuby.ShowPopup(bonusResponse, onClose);
					break;
				case RewardType.STARS:
					BonusPopupStars.ShowPopup(bonusResponse, onClose);
					break;
				case RewardType.GOLD:
					BonusPopupGold.ShowPopup(bonusResponse, onClose);
					break;
				case RewardType.LIFE:
					BonusPopupLife.ShowPopup(bonusResponse, onClose);
					break;
				case RewardType.ITEM:
					BonusPopupArtifact.ShowPopup(bonusResponse, onClose);
					break;
			}
			break;
		}
	}
	#endregion
	
	#region New
	// Process bonuses dispersed by rewardType
	public static void Process(RewardType type, int amount, string boosterType, string artifact)
    {
        SpellKind boosterKind = SpellKind.None;
        ArtifactKind artifactKind = ArtifactKind.None;
        if (type == RewardType.BOOSTER)
        {
            // Boosters are added directly with the full amount. ITEM grants one artifact, with the
            // amount passed only in the hours position.
            boosterKind = (SpellKind)Enum.Parse(typeof(SpellKind), boosterType);
            GlobalLogic.AddBoosterCount(boosterKind, amount);
        } 
        else if (type == RewardType.ITEM)
        {
            artifactKind = (ArtifactKind)Enum.Parse(typeof(ArtifactKind), artifact);
            Process(type, 1, boosterKind, artifactKind, amount);
        }
        else
        {
            Process(type, amount, boosterKind, artifactKind, amount);
        }
	}

	public static void Process(Reward reward, int count)
	{
		// The reward amount is scaled by count and sent as both amount and hours; for example,
		// amount 5 and count 3 passes 15 to each.
		Process(reward.rewardType, reward.amount * count, reward.boosterType, reward.artifactKind, reward.amount * count);
	}
	#endregion
}
