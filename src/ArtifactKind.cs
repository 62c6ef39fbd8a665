/// <summary>
/// Artifact kinds a player can own, with None meaning no artifact.
/// </summary>
public enum ArtifactKind {
	None,
	Crown,
	DeadlyRuby,
	Ring,
	Ruby,
	RubyRing,
	UltimateRuby,
	UnlockerRuby,
	RubyMultiplier,
}
