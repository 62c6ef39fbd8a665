/// <summary>
/// Sprite states for a level map marker: hidden, current, done, locked, and their requirement
/// variants.
/// </summary>
public enum LevelSprite
{
	Hidden = 0,
	LevelMapCurrent,
	LevelMapDone,
	LevelMapLocked,
	LevelMapRequirementsCurrentLocked,
	LevelMapRequirementsCurrentMet,
	LevelMapRequirementsCurrentUnlocked,
	LevelMapRequirementsDone,
	LevelMapRequirementsLocked,
	LevelMapRequirementsLockedMet
}
