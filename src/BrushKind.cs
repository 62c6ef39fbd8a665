public enum BrushKind {
	/// <summary>
	/// Just for IndexOf functions, not real brush
	/// </summary>
	None,
	/// <summary>
	/// Makes empty space to be available for candies
	/// </summary>
	Available,
	/// <summary>
	/// Makes cage to be passable for candies
	/// </summary>
	Pasable,
	Cage,
	Empty,
	Jelly,
	Candy,
	Collector,
	Gravity,
	GeneratorOn,
	GeneratorOff,
	/// <summary>
	/// Unpaint cage, candy and jelly
	/// </summary>
	Default,
	Copy,
	Paste,
	Wall,
	HorizontalWall,
	Changeling,
	InputGate,
	OutputGate,
	Gold,
}
