/*
 * Turns player info JSON into rating, league, division, nick and photo, and calls OnDeserialized
 * once every field is set. SerializeJson writes the values back under a "_t" tag, leaving out zero
 * numbers and null strings.
 */
using System.Text;
using Boomlagoon.JSON;

    public class PlayerInfoResponse :RequestDecoder<PlayerInfoResponse>
    {	
    	public long rating; //Long	
	public long leagueId; //Long	
	public int division; //Integer	
	public string nick;	
	public string photo;	
        public PlayerInfoResponse () { }

        public static PlayerInfoResponse Deserialize(string s)
        {
            return DeserializeJson(JsonObject.Parse(s));
        }
        public static PlayerInfoResponse DeserializeJson(JsonObject source)
        {
            if (source == null)
                return null;

	    var instance = new PlayerInfoResponse ();
    	    // rating and leagueId stay long end to end. Only division is narrowed to int here and
    	    // widened again when it is written.
    	    instance.rating = source.GetLong("rating");
	    instance.leagueId = source.GetLong("leagueId");
	    instance.division = (int) source.GetLong("division");
	    instance.nick = source.GetString("nick");
	    instance.photo = source.GetString("photo");
	    instance.OnDeserialized();		
	    return instance;
        }

	public override string Serialize()
	{
	    return SerializeJson().ToString();
	}

        public JsonObject SerializeJson(){
    	var result = new JsonObject();
	result.Add("_t", "PlayerInfoResponse");	
	if (rating!=0) //Long
	    result.Add("rating", rating);	
	if (leagueId!=0) //Long
	    result.Add("leagueId", leagueId);	
	if (division!=0) //Integer
	    result.Add("division", (long)division);
	if (nick != null)	
	    result.Add("nick", nick);	
	if (photo != null)
	    result.Add("photo", photo);	
	return result;
        }

	public override string ToString()
	{
	    // A null nick or photo prints as empty text, because string concatenation treats null as
	    // an empty string.
	    return "Player info response:" +
	    "\nNick: " + nick +    	    "\nRating: " + rating +
    	    "\nPhoto: " + photo + "\nLeague: " + leagueId +
	    "\nDivision: " + division + " ";
	}
    }
