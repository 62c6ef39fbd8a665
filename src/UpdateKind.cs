/// <summary>
/// Two update kinds: Complete and Patch.
/// </summary>
public enum UpdateKind
{
	Complete,
	Patch,
}
