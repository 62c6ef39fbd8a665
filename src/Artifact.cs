/*
 * An owned artifact with a kind, a level and an expiry time in Unix milliseconds, written to and
 * read from JSON under the type tag Artifact.
 */
using System;
using Boomlagoon.JSON;

public class Artifact
{
	public ArtifactKind kind;
	public int Level = 1;
	public long expires;

	public bool Expired()
	{
		// An expires of 0 means no expiry; otherwise the artifact is expired once the current time
		// reaches that value.
		return expires != 0 && Utils.UnixTimeMillis() >= expires;
	}

	public static Artifact DeserializeJson(JsonObject source)
	{
		if (source == null)
		{
			return null;
		}
		Artifact result = new Artifact();
		try
		{
			// An unknown kind is logged and leaves the default kind, and the level and expiry are
			// still read.
			result.kind = (ArtifactKind)Enum.Parse(typeof(ArtifactKind), source.GetString("kind"));
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError("Enum parse error " + e);
		}
		result.Level = (int)source.GetLong("Level");
		result.expires = source.GetLong("expires");
		return result;
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		result.Add("_t", "Artifact");
		result.Add("kind", kind.ToString());
		result.Add("Level", (long)Level);
		// A zero expiry is left out of the JSON.
		if (expires != 0)
		{
			result.Add("expires", expires);
		}
		return result;
	}
}
