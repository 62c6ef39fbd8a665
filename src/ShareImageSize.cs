public enum ShareImageSize
{
	Standart,
	Small,
}
