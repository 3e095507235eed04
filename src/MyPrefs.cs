/*
 * Reads and writes the player's progress in PlayerPrefs. Each getter and setter pair uses one key,
 * and the getter supplies a default when the key is missing: 0 for the ints, false for rated, 1
 * for the multiplier.
 */
using UnityEngine;

namespace RALSALIO
{
	/// <summary>
	/// The player's saved progress in PlayerPrefs: total XP, selected character, rated flag and
	/// the upgrades bought with XP.
	/// </summary>
	public static class MyPrefs
	{
		/// <summary>
		/// These strings are the stored key names. Renaming one leaves its saved value behind and
		/// the getter falls back to its default.
		/// </summary>
		const string PREFS_TOTAL_XP = "PREFS_TOTAL_XP";
		const string PREFS_SELECTED_CHARACTER = "PREFS_SELECTED_CHARACTER";
		const string PREFS_RATED = "PREFS_RATED";
		const string PREFS_SPEED_UPGRADE = "PREFS_SPEED_UPGRADE";
		const string PREFS_HEALTH_UPGRADE = "PREFS_HEALTH_UPGRADE";
		const string PREFS_EXTRA_TIME = "PREFS_EXTRA_TIME";
		const string PREFS_POINTS_MULTIPLYER = "PREFS_POINTS_MULTIPLYER";

		public static int GetTotalXpPoints ()
		{
			// A new player starts with 0 XP.
			return PlayerPrefs.GetInt (PREFS_TOTAL_XP, 0);
		}

		public static void SetTotalXpPoints (int points)
		{
			PlayerPrefs.SetInt (PREFS_TOTAL_XP, points);
		}

		public static int GetSelectedCharacter ()
		{
			return PlayerPrefs.GetInt (PREFS_SELECTED_CHARACTER, 0);
		}

		public static void SetSelectedCharacter (int index)
		{
			PlayerPrefs.SetInt (PREFS_SELECTED_CHARACTER, index);
		}

		public static bool IsMyGameAlreadyRated ()
		{
			// Only a stored 1 counts as rated; 0 or any other number reads as not rated.
			return PlayerPrefs.GetInt (PREFS_RATED, 0) == 1;
		}

		public static void SetIsMyGameAlreadyRated (bool rated)
		{
			PlayerPrefs.SetInt (PREFS_RATED, rated ? 1 : 0);
		}

		public static int GetSpeedUpgrade ()
		{
			return PlayerPrefs.GetInt (PREFS_SPEED_UPGRADE, 0);
		}

		public static void SetSpeedUpgrade (int level)
		{
			PlayerPrefs.SetInt (PREFS_SPEED_UPGRADE, level);
		}

		public static int GetHealthUpgrade ()
		{
			return PlayerPrefs.GetInt (PREFS_HEALTH_UPGRADE, 0);
		}

		public static void SetHealthUpgrade (int level)
		{
			PlayerPrefs.SetInt (PREFS_HEALTH_UPGRADE, level);
		}

		/// <summary>Extra seconds added to every game's timer.</summary>
		public static int GetExtraTime ()
		{
			return PlayerPrefs.GetInt (PREFS_EXTRA_TIME, 0);
		}

		public static void SetExtraTime (int seconds)
		{
			PlayerPrefs.SetInt (PREFS_EXTRA_TIME, seconds);
		}

		public static float GetSelectedPointsMultiplyer ()
		{
			// Defaults to 1, which multiplies by nothing extra.
			return PlayerPrefs.GetFloat (PREFS_POINTS_MULTIPLYER, 1f);
		}

		public static void SetSelectedPointsMultiplyer (float multiplyer)
		{
			PlayerPrefs.SetFloat (PREFS_POINTS_MULTIPLYER, multiplyer);
		}
	}
}
