/// <summary>
/// Outcomes and assertion kinds reported when a test checks a cell.
/// </summary>
public enum TestCellResult {
	None,
	Killed,
    Alive,
    AssertFieldObject,
	CakeLives,
	AssertCellContent,
	AssertCage,
	AssertMovingJelly,
}
