/// <summary>
/// Game session types with None as 0, in declaration order.
/// </summary>
public enum GameType {
	None = 0,
	Dev,
	Skirmish,
	Campaign,
	Network,
	AfterNetwork
}
