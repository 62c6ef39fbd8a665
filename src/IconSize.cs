/// <summary>
/// Android icon sizes : 72x72, 48x48, 36x36.
/// </summary>
public enum IconSize {
	Normal = 0, //32x32 points
	Big = 1,
	Small = 2,
	Font = 3
}
