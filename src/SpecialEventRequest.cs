/*
 * Request for one game's special events; CreateRequest uses an unwrapped request when
 * Server.WrapRequest returns null.
 */
using UnityEngine;

public class SpecialEventRequest : AbstractRequest
{
	public string gameId;

	public SpecialEventRequest(string gameId)
	{
		this.gameId = gameId;
	}

	public override string url {
		get {
			// The gameId is concatenated without escaping, so a null id gives "gameId=" with
			// nothing after it.
			return "specialEvents/get?gameId=" + gameId;
		}
	}

	public static AbstractRequest CreateRequest(string gameId)
	{
		return Server.WrapRequest(new SpecialEventRequest(gameId)) ?? new SpecialEventRequest(gameId);
	}
}
