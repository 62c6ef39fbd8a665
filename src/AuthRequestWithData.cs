/*
 * Builds an authentication request that carries an extra data string and posts to a path chosen by
 * its auth method. The three-argument constructor fills the credentials from Prefs, while
 * DeserializeJson rebuilds the public fields from a parsed JSON object. SerializeJson writes a
 * "_t" tag plus each non-null field, and Serialize turns that object into the request text.
 */
using System.Text;
using Boomlagoon.JSON;

public class AuthRequestWithData : AuthRequest
{
    public string data;
    /// <summary>
    /// Set only by the three-argument constructor and read only by url; the parameterless
    /// constructor and DeserializeJson leave it null.
    /// </summary>
    private readonly string authMethod;

    #region Constructors

    public AuthRequestWithData()
    {
    }


    public AuthRequestWithData(string anUid, string authMethod, string data)
        : base(anUid, authMethod)
    {
        // Stored login and password are read from Prefs with an empty-string default, so these two
        // fields are not null after this constructor.
        email = Prefs.GetString(PrefsKind.login, string.Empty);
        password = Prefs.GetString(PrefsKind.password, string.Empty);
        uid = anUid;
        this.authMethod = authMethod;
        this.data = data;
    }

    #endregion

    #region Deserializers

    public static AuthRequestWithData Deserialize(string s)
    {
        // When the parse yields null, DeserializeJson returns null rather than an empty instance.
        return DeserializeJson(JsonObject.Parse(s));
    }


    public static AuthRequestWithData DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        AuthRequestWithData result = new AuthRequestWithData();
        result.data = source.GetString("data");
        result.uid = source.GetString("uid");
        result.email = source.GetString("email");
        result.password = source.GetString("password");
        result.game = source.GetString("game");
        result.version = source.GetString("version");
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
        jsonObject.Add("_t", "AuthRequestWithData");
        if (data != null)
            jsonObject.Add("data", data);
        if (uid != null)
            jsonObject.Add("uid", uid);
        if (email != null)
            jsonObject.Add("email", email);
        if (password != null)
            jsonObject.Add("password", password);
        if (game != null)
            jsonObject.Add("game", game);
        if (version != null)
            jsonObject.Add("version", version);
        return jsonObject;
    }

    #endregion

    public override string url
    {
        get
        {
            // With authMethod "email" the path is "account/email"; with a null authMethod it is
            // just "account/".
            return "account/" + authMethod;
        }
    }

    public override string ToString()
    {
        return string.Format("{0}, Data: {1}", base.ToString(), data);
    }

}
