/// <summary>
/// Server request for the account data deletion endpoint, wrapped by Server.
/// </summary>
public class DeleteDataRequest : AbstractRequest
{
	public override string url
	{
		get
		{
			return "account/deleteData";
		}
	}

	public static AbstractRequest CreateRequest()
	{
		return Server.WrapRequest(new DeleteDataRequest());
	}
}
