/*
 * Shop popup that sells gold and stars for rubies. Each time it is shown, Init destroys the
 * previous rows and clones a hidden label template, once per gold rate and once per star rate.
 * Each row's click calls Exchange with that row's price and reward. When rubies run short,
 * Exchange starts a purchase of the smallest ruby pack covering the shortfall, or opens the ruby
 * shop if no pack fits.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyGoldBigScreenNew : IngamePopup
{
	public UILabel GoldLabel;
	public UILabel PackTemplate;

	private List<GameObject> packs = new List<GameObject>();

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(BuyGoldBigScreenNew));
	}

	public static void ShowPopup()
	{
		if (!PopupExists())
		{
			Debug.LogWarning("No gold shop popup found");
			return;
		}
		BuyGoldBigScreenNew popup = PrefabLibrary.GetPreloadedPopup(typeof(BuyGoldBigScreenNew)) as BuyGoldBigScreenNew;
		popup.Init();
		popup.StartAnimation();
	}

	private void Init()
	{
		foreach (GameObject pack in packs)
		{
			Destroy(pack);
		}
		packs.Clear();
		// The template itself stays hidden; only its clones are shown.
		NGUITools.SetActiveSelf(PackTemplate.gameObject, false);
		foreach (GoldPackConfig config in The.rubySetup.GoldExchangeRates)
		{
			AddPack(config.Pack.ToString(), config.Gold + " [gold]  " + config.Ruby + " [ruby]", config.Ruby, new Reward(RewardType.GOLD, config.Gold));
		}
		foreach (KeyValuePair<int, int> rate in The.rubySetup.StarsExchangeRates)
		{
			AddPack("Stars" + rate.Key, rate.Key + " [star]  " + rate.Value + " [ruby]", rate.Value, new Reward(RewardType.STARS, rate.Key));
		}
	}

	private void AddPack(string packName, string text, int price, Reward reward)
	{
		// Clones go under the template's parent, so they sit among its siblings in the same
		// layout.
		GameObject row = NGUITools.AddChild(PackTemplate.transform.parent.gameObject, PackTemplate.gameObject);
		row.name = packName;
		row.GetComponent<UILabel>().text = text;
		UIEventListener.Get(row).onClick = delegate { Exchange(price, reward); };
		NGUITools.SetActiveSelf(row, true);
		packs.Add(row);
	}

	private void Exchange(int price, Reward reward)
	{
		bool gold = reward.rewardType == RewardType.GOLD;
		// The balance before spending, kept for the shortfall and the purchase report.
		int rubies = Wealth.Get(WealthType.RUBIES);
		if (!Wealth.Consume(WealthType.RUBIES, price, gold ? TransactionType.ConvertRubiesToGold : TransactionType.ConvertRubiesToStars))
		{
			// Shortfall example: a price of 30 with 12 rubies asks for the smallest pack covering
			// 18.
			PurchaseKind pack = The.rubySetup.GetMinimalPack(price - rubies);
			if (pack == PurchaseKind.None)
			{
				BuyScreenNew.ShowPopup();
			}
			else
			{
				Payments.Purchase(pack);
			}
			return;
		}
		// The reward is granted only after the rubies were consumed.
		reward.Process();
		CampaignLevelIndex level = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
		// The level index is 0 when no unlocked level is found; the reported balance is gold or
		// bonus stars, depending on the reward.
		PurchaseItemStat.ReportPurchaseItem(reward.rewardType.ToString(), level != null ? level.GetTotalIndex() : 0, reward.amount,
			gold ? The.progress.GetCurrentGold() : The.progress.bonusStars, rubies, price, Wealth.Get(WealthType.RUBIES));
		GuiBase.UpdateAllResourceListeners();
	}

	protected override void ManualUpdate()
	{
		if (GoldLabel != null)
		{
			GoldLabel.text = The.progress.GetCurrentGold() + " [gold]";
		}
	}
}
