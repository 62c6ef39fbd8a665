/// <summary>
/// What happens at a sequence's end: stop, loop, or go to next.
/// </summary>
public enum Ferr2D_LoopMode {
	Stop = 0,
	Loop = 1,
	Next = 2,
}
