// Stand-in for the platform's sign-in and leaderboard service (Unity's Social API): the local
// user signs in at once and scores are kept in memory. Written for this project; not a service.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface IScore
	{
		long value { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		IScore localUserScore { get; }
		void LoadScores (Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public string id => "local";
			public bool authenticated { get; private set; }
			public void Authenticate (Action<bool> callback)
			{
				authenticated = true;
				// Sign-in here always succeeds at once, whereas in Unity the platform decides the
				// result.
				callback (true);
			}
		}

		class Score : IScore
		{
			public string user;
			public long value { get; set; }
			public int rank { get; set; }
		}

		class Leaderboard : ILeaderboard
		{
			public string id { get; set; }
			public IScore localUserScore { get; private set; }
			public void LoadScores (Action<bool> callback)
			{
				localUserScore = Ranked (id).FirstOrDefault (s => s.user == localUser.id);
				callback (true);
			}
		}

		static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>> ();

		public static ILocalUser localUser { get; } = new LocalUser ();

		static Score[] Ranked (string board)
		{
			var scores = boards.TryGetValue (board, out var b) ? b : new Dictionary<string, long> ();
			return scores.OrderByDescending (s => s.Value)
				.Select ((s, i) => new Score { user = s.Key, value = s.Value, rank = i + 1 }).ToArray ();
		}

		/// <summary>Keeps the user's best score on the board.</summary>
		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			if (!boards.TryGetValue (board, out var scores))
				boards [board] = scores = new Dictionary<string, long> ();
			scores [localUser.id] = scores.TryGetValue (localUser.id, out long old) ? Math.Max (old, score) : score;
			callback (true);
		}

		public static void LoadScores (string board, Action<IScore[]> callback) => callback (Ranked (board));
		public static ILeaderboard CreateLeaderboard () => new Leaderboard ();

		/// <summary>
		/// Prints every board's ranked scores to the console, where Unity opens the platform's own
		/// leaderboard screen.
		/// </summary>
		public static void ShowLeaderboardUI ()
		{
			foreach (var board in boards.Keys)
				foreach (Score s in Ranked (board))
					Console.WriteLine ($"Leaderboard {board}: {s.rank}. {s.user} {s.value}");
		}
	}
}
