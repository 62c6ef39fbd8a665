// Stand-in for the Facebook SDK for Unity: signs in one local stand-in user on request and answers Graph calls from it (no friends); dialogs answer cancelled.
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult, IShareResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }

		public static Result Cancel()
		{
			return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
		}
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; internal set; }
		public string UserId { get; internal set; }
	}

	public static class FB
	{
		const string LocalUserId = "100000000000001";
		const string LocalUserName = "Player";
		static long? score;

		/// <summary>
		/// A fixed id here; the real SDK reads the app id from the project's Facebook settings.
		/// </summary>
		public static string AppId
		{
			get { return "100000000000000"; }
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null)
		{
			Debug.Log("FB: init, app " + AppId);
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
			Debug.Log("FB: activate app");
		}

		/// <summary>
		/// Signs in at once without a login dialog and grants every permission asked for. It never
		/// answers cancelled or with an error, unlike the real SDK, where the user can decline.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var token = new AccessToken { UserId = LocalUserId, TokenString = "local-token-" + LocalUserId };
			AccessToken.CurrentAccessToken = token;
			Debug.Log("FB: signed in local user " + token.UserId);
			var granted = new JSONArray();
			foreach (var permission in permissions ?? new string[0])
				granted.Add(permission);
			var raw = new JsonObject();
			raw.Add("user_id", token.UserId);
			raw.Add("access_token", token.TokenString);
			raw.Add("granted_permissions", granted);
			if (callback != null)
				callback(new Result { RawResult = raw.ToString() });
		}

		public static void LogOut()
		{
			Debug.Log("FB: log out");
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// No request leaves the process. Graph answers from local state, and any exception it
		/// throws is wrapped as a Graph-style error with code 100, while the real SDK calls the
		/// Graph API over the network.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Debug.Log("FB: API " + method + " " + query);
			var result = new Result();
			try
			{
				result.RawResult = Graph(query, method, formData).ToString();
			}
			catch (Exception e)
			{
				result.Error = e.Message;
				var error = new JsonObject();
				error.Add("message", e.Message);
				error.Add("code", 100);
				var raw = new JsonObject();
				raw.Add("error", error);
				result.RawResult = raw.ToString();
			}
			if (callback != null)
				callback(result);
		}

		static JsonObject Graph(string query, HttpMethod method, IDictionary<string, string> formData)
		{
			if (!IsLoggedIn)
				throw new InvalidOperationException("An active access token must be used to query information about the current user.");
			int q = query.IndexOf('?');
			string path = (q < 0 ? query : query.Substring(0, q)).TrimEnd('/');
			var args = new Dictionary<string, string>();
			if (q >= 0)
			{
				foreach (var part in query.Substring(q + 1).Split('&'))
				{
					int eq = part.IndexOf('=');
					if (eq > 0)
						args[Uri.UnescapeDataString(part.Substring(0, eq))] = Uri.UnescapeDataString(part.Substring(eq + 1));
				}
			}
			if (formData != null)
			{
				foreach (var pair in formData)
					args[pair.Key] = pair.Value;
			}
			var answer = new JsonObject();
			if (path == "/me" && method == HttpMethod.GET)
			{
				var user = User();
				string fields;
				if (!args.TryGetValue("fields", out fields))
					fields = "id,name";
				foreach (var field in fields.Split(','))
				{
					if (user.ContainsKey(field))
						answer.Add(field, user.GetValue(field));
				}
			}
			else if (path == "/me/friends" && method == HttpMethod.GET)
			{
				answer.Add("data", new JSONArray());
			}
			else if (path == "/me/scores" && method == HttpMethod.POST)
			{
				score = long.Parse(args["score"]);
				answer.Add("success", true);
			}
			else if ((path == "/me/scores" || path == "/" + AppId + "/scores") && method == HttpMethod.GET)
			{
				var data = new JSONArray();
				if (score.HasValue)
				{
					var user = new JsonObject();
					user.Add("id", LocalUserId);
					user.Add("name", LocalUserName);
					var entry = new JsonObject();
					entry.Add("user", user);
					entry.Add("score", score.Value);
					data.Add(entry);
				}
				answer.Add("data", data);
			}
			else
			{
				throw new InvalidOperationException("Unsupported " + method + " request: " + path);
			}
			return answer;
		}

		static JsonObject User()
		{
			var user = new JsonObject();
			user.Add("id", LocalUserId);
			user.Add("first_name", LocalUserName);
			user.Add("name", LocalUserName);
			user.Add("locale", "en_US");
			return user;
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Debug.Log("FB: app request \"" + message + "\" to " + (to == null ? "(dialog)" : string.Join(",", to)) + ": cancelled");
			if (callback != null)
				callback(Result.Cancel());
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			Debug.Log("FB: feed share " + link + " \"" + linkName + "\" \"" + linkDescription + "\": cancelled");
			if (callback != null)
				callback(Result.Cancel());
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Debug.Log("FB: app invite " + appLinkUrl + ": cancelled");
				if (callback != null)
					callback(Result.Cancel());
			}
		}
	}
}
