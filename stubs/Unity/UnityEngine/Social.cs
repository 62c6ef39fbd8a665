// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: one local stand-in user, signed in when Authenticate is called; scores and achievements are printed.
using System;

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : SocialPlatforms.ILocalUser
		{
			public bool authenticated { get; private set; }
			public string id { get { return authenticated ? "local-player" : "0"; } }
			public string userName { get { return authenticated ? "Local Player" : "Uninitialized"; } }
			public Texture2D image { get { return null; } }
			public SocialPlatforms.IUserProfile[] friends { get { return new SocialPlatforms.IUserProfile[0]; } }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("Social: signed in " + userName + " (" + id + ")");
				callback(true);
			}

			public void LoadFriends(Action<bool> callback)
			{
				callback(authenticated);
			}
		}

		static LocalUser user = new LocalUser();

		public static SocialPlatforms.ILocalUser localUser
		{
			get { return user; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social: score " + score + " on " + board);
			callback(user.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: achievement " + achievementID + " at " + progress);
			callback(user.authenticated);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: achievements UI");
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		IUserProfile[] friends { get; }
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
	}

	public enum TimeScope
	{
		AllTime = 2
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		/// <summary>
		/// Does nothing here; on iOS, Unity uses it to show or hide Game Center's banner for
		/// completed achievements.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
		}

		public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope)
		{
			Debug.Log("GameCenter: leaderboard UI " + leaderboardID + " " + timeScope);
		}

		public static void ResetAllAchievements(Action<bool> callback)
		{
			// Only logs and reports success; Unity's call clears the player's Game Center
			// achievements.
			Debug.Log("GameCenter: achievements reset");
			callback(true);
		}
	}
}
