/// <summary>
/// What happens after a defeat: resurrect, hero death or restart.
/// </summary>
public enum DefeatMode {
	None = 0,
	Resurrect = 1,
	HeroDeath = 2,
	Restart = 3
}
