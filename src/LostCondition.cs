/// <summary>
/// Reasons a level is lost, including running out of possible moves.
/// </summary>
public enum LostCondition {
	TimeOut, MovesOut, ManualLost, NoPossibleMoves, NoPossibleHarvest
}
