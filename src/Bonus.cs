/*
 * Models login bonuses as three kinds that share an id and a type but deliver rewards differently.
 * Chained and one-time bonuses are queued into Auth.loginData.bonuses and shown in the gifts
 * popup, which needs loginData and its list to be set. A VIP bonus applies its reward at once.
 */
using System.Collections.Generic;

public abstract class Bonus {
	public string bonusId;
	public BonusType bonusType;

	public abstract Reward GetReward();
	public abstract Reward GetReward(int day);
	public abstract void Process(BonusHistoryHolder historyHolder);
}

public class ChainedBonus : Bonus {
	public List<Reward> rewards;
	public int days;

	public ChainedBonus(string bonusId, List<Reward> rewards, int days) {
		bonusType = BonusType.PER_DAY_CHAINED;
		this.bonusId = bonusId;
		this.rewards = rewards;
		this.days = days;
	}

	public override Reward GetReward() {
		return null;
	}

	public override Reward GetReward(int day) {
		// Indexes rewards directly, so a day outside 0..rewards.Count-1 throws.
		return rewards[day];
	}

	public override void Process(BonusHistoryHolder historyHolder) {
		int historicalChainedSlot = 0;
		BonusHistory history = historyHolder.GetHistory(bonusId);
		if (history != null) {
			// Resumes from the stored count only while it is strictly between 0 and days. For days
			// = 7, chainedUse 3 gives slot 3, and chainedUse 7 restarts at slot 0.
			if (history.chainedUse > 0 && history.chainedUse < days) {
				historicalChainedSlot = history.chainedUse;
			}
		}

		Auth.loginData.bonuses.Add(BonusResponse.GetAsBonusResponse(this, historicalChainedSlot));
		Integration.ShowGiftsAndBonusesPopup();
	}
}

public class VipBonus : Bonus {
	public Reward reward;

	public VipBonus(string bonusId, Reward reward) {
		bonusType = BonusType.VIP;
		this.bonusId = bonusId;
		this.reward = reward;
	}

	public override Reward GetReward() {
		return reward;
	}

	public override Reward GetReward(int day) {
		return null;
	}

	public override void Process(BonusHistoryHolder historyHolder) {
		reward.Process();
	}
}

public class OneTimeBonus : Bonus {
	public Reward reward;

	public OneTimeBonus(string bonusId, Reward reward) {
		bonusType = BonusType.ONE_TIME;
		this.bonusId = bonusId;
		this.reward = reward;
	}

	public override Reward GetReward() {
		return reward;
	}
	
	public override Reward GetReward(int day) {
		throw new System.NotImplementedException();
	}
	
	public override void Process(BonusHistoryHolder historyHolder) {
		Auth.loginData.bonuses.Add(BonusResponse.GetAsBonusResponse(this));
		Integration.ShowGiftsAndBonusesPopup();
	}
}
