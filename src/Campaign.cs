/// <summary>
/// Campaign identifiers with fixed values that are out of order: Update is 6, FourthCampaign is 5.
/// </summary>
public enum Campaign {
	None = 0,
	FirstCampaign = 1,
	SecondCampaign = 2,
	ThirdCampaign = 3,
	Update = 6,
	FourthCampaign = 5,
	SecondUpdate = 7
}
