/*
 * Builds a friend's profile from JSON. Deserialize parses the text and passes the object to
 * DeserializeJson, which copies the scalar fields and, when a "campaigns" object exists, the
 * nested LevelsStatus. AddScore and ToString then both work on that same campaigns field.
 */
using System;
using System.Text;
using Boomlagoon.JSON;

public class FriendInfoResponse
{
    public string name;
    public string lastName;
    /// <summary>
    /// The 1200 default is kept only for instances made with the constructor, because
    /// DeserializeJson always overwrites it with the "rating" value.
    /// </summary>
    public int rating = 1200; //Integer	
    public int livesAmount; //Integer	
    public Boolean online;
    public LevelsStatus campaigns;
    public FriendInfoResponse () { }

    public static FriendInfoResponse Deserialize (string s)
    {
        return DeserializeJson (JsonObject.Parse (s));
    }
    public static FriendInfoResponse DeserializeJson (JsonObject source)
    {
        if (source == null)
            return null;

        var instance = new FriendInfoResponse ();
        instance.name = source.GetString ("name");
        instance.lastName = source.GetString ("lastName");
        // The JSON long is narrowed with a cast, so a value outside the int range does not come
        // through intact.
        instance.livesAmount = (int)source.GetLong ("livesAmount");
        instance.rating = (int)source.GetLong ("rating");
        instance.online = source.GetBoolean ("online");

        var campaignsKey = source.GetObject ("campaigns"); //Complex type 
        if (campaignsKey != null) {
            instance.campaigns = LevelsStatus.DeserializeJson (campaignsKey);
        }
        
        return instance;
    }

    public void AddScore(Campaign campaign, int level, int score)
    {
        // campaigns stays null when the JSON had no "campaigns" object, so it is created on the
        // first score instead of failing.
        if (campaigns == null)
            campaigns = new LevelsStatus();
        campaigns.AddScore(campaign, level, score);
    }

    public override string ToString ()
    {
        var res = new StringBuilder(256);
        // Each campaign adds one line, "key=>lastLevel"; with no campaigns, nothing follows "
        // Campaigns:".
        if (campaigns != null) {
            foreach (var item in campaigns.levels) {
                res.Append (item.Key + "=>" + item.Value.lastLevel);
                res.Append ("\n");
            }
        }
        
        return "FriendInfoResponse:" +
        "\nName: " + name + "\nLastname: " + lastName +        
        "\nLives: " + livesAmount +         
        "\nRating: " + rating +    
        "\n Campaigns:" + res.ToString ();
    }
}
