/*
 * Holds one friend's identity, photo and gift-request timing, with JSON conversion and lazy
 * loading of the photo and extra server data. The photo texture is downloaded once and cached in
 * the instance. The server info response is cached in the same way and reused unless a new request
 * is forced.
 */
using System;
using System.Collections;
using Boomlagoon.JSON;
using UnityEngine;

public class FriendInfo
{
	public string uid;
	public string name;
	public string lastName;
	public string photo;
	public long nextRequest;
	public bool DenyRequest;
	public FriendInfoResponse friendInfoResponse;
	private Texture2D photoTexture;

	public FriendInfo()
	{
	}

	public FriendInfo(Texture2D photoTexture)
	{
		this.photoTexture = photoTexture;
	}

	public static FriendInfo GetUnknownUser(string uid)
	{
		return new FriendInfo { uid = uid, name = Localization.Get("UnknownUser") };
	}

	public static FriendInfo GetAdministratorUser(string uid, string sender)
	{
		return new FriendInfo { uid = uid, name = string.IsNullOrEmpty(sender) ? Localization.Get("Administrator") : sender };
	}

	/// <summary>
	/// A request is allowed once nextRequest, in Unix milliseconds, has passed and the friend does
	/// not deny requests.
	/// </summary>
	public bool CanRequest(GiftType giftType)
	{
		return !DenyRequest && nextRequest <= Utils.UnixTimeMillis();
	}

	public string GetName()
	{
		return name ?? string.Empty;
	}

	public string GetLastName()
	{
		return lastName ?? string.Empty;
	}

	public string GetFullName()
	{
		// Trims the result so a missing last name leaves no trailing space.
		return (GetName() + " " + GetLastName()).Trim();
	}

	public void AddScore(Campaign campaign, int level, int score)
	{
		if (friendInfoResponse == null)
			friendInfoResponse = new FriendInfoResponse();
		friendInfoResponse.AddScore(campaign, level, score);
	}

	public void GetPhoto(GameObject loading, GameObject photoObject)
	{
		// Runs on the Integration coroutine host, since this class is not a MonoBehaviour.
		Integration.StartCoroutine(LoadPhoto(loading, photoObject.GetComponent<UITexture>()));
	}

	private IEnumerator LoadPhoto(GameObject loading, UITexture texture)
	{
		// Downloads only when no texture is cached and a URL exists; a failed download leaves the
		// texture unset and just hides the spinner.
		if (photoTexture == null && !string.IsNullOrEmpty(photo))
		{
			NGUITools.SetActive(loading, true);
			WWW www = new WWW(photo);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
				photoTexture = www.texture;
		}
		NGUITools.SetActive(loading, false);
		if (texture != null && photoTexture != null)
			texture.mainTexture = photoTexture;
	}

	public void GetAdditionalData(Action<FriendInfoResponse, FriendInfo> callback, bool forceRequest = false, bool logResponse = false)
	{
		AbstractRequest request = GetFriendInfoRequest.GetGetFriendInfoRequest(uid, The.paymentService.GetPartnerName());
		// Answers at once with the cached response, possibly null, when no request can be built,
		// or when a response is cached and the request is not forced.
		if (request == null || (friendInfoResponse != null && !forceRequest))
		{
			callback(friendInfoResponse, this);
			return;
		}
		Server.SendPostRequest(request, r =>
		{
			if (logResponse)
				Debug.Log("Friend info of " + uid + ": " + r.ResponseText());
			try
			{
				// On an ErrorException the previous response is kept, and the callback still runs.
				friendInfoResponse = WWWRequestEncoder.DecodeResponse(r, FriendInfoResponse.Deserialize);
			}
			catch (ErrorException e)
			{
				Debug.LogWarning("No friend info for " + uid + ": " + e);
			}
			callback(friendInfoResponse, this);
		});
	}

	public static FriendInfo DeserializeJson(JsonObject source)
	{
		if (source == null)
			return null;
		FriendInfo result = new FriendInfo();
		result.uid = source.GetString("uid");
		result.name = source.GetString("name");
		result.lastName = source.GetString("lastName");
		result.photo = source.GetString("photo");
		result.nextRequest = source.GetLong("nextRequest");
		return result;
	}

	public JsonObject SerializeJson()
	{
		JsonObject result = new JsonObject();
		// Adds a type tag; null fields and a zero nextRequest are left out.
		result.Add("_t", "FriendInfo");
		if (uid != null)
			result.Add("uid", uid);
		if (name != null)
			result.Add("name", name);
		if (lastName != null)
			result.Add("lastName", lastName);
		if (photo != null)
			result.Add("photo", photo);
		if (nextRequest != 0)
			result.Add("nextRequest", nextRequest);
		return result;
	}

	public override string ToString()
	{
		return "FriendInfo " + uid + " " + GetFullName();
	}
}
