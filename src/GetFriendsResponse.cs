/*
 * Decodes a server response listing friends and can write it back to JSON. DeserializeJson turns
 * each element of the "friends" array into a FriendInfo and then calls OnDeserialized;
 * SerializeJson walks the list in order and emits each entry's own JSON.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GetFriendsResponse : RequestDecoder<GetFriendsResponse>
{
    public List<FriendInfo> friends;

    #region Constructors

    public GetFriendsResponse()
    {
    }

    #endregion

    #region Deserializers

    public static GetFriendsResponse Deserialize(string s)
    {
        return DeserializeJson(JsonObject.Parse(s));
    }

    public static GetFriendsResponse DeserializeJson(JsonObject source)
    {
        if (source == null)
            return null;
        GetFriendsResponse result = new GetFriendsResponse();
        JSONArray jsonArray = source.GetArray("friends");
        // With no "friends" array the list stays null and SerializeJson omits the key; an empty
        // array gives an empty list, which is written back as an empty array.
        if (jsonArray != null)
        {
            result.friends = new List<FriendInfo>();
            foreach (JSONValue value in jsonArray)
            {
                result.friends.Add(FriendInfo.DeserializeJson(value.Obj));
            }
        }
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
        jsonObject.Add("_t", "GetFriendsResponse");
        if (friends != null)
        {
            JSONArray friendsArray = new JSONArray();
            foreach (FriendInfo friend in friends)
            {
                // A null entry becomes a JSON null instead of being dropped, so the array keeps
                // the list's length and positions.
                if (friend != null)
                    friendsArray.Add(friend.SerializeJson());
                else
                    friendsArray.Add(new JSONValue((JsonObject)null));
            }
            jsonObject.Add("friends", friendsArray);
        }
        return jsonObject;
    }

    #endregion
}
