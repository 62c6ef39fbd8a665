/*
 * Request whose URL asks for one game's custom prices, with gameId appended to the query as it is.
 */
using HTTP;

public class CustomPricesRequest: AbstractRequest {
	public string gameId;

	public CustomPricesRequest(string gameId) {
		this.gameId = gameId;
	}

	public override string url {
		get {
			return "customPrices/get?gameId="+gameId;
		}
	}

	public static AbstractRequest CreateRequest(string gameId) {
		return new CustomPricesRequest(gameId);
	}
}
