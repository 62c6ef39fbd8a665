/// <summary>
/// Reporter whose four methods do nothing, so any update written to it is discarded.
/// </summary>
class EmptyStatisticCollector : AbstractStatisticReporter
{
	public override void Write (GameUpdate gameUpdate)
	{
	}
	
	public override void Init ()
	{
	}
	
	public override void Shutdown ()
	{
	}

	public override void SetUserId(string userId)
	{}
}
