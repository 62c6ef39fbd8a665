/// <summary>
/// Defines what should be done on error
/// </summary>
public enum ErrorKind
{
	None,
	Debug, //Just error silently
	Warning, //Publish message to developers
	Error, //Publish message and show LogCatch screen
	Fatal //Publish message, show LogCatch screen and disable nonQA functions
}
