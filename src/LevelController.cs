/*
 * Holds the current game mode and level, plus inspector-filled tables of levels and of points per
 * terrain item type. Level keeps a player's progress in PlayerPrefs, under keys made from a
 * constant prefix and the level number. The static helpers read and write those keys, and
 * getPoints and getClearedLevelsCount reach the lists through the LevelController singleton. A
 * debug unlock flag on InventoryController overrides the stored results.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace RALSALIO{
	public class LevelController : Singleton<LevelController>
	{
		#region properties

		[HideInInspector]
		public ModeType CurrentMode;

		[HideInInspector]
		public Level CurrentLevel;

		/*total number of levels*/
		public List<Level> LevelList = new List<Level>();
		[SerializeField] private List<TerrainItemPoint> PointsList = new List<TerrainItemPoint>();

		#endregion

		#region public

		/// <summary>
		/// Gets the points correspond to TerrainItemType.
		/// </summary>
		/// <returns>The points.</returns>
		/// <param name="type">Type.</param>
		public static int getPoints(TerrainItemType type)
		{
			// Scans PointsList in order, and the first entry with a matching type wins. Its points
			// are scaled and rounded up, so 15 points with a multiplier of 1.5 gives 22.5, which
			// becomes 23. If no entry matches, it logs an error and returns 0.
			float multiplier = MyPrefs.GetSelectedPointsMultiplyer();
			List<TerrainItemPoint> list = Singleton<LevelController>.Instance.PointsList;
			foreach(var item in list)
			{
				if(item.itemType == type)
				{
					return Mathf.CeilToInt(item.points * multiplier);
				}
			}
			Debug.LogError("Points are not inserted for " + type.ToString() + " item type. Open MainMenu and check if points are entered in Level Controller -> PointsList");
			return 0;
		}

		/// <summary>
		/// Gets points to achieve in current mode.
		/// </summary>
		/// <returns>The points to achieve.</returns>
		public int getPointsToAchieve()
		{
			int pointAchievementTarget = 0;
			// Free mode uses a fixed target of 3000. Every other mode reads CurrentLevel, which
			// must already be set.
			if(CurrentMode == ModeType.FreeMode)
				pointAchievementTarget = 3000;
			else
				pointAchievementTarget = Singleton<LevelController>.Instance.CurrentLevel.experiencePoints;
			return pointAchievementTarget;
		}

		#endregion
	}

	[System.Serializable]
	public class TerrainItemPoint
	{
		public string name;
		public TerrainItemType itemType;
		public int points;
	}

	[System.Serializable]
	public class Level
	{
		#region Properties
		const string PREFS_STARS = "STARS_ACHIEVED";
		const string PREFS_LEVEL = "LEVEL_NO";
		public string targetName;
		public string description;
		public int levelNo;
		public TerrainItemType itemType;
		public int experiencePoints;
		[Tooltip("Max limit 45 people for now. For more details see people points in game scene")]
		public int staticPeople;
		[Tooltip("Max limit 45 soldiers for now. For more details see soldier points in game scene")]
		public int soldiers;
		public int time;
		public int targetCount;
		#endregion

		#region Static
		public static bool isLevelCleared(int levelNo)
		{
			if(Singleton<InventoryController>.Instance.UnlockEverythingForDebugPurpose)
				return true;
			// Level numbers below 2 (0, 1 and any negative) always count as cleared. Other levels
			// need a stored 1 under a key such as "LEVEL_NO5".
			if(levelNo < 2)
				return true;
			return PlayerPrefs.GetInt(PREFS_LEVEL + levelNo, 0) == 1 ? true : false;
		}

		public static void setLevelCleared(int levelNo)
		{
			// Numbers below 2 are never stored, because isLevelCleared already treats them as
			// cleared.
			if(levelNo >= 2)
				PlayerPrefs.SetInt(PREFS_LEVEL + levelNo, 1);
		}

		public static int getStarsAchieved(int levelNo)
		{
			if(Singleton<InventoryController>.Instance.UnlockEverythingForDebugPurpose)
				return 2 + UnityEngine.Random.Range(0, 2);
			return PlayerPrefs.GetInt(PREFS_STARS + levelNo, 0);
		}

		/// <summary>
		/// Return number of levels achieved by player.
		/// </summary>
		/// <returns>The cleared levels count.</returns>
		public static int getClearedLevelsCount()
		{
			int totalCount = Singleton<LevelController>.Instance.LevelList.Count;
			int clearedCount = 0;
			// Treats each list index as a level number from 0 to Count - 1, so indices 0 and 1
			// always add to the count.
			for(int i = 0; i < totalCount; i++)
			{
				clearedCount += isLevelCleared(i) ? 1 : 0;
			}
			return clearedCount;
		}

		/// <summary>
		/// Sets the stars achieved.
		/// </summary>
		/// <param name="levelNo">Level no.</param>
		/// <param name="stars">Stars.</param>
		public static void setStarsAchieved(int levelNo, int stars)
		{
			int previousValue = getStarsAchieved(levelNo);
			// Stars only ever go up. A lower or equal result leaves the stored value unchanged.
			if(stars > previousValue)
				PlayerPrefs.SetInt(PREFS_STARS + levelNo, stars);
		}
		#endregion
	}
}
