/// <summary>
/// Map scrolling modes, from no scrolling to fill, in declaration order.
/// </summary>
public enum MapScrollType {
	None,
	Horizontal,
	Vertical,
	Both,
	BothVertical,
	Fill
}
