// Stand-in for the Google Play Games sign-in service (GooglePlayGames): no service is reached; signing in
// succeeds on this machine, and Social.localUser.authenticated follows it. Achievements, scores and events
// are logged.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
		bool signedIn;

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}
		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return signedIn; } }
		public EventsClient Events { get; } = new EventsClient();

		/// <summary>
		/// Unlike Play Games, which contacts Google Play services and can fail, this always
		/// succeeds at once.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			signedIn = true;
			Debug.Log("Play Games: signed in");
			callback(true);
		}
		internal void Forget() { signedIn = false; }
		public void SignOut()
		{
			signedIn = false;
			Debug.Log("Play Games: signed out");
		}
		/// <summary>
		/// Nothing reaches the service here or in ReportScore; the callback only reports whether
		/// the player is signed in.
		/// </summary>
		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			Debug.Log("Play Games: achievement " + achievementId + " " + progress);
			callback(signedIn);
		}
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Play Games: score " + score + " on " + board);
			callback(signedIn);
		}
		public void ShowAchievementsUI() { Debug.Log("Play Games: achievements shown"); }
		public void ShowLeaderboardUI() { Debug.Log("Play Games: leaderboard shown"); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class EventsClient
	{
		public void IncrementEvent(string eventId, uint stepsToIncrement) { Debug.Log("Play Games: event " + eventId + " +" + stepsToIncrement); }
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Participant { }
}
