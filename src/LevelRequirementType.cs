/// <summary>
/// Level unlock requirement kinds; Or and And combine other requirements.
/// </summary>
public enum LevelRequirementType {
	None = 0,
	Or = 1,
	And = 2,
	Vip = 3,
	Friends = 4,
	Time = 5,
	Keys = 6,
	Ruby = 7,
	Stars = 8,
	Artifact = 9
}
