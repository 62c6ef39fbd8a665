/// <summary>
/// Tutorial step kinds; TutorialStep passes Move as its default when reading.
/// </summary>
public enum TutorialKind
{
	Move = 0,
	BoosterTutorial
}
