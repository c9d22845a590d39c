// Stand-in for the Google Play Games sign-in service (GooglePlayGames.PlayGamesPlatform): it answers at
// once, signed in, unless the start was given "--signin fail"; it signs out, and prints what is
// reported or shown.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		/// <summary>Set by the start's "--signin fail": every sign-in is refused.</summary>
		public static bool RefuseSignIn;

		static readonly PlayGamesPlatform _instance = new PlayGamesPlatform();
		bool _authenticated;

		public static PlayGamesPlatform Instance { get { return _instance; } }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = _instance;
			return _instance;
		}

		public ILocalUser localUser { get { return this; } }

		public bool authenticated { get { return _authenticated; } }

		public void Authenticate(Action<bool> callback)
		{
			_authenticated = !RefuseSignIn;
			Console.WriteLine("signin: " + (_authenticated ? "signed in" : "refused"));
			callback(_authenticated);
		}

		public void SignOut()
		{
			_authenticated = false;
			Console.WriteLine("signin: signed out");
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Console.WriteLine("signin: report progress " + achievementID + " " + progress);
			callback(_authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("signin: report score " + score + " to " + board);
			callback(_authenticated);
		}

		public void ShowAchievementsUI() { Console.WriteLine("signin: show achievements"); }

		public void ShowLeaderboardUI() { Console.WriteLine("signin: show leaderboard"); }
	}
}
