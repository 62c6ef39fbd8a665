/*
 * Bundles a list of requests into one body sent to the "wealth" path. SerializeJson serializes
 * each listed request to text, parses that text back and embeds the resulting object in a
 * "transactions" array under a "_t" tag.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class ReportTransactionsRequest : AbstractRequest
{
	public ReportTransactionsRequest()
	{
	}

	/// <summary>
	/// The constructor taking a list replaces this reference with the caller's list, so later
	/// changes to that list show up in the next serialization; a null list makes SerializeJson
	/// throw.
	/// </summary>
	public List<AbstractRequest> transactions = new List<AbstractRequest>();

	public ReportTransactionsRequest(List<AbstractRequest> transactions)
	{
		this.transactions = transactions;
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
		// Only the type is rebuilt; the source's contents are not read, so transactions comes back
		// as an empty list.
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
		JSONArray list = new JSONArray();
		transactions.ForEach(transaction => list.Add(JsonObject.Parse(transaction.Serialize())));
		return new JsonObject() { { "_t", "ReportTransactionsRequest" }, { "transactions", list } };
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
		ReportTransactionsRequest request = new ReportTransactionsRequest(transactionsCopy);
		// Returns whatever Server.WrapRequest produces for this request.
		return Server.WrapRequest(request);
	}
}
