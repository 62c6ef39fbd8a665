/// <summary>
/// Subclasses supply the Bonus for each BonusKind through one abstract lookup.
/// </summary>
public abstract class BonusSetupAbstract {
    public abstract Bonus GetBonus(BonusKind bonusKind);
}
