/// <summary>
/// Sale zones: the win, lose and life screens.
/// </summary>
public enum SpecialSaleZone {
	WIN, LOSE, LIFE
}
