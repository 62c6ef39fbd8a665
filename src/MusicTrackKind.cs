/// <summary>
/// Music tracks chosen by game screen; None plays no listed track.
/// </summary>
public enum MusicTrackKind {
	None,
	MainMenu,
	InGame,
	FinalScreen,
	Map,
	Starring
}
