/// <summary>
/// Lose condition used to arrange levels: moves, time or scores.
/// </summary>
public enum LoseConditionForLevelArrange {
	None = 0, Moves = 1, Time = 2,
	Scores = 3
}
