/// <summary>
/// Share image sizes: standard, small, or 100 by 100.
/// </summary>
public enum ShareImageSize
{
	Standart,
	Small,
	Size100x100,
}
