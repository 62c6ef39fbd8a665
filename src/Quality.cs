/// <summary>
/// Quality presets: three mobile tiers 0 to 2, then Simple to Fantastic.
/// </summary>
public enum Quality {
	LegacyMobile = 0,
	CommonMobile = 1,
    TopMobile = 2, //unused?
	Simple,
	Good,
	Beautiful,
	Fantastic
}
