/// <summary>
/// Log message prefixes: none, or a CityBuilder prefix.
/// </summary>
public enum LogPrefixKind {
	None,
	CityBuilder,
}
