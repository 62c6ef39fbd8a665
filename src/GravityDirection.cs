/// <summary>
/// Gravity directions numbered 0 to 3: Down, Right, Up, Left.
/// </summary>
public enum GravityDirection {
	Down = 0,
    Right,
    Up,
    Left
}
