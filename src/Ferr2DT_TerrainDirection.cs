/// <summary>
/// Terrain edge directions 0 to 3; None is set apart as 100.
/// </summary>
public enum Ferr2DT_TerrainDirection {
	Top = 0,
	Left = 1,
	Right = 2,
	Bottom = 3,
	None = 100,
}
