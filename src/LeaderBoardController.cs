using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace RALSALIO{
	/// <summary>
	/// Keeps the player signed in to the platform leaderboard and posts the total XP score, which
	/// adds each new amount to the last score loaded for the local user.
	/// </summary>
	public class LeaderBoardController : Singleton<LeaderBoardController> 
	{
		#region Properties
		public IScore currentUserScore;
		[SerializeField] private string LbTotalXpID;
		[SerializeField] private bool DebuLogEnabled;
		ILeaderboard highScoresBoard;
		#endregion

        #region MonoBehaviour

        void Start()
        {
            // The macOS editor has no social platform, so sign-in is skipped there.
            if (isEditor())
            {
                return;
            }
            Initialize();
        }

        #endregion

        #region Private

        /// <summary>
        /// /Initializes the Leaderboard and login user
        /// </summary>
        private void Initialize()
        {
            if(!IsUserAuthenticated())
            {
                // Authentication is asynchronous; ProcessAuthentication runs once the platform
                // answers.
                Social.localUser.Authenticate(ProcessAuthentication);
            }
        }

        /// <summary>
        /// /Reports the current players score to the leaderboard ID 
        /// </summary>
        /// <param name="score">int score to report</param>
        /// <param name="leaderBoardID">string ID of the leaderboard to report to</param>
        private void ReportScore(long score, string leaderBoardID) 
		{
			// Unauthenticated reports are dropped silently, not queued.
			if (Social.localUser.authenticated)
			{
				Logging("Reporting score " + score + " on leaderboard " + leaderBoardID);
				Social.ReportScore(score, leaderBoardID, success => {
					if(success)
					{
                        // Reloading after a successful report keeps currentUserScore current, so
                        // the next ReportXpPointsScore adds to the new total and not the old one.
                        LoadCurrentUserScore();
                    }
					Logging(success ? "Reported score successfully" : "Failed to report score");
				});
			}
		}

        /// <summary>
		/// Logging method to easily turn on or off text output for debugging
		/// </summary>
		/// <param name="str">String to log</param>
		private void Logging(string str)
        {
            if(DebuLogEnabled)
            {
                UnityEngine.Debug.Log("LeaderBoard: "+str);
            }
        }

        /// <summary>
        /// Callback Login method for the local user
        /// If user logs in sucessfully we report the score
        /// </summary>
        /// <param name="success">bool looged in or not</param>
		private void ProcessAuthentication(bool success)
		{
			if (success)
            {
				// Reporting zero loads the stored score through LoadCurrentUserScore once the
				// report succeeds, so later additions start from the server total.
				Logging("Authenticated, checking achievements");
                /*t only adds xp by 0*/
                ReportXpPointsScore(0);
			}
			else
			{
                Logging("Failed to authenticate");
            }
		}

        #endregion

        #region Public
        /// <summary>
        /// Reports the local users score to the Leaderboard
        /// </summary>
        /// <param name="score">Long amount to report</param>
		public void ReportXpPointsScore(long score)
		{
            /*add the old score to the new creation*/
            if (currentUserScore != null)
            {
                // The leaderboard holds a running total, so the stored value is added first.
                // Example: stored 1200, new 300, reported 1500. While currentUserScore is still
                // null, only the new amount is sent.
                score += currentUserScore.value;
            }
            ReportScore(score, LbTotalXpID);
        }

        /// <summary>
        /// Returns true if there is a local user
        /// and they are logged in, returns false if there is
        /// no local user or if that local user is not logged in
        /// </summary>
        /// <returns>Returns true if user is Authenticated.</returns>
        public static bool IsUserAuthenticated()
        {
            /*do not excute in Editor, runtime*/
            if (isEditor())
            {
                return false;
            }
            if (Social.localUser.authenticated)
			{
				return true;
			}
			else
			{
                // Goes through the singleton because this method is static and Logging is an
                // instance method.
                Singleton<LeaderBoardController>.Instance.Logging("User not Authenticated");
				return false;
			}
		}

        /// <summary>
        /// Loads the scores of the leaderboard and passes their count to the callback
        /// </summary>
        public void LoadAllScores(Action<int> callback = null)
        {
            if(IsUserAuthenticated())
            {
                Logging("Loading leaderboard: " + Singleton<LeaderBoardController>.Instance.LbTotalXpID);
                Social.LoadScores(Singleton<LeaderBoardController>.Instance.LbTotalXpID, scores =>
                {
                    if (callback != null)
                    {
                        // Counts of two or fewer are reported as -1, the same as a failed or empty
                        // load.
                        if (scores != null && scores.Length > 2)
                        {
                            callback.Invoke(scores.Length);
                        }
                        else
                        {
                            callback.Invoke(-1);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Loads scores for leaderboard and then finds
        /// and gets the local Users score rank
        /// </summary>
        public void LoadCurrentUserScore(Action callback = null)
        {
            // Checked again here because this method can also be called from outside Start.
            if(isEditor())
            {
                return;
            }
            if (IsUserAuthenticated())
            {
                Logging("Loading score for user: " + Social.localUser.id +
                        " and leaderboard id: " + Singleton<LeaderBoardController>.Instance.LbTotalXpID);
                // This array is built but never passed to the leaderboard, so the load is not
                // filtered by it.
                string[] ids = { Social.localUser.id };
                // A fresh leaderboard object is made on every call, and the callback reads the
                // one its own call made, even when a later call has replaced the field.
                ILeaderboard board = highScoresBoard = Social.CreateLeaderboard();
                highScoresBoard.id = LbTotalXpID;
                highScoresBoard.LoadScores((success) =>
                { 
                    Logging("Came Inside Highscore found"); 

					if(success)
					{
						// localUserScore is null while the user has no entry yet.
						currentUserScore = board.localUserScore;
						Logging("got current high score rank: " + currentUserScore?.rank); 
					} 
					else
					{
						Logging("Failed to recieved leaderboard");
					}
                    if(callback != null)
                    {
                        callback.Invoke();
                    }
                });
            }
            else
            {
                Logging("User is not authenticated");
            }
        }

        /// <summary>
        /// Shows the Leaderboards built-in UI that is standard to
        /// whatever platform. 
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            if (IsUserAuthenticated())
            {
                Social.ShowLeaderboardUI();
            }
        }

        #endregion

        #region static
        private static bool isEditor()
        {
            // Only the macOS editor counts as the editor here; other editor platforms go on to the
            // Social calls.
            return Application.platform == RuntimePlatform.OSXEditor;
        }
        #endregion
    }
}
