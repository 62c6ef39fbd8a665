/// <summary>
/// Cell kinds with fixed, non-contiguous codes, for example MovingJelly 7 and Jelly3 9.
/// </summary>
public enum CellKind {
	Normal = 0,
	Jelly1 = 1,
	Jelly2 = 2,
	MovingJelly = 7,
	Jelly3 = 9,
	Jelly4 = 10
}
