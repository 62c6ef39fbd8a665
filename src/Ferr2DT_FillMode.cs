/// <summary>
/// Terrain fill modes with fixed codes 0 to 5, including fill-only variants.
/// </summary>
public enum Ferr2DT_FillMode {
	Closed = 0,
	Skirt = 1,
	None = 2,
	InvertedClosed = 3,
	FillOnlyClosed = 4,
	FillOnlySkirt = 5,
}
