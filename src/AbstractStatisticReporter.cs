/// <summary>
/// Contract for statistics sinks: set up, receive batched updates, take a user id, shut down.
/// </summary>
public abstract class AbstractStatisticReporter
{
	
	public abstract void Write (GameUpdate gameUpdate);
	
	public abstract void Init ();
	
	public abstract void Shutdown ();
		
	public abstract void SetUserId (string userId);
}
