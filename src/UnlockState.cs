/// <summary>
/// Lock states and requirement states, including combined ones.
/// </summary>
public enum UnlockState
{
	Locked,
	Unlocked,
	RequirementsMet,
	RequirementsMetUnlocked,
	RequirementsNotMet,
}
