/// <summary>
/// Sound categories for separate volume control: music, sounds, voices.
/// </summary>
public enum SoundEffectType {
	None,
	Music,
	Sounds,
	Voices,
}
