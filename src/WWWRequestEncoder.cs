/*
 * Posts requests to the lobby server and reads its replies. A body is one serialized request or a
 * JSON array of several. When GlobalSetup.encryptRequests is set, the body is AES-encrypted with a
 * key hashed from the secret field, and it is always signed with HMAC-SHA256 in a Signature
 * header. On the way back, CheckError turns a transport error or an error object into an
 * ErrorException before DecodeResponse or DecodeResponseArray hands the text, or each array
 * element, to the caller's decoder.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

public static class WWWRequestEncoder
{
	public static string secret = "lobby-request-secret";

	public static WWWRequest EncodeRequestWWWPost(AbstractRequest request)
	{
		return request == null ? null : Post(request, request.Serialize());
	}

	/// <summary>
	/// Posts several requests as one JSON array, so two serialized items a and b become [a,b]. Only
	/// the first argument's url and headers are used.
	/// </summary>
	public static WWWRequest EncodeRequestWWWPost(AbstractRequest request, List<AbstractRequest> items)
	{
		return Post(request, "[" + string.Join(",", items.ConvertAll(item => item.Serialize()).ToArray()) + "]");
	}

	private static WWWRequest Post(AbstractRequest request, string body)
	{
		byte[] data = Encoding.UTF8.GetBytes(body);
		// This copy means the Encrypted and Signature headers added below never change the
		// request's own header dictionary.
		Dictionary<string, string> headers = new Dictionary<string, string>(request.headers);
		if (GlobalSetup.encryptRequests)
		{
			using (Aes aes = Aes.Create())
			{
				// The key is the SHA-256 of the secret, which is 32 bytes, so this is AES-256.
				// Aes.Create supplies a random IV, and it is written in front of the ciphertext so
				// the receiver can read it from the body.
				aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(secret));
				byte[] encrypted = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
				data = new byte[aes.IV.Length + encrypted.Length];
				aes.IV.CopyTo(data, 0);
				encrypted.CopyTo(data, aes.IV.Length);
			}
			headers["Encrypted"] = "AES";
		}
		// The HMAC covers the bytes actually sent, which are the IV and ciphertext when encryption
		// is on. It is added whether or not encryption is on.
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
		{
			headers["Signature"] = Convert.ToBase64String(hmac.ComputeHash(data));
		}
		// TrimEnd keeps exactly one slash between the address and the url, whether or not the
		// configured address ends with one.
		return new WWWRequest(new WWW(The.setup.LobbyServerAddress.TrimEnd('/') + "/" + request.url, data, headers));
	}

	public static T DecodeResponse<T>(WWWRequest request, Func<string, T> decoder)
	{
		return decoder(CheckError(request));
	}

	public static List<T> DecodeResponseArray<T>(WWWRequest request, Func<JsonObject, T> decoder)
	{
		List<T> result = new List<T>();
		foreach (JSONValue value in JSONArray.Parse(CheckError(request)))
		{
			result.Add(decoder(value.Obj));
		}
		return result;
	}

	private static string CheckError(WWWRequest request)
	{
		// A transport error becomes an ErrorException with code 0. Server errors are read from the
		// reply body instead.
		if (request.exception != null)
		{
			throw new ErrorException(0, request.exception);
		}
		string text = request.ResponseText();
		// Only a reply that starts with { can be an error object. Arrays and other text are
		// returned unchanged.
		if (text.StartsWith("{"))
		{
			JsonObject json = JsonObject.Parse(text);
			if (json != null && json.GetString("_t") == "Error")
			{
				throw ErrorException.DeserializeJson(json);
			}
		}
		return text;
	}

	public static string ResponseText(this WWW www)
	{
		return www.text;
	}
}
