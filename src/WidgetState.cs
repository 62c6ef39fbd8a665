/// <summary>
/// Six states, with Normal first so a default value of 0 is Normal.
/// </summary>
public enum WidgetState
{
	Normal,
	Hover,
	Active,
	Pressed,
	Passive,
	Disabled,
}
