/// <summary>
/// Gizmo helper shapes to draw; None is last, at value 9.
/// </summary>
public enum HelperType {
	Cube,
	Sphere,
	WireCube,
	WireSphere,
	Dot,
	Cross,
	X,
	Circle,
	Polygon,
	None,
}
