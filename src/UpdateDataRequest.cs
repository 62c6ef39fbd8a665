/*
 * Server request that sends a data string to account/updateData. Serialize writes a type tag,
 * includes data only when it is set and blockNotifications only when it is true.
 * GetUpdateDataRequest passes a new request through Server.WrapRequest.
 */
using Boomlagoon.JSON;

namespace Assets.Scripts.Logic
{
	public class UpdateDataRequest : AbstractRequest
	{
		public string data;
		public bool blockNotifications;

		public UpdateDataRequest(string data)
		{
			this.data = data;
		}

		public override string url
		{
			get
			{
				return "account/updateData";
			}
		}

		public override string Serialize()
		{
			JsonObject result = new JsonObject();
			result.Add("_t", "UpdateDataRequest");
			if (data != null)
				result.Add("data", data);
			if (blockNotifications)
				result.Add("blockNotifications", blockNotifications);
			return result.ToString();
		}

		public static UpdateDataRequest GetUpdateDataRequest(string data)
		{
			return Server.WrapRequest(new UpdateDataRequest(data)) as UpdateDataRequest;
		}
	}
}
