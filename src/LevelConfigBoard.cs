/// <summary>
/// Makes a new cell reset through SetDefault; Check pads rows with these.
/// </summary>
public static class LevelConfigBoard
{
	public static CellConfig GetDefaultCell()
	{
		var cell = new CellConfig();
		cell.SetDefault();
		return cell;
	}
}
