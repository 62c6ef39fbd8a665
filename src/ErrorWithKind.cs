/// <summary>
/// Pairs an error kind with its message text.
/// </summary>
public class ErrorWithKind
{
	public ErrorKind ErrorKind;
	public string Message;
}
