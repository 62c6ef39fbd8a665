/// <summary>
/// Wrapped request to gcm/unregister; CreateRequest returns null when no auth exists.
/// </summary>
public class UnregisterGCMRequest: AbstractRequest {
	public override string url {
		get {
			return "gcm/unregister";
		}
	}

	public static AbstractRequest CreateRequest() {
		if (Auth.currentAuth == null)
			return null;
		
		return Server.WrapRequest(new UnregisterGCMRequest());
	}
}
