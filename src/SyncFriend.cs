/*
 * Holds one friend's uid, name, last name and photo link for syncing, plus an optional photo
 * texture. SerializeJson writes the "_t" tag and the four non-null string fields, and
 * DeserializeJson reads the same four keys back.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;

public class SyncFriend : AbstractRequest
{
	public string uid;
	public string name;
	public string photo;
	public string lastName;

	/// <summary>
	/// Set only by the five-argument constructor and exposed read-only through PhotoTexture; it is
	/// never serialized.
	/// </summary>
	private Texture2D photoTexture;

	#region Constructors

	public SyncFriend()
	{
	}

	public SyncFriend(string uid, string name, string photo, string lastName, Texture2D photoTex)
	{
		this.uid = uid;
		this.name = name;
		this.photo = photo;
		this.lastName = lastName;
		photoTexture = photoTex;
	}

	#endregion

	#region Deserializers

	public static SyncFriend Deserialize(string s)
	{
		return DeserializeJson(JsonObject.Parse(s));
	}

	public static SyncFriend DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		// Only the four string keys are read, so a deserialized friend has a null texture.
		return new SyncFriend()
		{
			uid = source.GetString("uid"),
			name = source.GetString("name"),
			photo = source.GetString("photo"),
			lastName = source.GetString("lastName")
		};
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
		jsonObject.Add("_t", "SyncFriend");
		if (uid != null)
			jsonObject.Add("uid", uid);
		if (name != null)
			jsonObject.Add("name", name);
		if (photo != null)
			jsonObject.Add("photo", photo);
		if ((lastName != null))
			jsonObject.Add("lastName", lastName);
		return jsonObject;
	}

	#endregion

	public Texture2D PhotoTexture
	{
		get
		{
			return photoTexture;
		}
	}

	public override string url
	{
		get
		{
			throw new NotImplementedException();
		}
	}

	public override string ToString()
	{
		// Formats the four string fields for logging; the texture is not included.
		return string.Format("Uid: {0}, Name: {1}, Photo: {2}, LastName: {3}", uid, name, photo, lastName);
	}
}
