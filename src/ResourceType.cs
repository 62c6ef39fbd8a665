/// <summary>
/// Resource categories shown to the player, in declaration order from Ruby.
/// </summary>
public enum ResourceType {
	Ruby,
	Life,
	PremiumAccount,
	Gift,
	Star,
	Gold,
	Friends,
	Campaigns,
	Mail,
	Booster,
	Artifact
}
