/// <summary>
/// Game statistic recording an error's type, message and stack trace.
/// </summary>
public class ErrorEvent : GameStat
{
	public string type;
	public string message;
	public string stackTrace;

	public ErrorEvent(string type, string message, string stackTrace)
	{
		this.type = type;
		this.message = message;
		this.stackTrace = stackTrace;
	}
}
