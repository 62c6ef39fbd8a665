/*
 * Holds a server error as a numeric code and message text and converts it to and from JSON.
 * DeserializeJson reads both keys and then calls OnDeserialized; SerializeJson writes the "_t" tag
 * and only the fields that are set.
 */
using System.Text;
using Boomlagoon.JSON;

public class ErrorRequest : RequestDecoder<ErrorRequest>
{
	public int code;
	public string error;

	#region Constructors

	public ErrorRequest()
	{
	}

	public ErrorRequest(int code, string error)
	{
		this.code = code;
		this.error = error;
	}
	#endregion

	#region Deserializers

	public static ErrorRequest Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}


	public static ErrorRequest DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		ErrorRequest result = new ErrorRequest();
		// The JSON number is read as a long and narrowed to int.
		result.code = (int)(source.GetLong("code"));
		result.error = source.GetString("error");
		result.OnDeserialized();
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
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("_t", "ErrorRequest");
		// A code of 0 counts as unset and is left out, so only nonzero codes appear in the output.
		if (code != 0)
			jsonObject.Add("code", (long)(code));
		if (error != null)
			jsonObject.Add("error", error);
		return jsonObject;
	}

	#endregion

	public override string ToString()
	{
		return string.Format(@"Code: {0}, Error: {1}", code, error);
	}
}
