/*
 * Publishes editor levels and loads random levels from the server. The static error string doubles
 * as the status text that InGameMenu shows. A published level also replaces that text with a
 * success message.
 */
using Boomlagoon.JSON;
using UnityEngine;

public static class ServerLevels
{
	public static bool currentLevelIsChecked;
	/// <summary>
	/// True from the moment a publish is sent until its response arrives.
	/// </summary>
	public static bool sending;
	public static string error = string.Empty;

	public static void Publish(LevelConfigAbstract level)
	{
		AbstractRequest request = Server.WrapRequest(new AbstractRequest("levels/publish", new JsonObject { { "_t", "PublishLevelRequest" }, { "level", level.Serialize() } }));
		if (request == null)
		{
			error = Localization.Get("NotSignedIn");
			return;
		}
		sending = true;
		Server.SendPostRequest(request, r =>
		{
			sending = false;
			try
			{
				// The decoded text is discarded. The call only serves to raise ErrorException when
				// the server returns an error.
				WWWRequestEncoder.DecodeResponse(r, text => text);
				error = Localization.Get("EditorPublished");
			}
			catch (ErrorException e)
			{
				error = e.error;
			}
		});
	}

	public static void PlayRandomLevel(bool currentLevelIsChecked)
	{
		// Remembered so that the menu's next-level button asks again with the same flag.
		ServerLevels.currentLevelIsChecked = currentLevelIsChecked;
		AbstractRequest request = Server.WrapRequest(new AbstractRequest("levels/random", new JsonObject { { "_t", "RandomLevelRequest" }, { "checked", currentLevelIsChecked } }));
		if (request == null)
		{
			error = Localization.Get("NotSignedIn");
			return;
		}
		Server.SendPostRequest(request, r =>
		{
			try
			{
				LevelConfigAbstract level = GlobalLogic.CreateLevelFromJson(WWWRequestEncoder.DecodeResponse(r, text => text));
				// A null level leaves the current error text unchanged and loads nothing.
				if (level != null)
				{
					error = string.Empty;
					The.scenesLogic.LoadRandomServerLevel(level);
				}
			}
			catch (ErrorException e)
			{
				error = e.error;
				Debug.LogWarning("No random server level: " + e);
			}
		});
	}

	/// <summary>
	/// Uses GUILayout, so it must be called from OnGUI, and it draws only during RandomServerLevel
	/// games.
	/// </summary>
	public static void InGameMenu()
	{
		if (The.gameKind != GameKind.RandomServerLevel)
			return;
		if (GUILayout.Button(Localization.Get("NextServerLevel")))
			PlayRandomLevel(currentLevelIsChecked);
		GUILayout.Label(error);
	}
}
