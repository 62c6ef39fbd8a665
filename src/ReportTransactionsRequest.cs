using System.Collections.Generic;
using Boomlagoon.JSON;

public class ReportTransactionsRequest : AbstractRequest
{
	public ReportTransactionsRequest()
	{
	}

	public ReportTransactionsRequest(List<AbstractRequest> transactions)
	{
	}

	#region Deserializers

	public static ReportTransactionsRequest Deserialize( string s )
	{
		return DeserializeJson( JsonObject.Parse( s ));
	}

	
	public static ReportTransactionsRequest DeserializeJson( JsonObject source )
	{
		if( source == null )
			return null;
		ReportTransactionsRequest result = new ReportTransactionsRequest();
		return result;
	}

	#endregion

	#region Serializers

	public override string Serialize()
	{
		return SerializeJson().ToString();
	}

	
	public JsonObject SerializeJson()
	{
		return new JsonObject() { { "_t", "ReportTransactionsRequest" } };
	}
	#endregion

	public override string url
	{
		get
		{
			return "wealth";
		}
	}

	public static AbstractRequest GetReportTransactionsRequest(List<AbstractRequest> transactionsCopy)
	{
		ReportTransactionsRequest transactions = new ReportTransactionsRequest(transactionsCopy);
		return Server.WrapRequest(transactions);
	}
}
