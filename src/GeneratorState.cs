/// <summary>
/// Generator overrides: Default 0 follows the level, or force on or off.
/// </summary>
public enum GeneratorState {
	Default = 0,
	ForceEnabled,
	ForceDisabled
}
