/// <summary>
/// Ways a campaign colour can be applied, with Default as 0.
/// </summary>
public enum CampaignColorKind {
	Default = 0,
	Shadow = 1,
	Static = 2,
	Reversed = 3,
}
