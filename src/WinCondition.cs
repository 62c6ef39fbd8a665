/// <summary>
/// None is pinned to 0, Default follows as 1, and the rest count up from there.
/// </summary>
public enum WinCondition
{
	None = 0,
	Default,
	Unknown,
	Scores,
	CollectTargetItems,
	DestroyTargetItems,
	ShowTargetItems,
	DestroyAllJelly,
	DestroyAllMovingJelly,
	DestroyAllChocolate,
	DestroyAllCreme,
	DestroyAllCakeCandy,
	DestroyAllChangeling
}
