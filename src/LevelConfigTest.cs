/// <summary>
/// Adds nothing to LevelConfig and behaves exactly like it.
/// </summary>
public class LevelConfigTest : LevelConfig
{
}
