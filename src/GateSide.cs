/// <summary>
/// Gate sides clockwise from Up 0: Right 1, Down 2, Left 3.
/// </summary>
public enum GateSide {
	Up = 0,
	Right,
	Down,
	Left
}
