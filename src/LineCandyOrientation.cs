/// <summary>
/// Line candy directions: Vertical 0 and Horizontal 1.
/// </summary>
public enum LineCandyOrientation {
	Vertical = 0,
	Horizontal
}
