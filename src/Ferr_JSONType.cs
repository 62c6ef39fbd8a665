/// <summary>
/// JSON value types with fixed codes: string, number, object, array, bool.
/// </summary>
public enum Ferr_JSONType {
	String = 0,
	Number = 1,
	Object = 2,
	Array = 3,
	Bool = 4,
}
