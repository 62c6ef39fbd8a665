/// <summary>
/// Read-only boolean grid of Width by Height, indexed by x and y.
/// </summary>
public interface IBitmap {
	int Width { get; }
	int Height { get; }
	bool this[int x, int y] { get; }
}
