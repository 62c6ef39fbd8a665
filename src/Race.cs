/// <summary>
/// Race identifiers; only None, with value 0, is defined.
/// </summary>
public enum Race {
	None = 0,
}
