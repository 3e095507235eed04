/*
 * Populates the scene once at start with static humans and soldiers placed at random spawn points.
 * Story mode takes the counts from the current level, and any other mode uses 40 and 30. Each
 * count is split evenly over the child areas of its root, and distinct points in each area are
 * chosen at random. Each point gets a prefab instance parented to this object with a random
 * material.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RALSALIO{
	public class HumanSpawner : MonoBehaviour {
		
		[SerializeField] Transform StaticHumanPrefab;
		[SerializeField] Transform SoldierPrefab;
		[SerializeField] Material[] StaticHumanMaterials;
		[SerializeField] Material[] SoldierMaterials;
		[SerializeField] Transform areaPoints;
		[SerializeField] Transform soldierAreaPoints;
		
		void Start () {
			int numberOfHumanToSpawn = 40;
			int numberOfSoldierToSpawn = 30;
			if(Singleton<LevelController>.Instance.CurrentMode == ModeType.StoryMode){
				Level level = Singleton<LevelController>.Instance.CurrentLevel;
				numberOfHumanToSpawn = level.staticPeople;
				numberOfSoldierToSpawn = level.soldiers;
			}

			// Integer division already floors, so 40 humans over 6 areas gives 6 per area and 4
			// are never placed. The root must have at least one child, or this throws.
			int humanPerArea = Mathf.FloorToInt(numberOfHumanToSpawn/areaPoints.childCount);
			HashSet<int> children = new HashSet<int>();
			foreach (Transform area in areaPoints) {
				int totalHumanInArea = area.childCount;
				children.Clear();
				// The set grows by one per pass, so spawning stops once all but two points are
				// used. Example: 5 points and 6 per area gives 3 spawns, and an area with 2 or
				// fewer points gets none. This cap also ensures the retry loop below always finds
				// a free point.
				for(int i = 0; i < humanPerArea && children.Count < totalHumanInArea - 2; i ++){
					int materialIndex = Random.Range(0, StaticHumanMaterials.Length);
					Material material = StaticHumanMaterials[materialIndex];
					int newHumanIndex = Random.Range(0,totalHumanInArea);
					while(children.Contains(newHumanIndex)){
						newHumanIndex = Random.Range(0,totalHumanInArea);
					}
					children.Add(newHumanIndex);
					Transform human = Instantiate(StaticHumanPrefab,area.GetChild(newHumanIndex).position,area.GetChild(newHumanIndex).rotation);
					human.SetParent(transform);
					// Static humans carry their renderer on child 0 and soldiers on child 1, so
					// each prefab must keep that layout.
					human.GetChild(0).GetComponent<SkinnedMeshRenderer>().material = material;
				}
			}

			int soldier_index = 0;
			int soldiersPerArea = Mathf.FloorToInt(numberOfSoldierToSpawn/soldierAreaPoints.childCount);
			children = new HashSet<int>();
			foreach (Transform area in soldierAreaPoints) {
				int totalSoldierInArea = area.childCount;
				children.Clear();
				for(int i = 0; i < soldiersPerArea && children.Count < totalSoldierInArea - 2; i ++){
					int materialIndex = Random.Range(0, SoldierMaterials.Length);
					Material material = SoldierMaterials[materialIndex];
					int newSoldierIndex = Random.Range(0,totalSoldierInArea);
					while(children.Contains(newSoldierIndex)){
						newSoldierIndex = Random.Range(0,totalSoldierInArea);
					}
					children.Add(newSoldierIndex);
					Transform soldier = Instantiate(SoldierPrefab,area.GetChild(newSoldierIndex).position,area.GetChild(newSoldierIndex).rotation);
					soldier.SetParent(transform);
					// soldier_index runs across all areas, so soldier names are unique within this
					// spawner.
					soldier.name = "Soldier"+soldier_index;
					soldier.GetChild(1).GetComponent<SkinnedMeshRenderer>().material = material;
					soldier_index++;
				}
			}
		}
	}
}
