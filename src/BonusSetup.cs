/*
 * Maps each bonus kind to one fixed bonus object with its ruby or booster rewards. The table is
 * built once per instance, and GetBonus only looks kinds up in it.
 */
using System.Collections.Generic;

public class BonusSetup : BonusSetupAbstract
{
	private readonly Dictionary<BonusKind, Bonus> bonuses = new Dictionary<BonusKind, Bonus>
	{
		{ BonusKind.VipBonusRubies, new VipBonus("vipBonus", new Reward(RewardType.RUBIES, 50)) },
		{ BonusKind.RegistrationBonus, new OneTimeBonus("registrationBonus", new Reward(RewardType.RUBIES, 10)) },
		{ BonusKind.ChainedBonus, new ChainedBonus("chainedBonus", new List<Reward>
		{
			new Reward(RewardType.RUBIES, 2),
			new Reward(RewardType.BOOSTER, 1, SpellKind.Shuffle),
			new Reward(RewardType.RUBIES, 5),
			new Reward(RewardType.BOOSTER, 1, SpellKind.Joker),
			new Reward(RewardType.RUBIES, 10),
		}, 5) },
	};

	public override Bonus GetBonus(BonusKind bonusKind)
	{
		Bonus bonus;
		// A kind missing from the table leaves bonus at its default, so the caller gets null.
		bonuses.TryGetValue(bonusKind, out bonus);
		return bonus;
	}
}
