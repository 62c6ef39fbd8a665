/*
 * Defines the request bodies the client sends, each pairing a url path with JSON conversion.
 * SerializeJson writes a "_t" tag with the class name and then the fields, skipping null strings
 * and zero numbers. The static DeserializeJson rebuilds an instance field by field and returns
 * null for a null object. Campaign and condition values travel as names, encoded on the way out
 * and decoded on the way in, with a fixed fallback kept when parsing fails. Several classes add a
 * static factory that builds the request and returns the result of Server.WrapRequest.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Carries a list of SyncFriend records to "integration/syncFriends". The constructor stores the
/// caller's list object itself.
/// </summary>
public class SyncFriendsRequest: AbstractRequest
{
    
    public List<SyncFriend> friends; //List of SyncFriend objects, complex type
    
    public SyncFriendsRequest()
    {
    }
    
    public SyncFriendsRequest(List<SyncFriend> friends)
    {
        this.friends = friends;
    }
    
    public static SyncFriendsRequest Deserialize(string s){	
        return DeserializeJson( JsonObject.Parse(s));
    }	

    public static SyncFriendsRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var instance = new SyncFriendsRequest();

        var friendsJson = source.GetArray("friends"); //List of SyncFriend objects	
        // When GetArray gives null, friends stays null, while an empty array gives an empty list,
        // so the two cases stay distinct.
        if (friendsJson != null)
        {
            instance.friends = new List<SyncFriend>();
            foreach (var value in friendsJson)
            {
                instance.friends.Add(SyncFriend.DeserializeJson(value.Obj));
            }
        }

        return instance;
    }
    

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    
    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        result.Add("_t", "SyncFriendsRequest");	
        if (friends != null) //List of SyncFriend objects	
        {
            var friendsJson = new JSONArray();
            foreach (var value in friends)
            {
                // A null entry is written as JSON null rather than dropped, so the array keeps the
                // list's length and order.
                if (value != null)
                    friendsJson.Add(value.SerializeJson());
                else
                    friendsJson.Add(new JSONValue((JsonObject)null));
            }
            result.Add("friends", friendsJson);		
        }
        return result;
    }
    

    public override string url
    {
        get
        {
            return "integration/syncFriends";
        }
    }

    /// <summary>
    /// Returns the result of Server.WrapRequest, typed as AbstractRequest, not the
    /// SyncFriendsRequest itself.
    /// </summary>
    public static AbstractRequest CreateSyncFriendsRequest(List<SyncFriend> friends)
    {
        var request = new SyncFriendsRequest(friends); 
        return Server.WrapRequest(request); 
    }
}

/// <summary>
/// Sends name, photo, gender, age and lang to "integration/syncMyInfo".
/// </summary>
public class SyncMyInfoRequest: AbstractRequest
{
    
    public string name;
    public string photo;
    public string gender;
    public int age;
    public string lang;
    
    public SyncMyInfoRequest()
    {
    }
    
    public SyncMyInfoRequest(string name, string photo, string gender, int age, string lang)
    {
        this.name = name;
        this.photo = photo;
        this.gender = gender;
        this.age = age;
        this.lang = lang;
    }
    
    public static SyncMyInfoRequest Deserialize(string s){	
        return DeserializeJson( JsonObject.Parse(s));
    }	

    public static SyncMyInfoRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var instance = new SyncMyInfoRequest();
        instance.name = source.GetString("name");
        instance.photo = source.GetString("photo");
        instance.gender = source.GetString("gender");
        // age is read as a long and cast to int. SerializeJson widens it back and leaves it out
        // when it is 0, so an age of 0 sends no "age" key.
        instance.age = (int) source.GetLong("age");
        instance.lang = source.GetString("lang");
        return instance;
    }
    

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    
    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        result.Add("_t", "SyncMyInfoRequest");	
        if (name != null)
            result.Add("name", name);	
        if (photo != null)
            result.Add("photo", photo);	
        if (gender != null)
            result.Add("gender", gender);	
        if (age!=0) //Integer
            result.Add("age",  (long)age);
        if (lang != null)
            result.Add("lang", lang);	
        return result;
    }
    

    public override string url
    {
        get
        {
            return "integration/syncMyInfo";
        }
    }

}

/// <summary>
/// Sends a list of uid strings to "integration/isFriendsRegistered".
/// </summary>
public class IsFriendsRegisteredRequest: AbstractRequest
{
    
    public List<string> uids; //List of String objects	
    
    public IsFriendsRegisteredRequest()
    {
    }
    
    public IsFriendsRegisteredRequest(List<string> uids)
    {
        this.uids = uids;
    }
    
    public static IsFriendsRegisteredRequest Deserialize(string s){	
        return DeserializeJson( JsonObject.Parse(s));
    }	

    public static IsFriendsRegisteredRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var instance = new IsFriendsRegisteredRequest();

        var uidsJson = source.GetArray("uids"); //List of String objects	
        if (uidsJson != null)
        {
            instance.uids = new List<string>();
            foreach (var value in uidsJson)
            {
                // Each element is read through Str, so the uids keep the array's order.
                instance.uids.Add(value.Str);
            }
        }
        return instance;
    }
    

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    
    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        result.Add("_t", "IsFriendsRegisteredRequest");	
        if (uids != null) //List of String objects	
        {
            var uidsJson = new JSONArray();
            foreach (var value in uids)
            {
                // ToString on a string returns that same string, so each uid goes into the array
                // as is.
                uidsJson.Add(value.ToString());
            }
            result.Add("uids", uidsJson);		
        }
        return result;
    }
    

    public override string url
    {
        get
        {
            return "integration/isFriendsRegistered";
        }
    }
}

/// <summary>
/// Has no fields, so SerializeJson yields only the "_t" tag and DeserializeJson uses its input only
/// for the null check.
/// </summary>
public class IsFriendsOnlineRequest: AbstractRequest
{
    public IsFriendsOnlineRequest()
    {
    }
    
    public static IsFriendsOnlineRequest Deserialize(string s){	
        return DeserializeJson( JsonObject.Parse(s));
    }	

    public static IsFriendsOnlineRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var instance = new IsFriendsOnlineRequest();
        return instance;
    }
    

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    
    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        result.Add("_t", "IsFriendsOnlineRequest");	
        return result;
    }
    

    public override string url
    {
        get
        {
            return "integration/isFriendsOnline";
        }
    }
}

/// <summary>
/// Reports a finished level to "game/lvlDone" with scores, stars, moves and time, plus a map from
/// SpellKind to a count.
/// </summary>
public class LevelDoneRequest: AbstractRequest
{
    public Campaign campaign; //Enum
    public int level; //Integer	
    public int version; //Integer	
    public int patchVersion; //Integer	
    public int scores; //Integer	
    public int stars; //Integer	
    public int moves; //Integer	
    public int time; //Integer	
    public Dictionary<SpellKind, int> boosters; //Dictionary of <SpellKind, int>, simple values	
    
    public LevelDoneRequest()
    {
    }
    
    public LevelDoneRequest(Campaign campaign, int level, int version, int patchVersion, int scores, int stars, int moves, int time, Dictionary<SpellKind, int> boosters)
    {
        this.campaign = campaign;
        this.level = level;
        this.version = version;
        this.patchVersion = patchVersion;
        this.scores = scores;
        this.stars = stars;
        this.moves = moves;
        this.time = time;
        this.boosters = boosters;
    }
    
    public static LevelDoneRequest Deserialize(string s){	
        return DeserializeJson( JsonObject.Parse(s));
    }	

    public static LevelDoneRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var instance = new LevelDoneRequest();
        // Campaign.None is the fallback. It stays when "campaign" is empty or names no Campaign
        // member, and the parse error is only logged, so deserialization still returns an
        // instance.
        instance.campaign = Campaign.None; //Enum
        try 
        {	
            var str = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("campaign"));
            if(str != string.Empty)	
                instance.campaign = (Campaign)Enum.Parse(typeof(Campaign),str);
        } catch (Exception ex) {	
            Debug.LogError("Enum parse error " + ex);	
        }	
        instance.level = (int) source.GetLong("level");
        instance.version = (int) source.GetLong("version");
        instance.patchVersion = (int) source.GetLong("patchVersion");
        instance.scores = (int) source.GetLong("scores");
        instance.stars = (int) source.GetLong("stars");
        instance.moves = (int) source.GetLong("moves");
        instance.time = (int) source.GetLong("time");

        var boostersJson = source.GetObject("boosters"); //Dictionary of <SpellKind, int>
        if (boostersJson != null)
        {
            instance.boosters = new Dictionary<SpellKind, int>();
            // Each key is decoded and parsed as a SpellKind, and a key that fails falls back to
            // SpellKind.None. Because the indexer overwrites, several bad keys collapse into one
            // entry. For example, unknown keys holding 2 and 3 leave a single None entry with
            // whichever value was read last.
            foreach (var value in boostersJson)
            {
                var boostersTempKey = SpellKind.None;
                try 
                {	
                    var str = Utils.DecodeEncodedNonAsciiCharacters(value.Key);	
                    if(str != string.Empty)	
                        boostersTempKey = (SpellKind)Enum.Parse(typeof(SpellKind),str);
                } catch (Exception ex) {	
                    Debug.LogError("Enum parse error " + ex);	
                }	
                // The count arrives as a long and is narrowed to int.
                int boostersTempValue = (int)value.Value.Long;	
                instance.boosters[boostersTempKey] = boostersTempValue;
            }
        }
        return instance;
    }
    

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        result.Add("_t", "LevelDoneRequest");	
        // campaign is always written, even as None, while each numeric field is skipped at 0. For
        // example, level 0 sends no "level" key.
        result.Add("campaign", Utils.EncodeNonAsciiCharacters(campaign.ToString())); //Enum	
        if (level!=0) //Integer
            result.Add("level",  (long)level);
        if (version!=0) //Integer
            result.Add("version",  (long)version);
        if (patchVersion!=0) //Integer
            result.Add("patchVersion",  (long)patchVersion);
        if (scores!=0) //Integer
            result.Add("scores",  (long)scores);
        if (stars!=0) //Integer
            result.Add("stars",  (long)stars);
        if (moves!=0) //Integer
            result.Add("moves",  (long)moves);
        if (time!=0) //Integer
            result.Add("time",  (long)time);
        if (boosters != null) //Dictionary of <SpellKind, int>	
        {
            var boostersJson = new JsonObject();
            foreach (var value in boosters)
            {
                // Booster keys are written as plain SpellKind names without the
                // EncodeNonAsciiCharacters step used for campaign. Counts are widened to long.
                boostersJson.Add(value.Key.ToString(),  (long)value.Value);
            }
            result.Add("boosters", boostersJson);	
        }
        return result;
    }


    public override string url
    {
        get
        {
            return "game/lvlDone";
        }
    }
    
    /// <summary>
    /// Builds the request from the arguments in constructor order and returns it wrapped by
    /// Server.WrapRequest.
    /// </summary>
    public static AbstractRequest CreateRequest(Campaign campaign, int level, int version, int patchVersion, int scores, int stars, int moves, int time, Dictionary<SpellKind, int> boosters)
    {
        return Server.WrapRequest(new  LevelDoneRequest(campaign, level, version, patchVersion, scores, stars, moves, time, boosters)); 
    }
}

/// <summary>
/// Reports a failed level to "game/lvlFailed" with campaign, level, the two versions and a
/// LostCondition value.
/// </summary>
public class LevelFailedRequest: AbstractRequest
{
    public Campaign campaign; //Enum
    public int level; //Integer	
    public int version; //Integer	
    public int patchVersion; //Integer	
    public LostCondition condition; //Enum
    
    public LevelFailedRequest()
    {
    }
    
    public LevelFailedRequest(Campaign campaign, int level, int version, int patchVersion, LostCondition condition)
    {
        this.campaign = campaign;
        this.level = level;
        this.version = version;
        this.patchVersion = patchVersion;
        this.condition = condition;
    }
    
    public static LevelFailedRequest Deserialize(string s){	
        return DeserializeJson( JsonObject.Parse(s));
    }	

    public static LevelFailedRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var instance = new LevelFailedRequest();
        instance.campaign = Campaign.None; //Enum
        try 
        {	
            var str = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("campaign"));
            if(str != string.Empty)	
                instance.campaign = (Campaign)Enum.Parse(typeof(Campaign),str);
        } catch (Exception ex) {	
            Debug.LogError("Enum parse error " + ex);	
        }	
        instance.level = (int) source.GetLong("level");
        instance.version = (int) source.GetLong("version");
        instance.patchVersion = (int) source.GetLong("patchVersion");
        // TimeOut is the fallback condition, kept when "condition" is empty or fails to parse, in
        // the same way Campaign.None is kept for campaign.
        instance.condition = LostCondition.TimeOut; //Enum
        try 
        {	
            var str = Utils.DecodeEncodedNonAsciiCharacters(source.GetString("condition"));
            if(str != string.Empty)	
                instance.condition = (LostCondition)Enum.Parse(typeof(LostCondition),str);
        } catch (Exception ex) {	
            Debug.LogError("Enum parse error " + ex);	
        }
        return instance;
    }
    

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    
    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        result.Add("_t", "LevelFailedRequest");	
        result.Add("campaign", Utils.EncodeNonAsciiCharacters(campaign.ToString())); //Enum	
        if (level!=0) //Integer
            result.Add("level",  (long)level);
        if (version!=0) //Integer
            result.Add("version",  (long)version);
        if (patchVersion!=0) //Integer
            result.Add("patchVersion",  (long)patchVersion);
        // Both enum fields are always written, so even a default-constructed request sends
        // "campaign" and "condition" names, while a zero level and zero versions are omitted.
        result.Add("condition", Utils.EncodeNonAsciiCharacters(condition.ToString())); //Enum
        return result;
    }


    public override string url
    {
        get
        {
            return "game/lvlFailed";
        }
    }
    
    public static AbstractRequest CreateRequest(Campaign campaign, int level, int version, int patchVersion, LostCondition condition)
    {
        return Server.WrapRequest(new  LevelFailedRequest(campaign, level, version, patchVersion, condition)); 
    }
}

/// <summary>
/// Asks "integration/friendInfo" about one uid, along with a source string.
/// </summary>
public class GetFriendInfoRequest: AbstractRequest
{
    
    public string uid;
    public string source; //request from (partner name)
    
    public GetFriendInfoRequest()
    {
    }
    
    public GetFriendInfoRequest(string uid, string source)
    {
        this.uid = uid;
        this.source = source;
    }
    
    public static GetFriendInfoRequest Deserialize(string s){	
        return DeserializeJson( JsonObject.Parse(s));
    }	

    public static GetFriendInfoRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var instance = new GetFriendInfoRequest();
        // Inside this static method, source names the JsonObject parameter. The field of the same
        // name is reached only through instance.
        instance.uid = source.GetString("uid");
        instance.source = source.GetString("source");
        return instance;
    }
    

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    
    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        result.Add("_t", "GetFriendInfoRequest");	
        if (uid != null)
            result.Add("uid", uid);	
        if (source != null)
            result.Add("source", source);	
        return result;
    }
    

    public override string url
    {
        get
        {
            return "integration/friendInfo";
        }
    }
    
    public static AbstractRequest GetGetFriendInfoRequest(string uid, string source)
    {
        var request = new GetFriendInfoRequest(uid, source); 
        return Server.WrapRequest(request); 
    }
}

/// <summary>
/// Sends one gift type to several uids at "integration/gift". The type is held as its name string,
/// which the constructors convert from GiftType.
/// </summary>
public class GiftRequest: AbstractRequest
{
    
    public List<string> uids; //List of String objects	
    public string source; //request from (partner name)
    public string giftType; //GiftType name
    public string id;
    public string data;
    
    public GiftRequest()
    {
    }
    
    public GiftRequest(List<string> uids, string source, GiftType giftType)
    {
        this.uids = uids;
        this.source = source;
        // This constructor leaves id and data null, so SerializeJson writes neither key.
        this.giftType = giftType.ToString();
    }

    public GiftRequest(List<string> uids, string source, GiftType giftType, string id, string data)
    {
        this.uids = uids;
        this.source = source;
        this.giftType = giftType.ToString();
        this.id = id;
        this.data = data;
    }

    public static GiftRequest Deserialize(string s){	
        return DeserializeJson( JsonObject.Parse(s));
    }	

    public static GiftRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var instance = new GiftRequest();

        var uidsJson = source.GetArray("uids"); //List of String objects	
        if (uidsJson != null)
        {
            instance.uids = new List<string>();
            foreach (var value in uidsJson)
            {
                instance.uids.Add(value.Str);
            }
        }
        instance.source = source.GetString("source");
        // giftType is kept as the raw string and is not parsed back into GiftType, so any name
        // passes through unchanged.
        instance.giftType = source.GetString("giftType");
        instance.id = source.GetString("id");
        instance.data = source.GetString("data");
        return instance;
    }
    

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    
    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        result.Add("_t", "GiftRequest");	
        if (uids != null) //List of String objects	
        {
            var uidsJson = new JSONArray();
            foreach (var value in uids)
            {
                uidsJson.Add(value.ToString());
            }
            result.Add("uids", uidsJson);		
        }
        if (source != null)
            result.Add("source", source);	
        if (giftType != null)	
            result.Add("giftType", giftType);	
        if (id != null)	
            result.Add("id", id);
        if (data != null)	
            result.Add("data", data);	
        return result;
    }
    

    public override string url
    {
        get
        {
            return "integration/gift";
        }
    }
    
    /// <summary>
    /// Collects each friend's uid in list order and uses the partner name from The.paymentService
    /// as the source. id and data default to "" rather than null, so both keys are still sent, as
    /// empty strings, unless the caller passes null.
    /// </summary>
    public static AbstractRequest GetGiftRequest(List<FriendInfo> friends, GiftType giftType, string id = "", string data = "")
    {
        var uids = new List<string> ();
        foreach (var item in friends) 
        {
            uids.Add (item.uid);
        }
        var request = new GiftRequest(uids, The.paymentService.GetPartnerName(), giftType, id, data); 
        return Server.WrapRequest(request); 
    }
}

/// <summary>
/// Has no fields, so the request to "account/playerInfo" carries only the "_t" tag.
/// </summary>
public class PlayerInfoRequest: AbstractRequest
{
    
    public PlayerInfoRequest()
    {
    }
    
    public static PlayerInfoRequest Deserialize(string s){	
        return DeserializeJson( JsonObject.Parse(s));
    }	

    public static PlayerInfoRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var instance = new PlayerInfoRequest();
        return instance;
    }
    

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    
    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        result.Add("_t", "PlayerInfoRequest");	
        return result;
    }
    

    public override string url
    {
        get
        {
            return "account/playerInfo";
        }
    }
    
    public static AbstractRequest GetPlayerInfoRequest()
    {
        var request = new PlayerInfoRequest(); 
        return Server.WrapRequest(request); 
    }
}

/// <summary>
/// Carries data, desc, two hash strings and a format number to "save". Null strings and a zero
/// format are left out of the JSON.
/// </summary>
public class SaveProgressRequest: AbstractRequest
{
    
    public string data;
    public string desc;
    public string currentSaveHash;
    public string lastSaveHash;
    public int format;
    
    public SaveProgressRequest()
    {
    }
    
    public static SaveProgressRequest Deserialize(string s){	
        return DeserializeJson( JsonObject.Parse(s));
    }	

    public static SaveProgressRequest DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        var instance = new SaveProgressRequest();
        instance.data = source.GetString("data");
        instance.desc = source.GetString("desc");
        instance.currentSaveHash = source.GetString("currentSaveHash");
        instance.lastSaveHash = source.GetString("lastSaveHash");
        // format is read as a long and narrowed to int, then widened again in SerializeJson.
        instance.format = (int) source.GetLong("format");
        return instance;
    }
    

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }
    
    public JsonObject SerializeJson()
    {
        var result = new JsonObject();
        result.Add("_t", "SaveProgressRequest");	
        if (data != null)
            result.Add("data", data);	
        if (desc != null)
            result.Add("desc", desc);	
        if (currentSaveHash != null)
            result.Add("currentSaveHash", currentSaveHash);	
        if (lastSaveHash != null)
            result.Add("lastSaveHash", lastSaveHash);	
        if (format!=0) //Integer
            result.Add("format",  (long)format);
        return result;
    }
    

    public override string url
    {
        get
        {
            return "save";
        }
    }
}
