/// <summary>
/// Two kinds: Normal has value 0 and Small has value 1.
/// </summary>
public enum VersusImageKind
{
	Normal,
	Small,
}
