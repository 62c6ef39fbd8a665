/*
 * Defines the JSON messages for account login: the outgoing AuthRequest, the stored
 * AuthorizationInfo naming which partner authorized the user, and the LoginToken reply with its
 * bonuses. Each type writes a "_t" tag with its type name plus only its non-null or non-default
 * fields. Each reads fields back by name, and AuthorizationInfo and LoginToken call OnDeserialized
 * after their fields are set.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;


public class AuthRequest : AbstractRequest {
	public string uid; // User ID
	public string email;
	public string password;
	/// <summary>
	/// Set only by the two-argument constructor and readonly afterwards; it picks the URL path but
	/// is never part of the JSON.
	/// </summary>
	private readonly string authMethod;
	public string game;
	public string version;

	public AuthRequest(string anUid) {
		// Credentials are read from Prefs at construction time, so later Prefs changes do not
		// affect an existing request.
		email = Prefs.GetString(PrefsKind.login, string.Empty);
		password = Prefs.GetString(PrefsKind.password, string.Empty);
		uid = anUid;
		game = GlobalSetup.gameId;
		version = The.config.Version;
	}
	
	public AuthRequest(string anUid, string authMethod){
		email = Prefs.GetString(PrefsKind.login, string.Empty);
		password = Prefs.GetString(PrefsKind.password, string.Empty);
		uid = anUid;
		this.authMethod = authMethod;
		game = GlobalSetup.gameId;
		version = The.config.Version;
	}

	/// <summary>
	/// Used by DeserializeJson; authMethod stays null here, so url becomes just "account/".
	/// </summary>
	public AuthRequest(){ }

	public override string url { 
		get { return "account/" + authMethod;}
	}
	
	public override string ToString ()
	{
		// The password is left out of the text form.
		return string.Format ("Uid: {0}, Email: {1}, AuthType: {2}", uid, email, authMethod);
	}

	public static AuthRequest Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static AuthRequest DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		// authMethod is neither serialized nor read back, so a deserialized request has a null
		// method.
		return new AuthRequest() { 
			uid = source.GetString("uid"),
			email = source.GetString("email"),
			password = source.GetString("password"),
			game = source.GetString("game"),
			version = source.GetString("version"),
	      };
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "AuthRequest");
		if (uid != null) result.Add("uid", uid);
		if (email != null) result.Add("email", email);
		if (password != null) result.Add("password", password);
		if (game != null) result.Add("game", game);
		if (version != null) result.Add("version", version);
		return result;
	}
}

public class AuthorizationInfo : RequestDecoder<AuthorizationInfo> {
	public string uid; // User ID
	public string source;
	
	public AuthorizationInfo(string uid, string source){
		this.uid = uid;
		this.source = source;
	}
	
	public AuthorizationInfo(){
	}

	public PartnerKind GetPartnerKind(){
		// Maps the server's source name to a partner kind; a null or unknown source throws
		// NotImplementedException.
		switch (source) {
		case "FACEBOOK":
			return PartnerKind.Facebook;
		case "GOOGLE":
			return PartnerKind.GooglePlus;
		case "ODNOKLASSNIKI_RU":
			return PartnerKind.OkAndroid;
		case "KAKAO":
			return PartnerKind.Kakao;
		case "AMAZON":
			return PartnerKind.Amazon;
		default:
			throw new NotImplementedException();
		}
	}

	public static AuthorizationInfo Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}
	
	public static AuthorizationInfo DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		AuthorizationInfo result = new AuthorizationInfo();
		result.uid = source.GetString("uid");
		result.source = source.GetString("source");
		result.OnDeserialized();
		return result;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "AuthorizationInfo");
		if (uid != null) result.Add("uid", uid);
		if (source != null) result.Add("source", source);
		return result;
	}
}

public class LoginToken : RequestDecoder<LoginToken> {
	/** Токен использующийся для авторизации */
	public string loginToken;
	/** Произвольная строка, сохраняемая на сервере */
	public string data;
	/** Были ли получены бонусы? */
	public List<BonusResponse> bonuses;
	/** Only if new account is created. */
	public bool newAccount;

	public LoginToken() { }

	public override string ToString() {
		return string.Format("LoginToken: {0}, Data: {1}", loginToken, data);
	}

	public static LoginToken Deserialize(string s) {
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static LoginToken DeserializeJson(JsonObject source) {
		if (source == null)
			return null;
		LoginToken result = new LoginToken();
		result.loginToken = source.GetString("loginToken");
		result.data = source.GetString("data");
		// bonuses stays null when the array is absent, and an empty array gives an empty list.
		JSONArray bonusesArray = source.GetArray("bonuses");
		if (bonusesArray != null) {
			result.bonuses = new List<BonusResponse>();
			foreach (JSONValue value in bonusesArray) {
				// A null object becomes a null entry, since BonusResponse.DeserializeJson returns
				// null for it.
				BonusResponse entry = BonusResponse.DeserializeJson(value.Obj);
				result.bonuses.Add(entry);
			}
		}
		// SerializeJson writes newAccount only when it is true.
		result.newAccount = source.GetBoolean("newAccount");
		result.OnDeserialized();
		return result;
	}

	public override string Serialize() {
		return SerializeJson().ToString();
	}

	public JsonObject SerializeJson() {
		JsonObject result = new JsonObject();
		result.Add("_t", "LoginToken");
		if (loginToken != null) result.Add("loginToken", loginToken);
		if (data != null) result.Add("data", data);
		if (bonuses != null) {
			JSONArray bonusesArray = new JSONArray();
			foreach (BonusResponse value in bonuses) {
				if (value != null) {
					bonusesArray.Add(value.SerializeJson());
				} else {
					// Null list entries are kept as JSON nulls, so positions in the list survive a
					// round trip.
					bonusesArray.Add(new JSONValue(null as JsonObject));
				}
			}
			result.Add("bonuses", bonusesArray);
		}
		if (newAccount) result.Add("newAccount", newAccount);
		return result;
	}
}
