/*
 * Picks one treasure spawn-point name at random and returns that same name on every call until
 * Init clears it. Init also resets the treasureHunter flag.
 */
using UnityEngine;

public class ThreasureSpawingPointManager {

	public static bool treasureHunter = false;
	public static string randomName = string.Empty;

	public static void Init() {
		treasureHunter = false;
		randomName = string.Empty;
	}
	
	public static string GetRandomName() {
		if( randomName.Length > 0 ) { // 이미 랜덤값이 만들어진적이 있을때
			return randomName;
		} else {
			string[] names = {
				"Treasure_BigField_5A",
			 	"Treasure_BigField_5B",
				"Treasure_BigField_5C",
				"Treasure_BigField_5D",
				"Treasure_BigField_5E",
				"Treasure_Boardwalk_5A",
				"Treasure_Boardwalk_5B",
				"Treasure_Boardwalk_5C",
				"Treasure_Botanical_4A",
				"Treasure_Botanical_5A",
				"Treasure_Botanical_5B",
				"Treasure_Botanical_5C",
				"Treasure_CircleSquare_5A",
				"Treasure_CircleSquare_5B",
				"Treasure_CircleSquare_5C",
				"Treasure_Neighbourhood_5A",
			  	"Treasure_Neighbourhood_5B",
				"Treasure_Neighbourhood_5C",
				"Treasure_Neighbourhood_5D",
			};
			// The integer upper bound is exclusive, so with 19 names the index is 0 to 18.
			int randNum = UnityEngine.Random.Range(0, names.Length);

			randomName = names[randNum];

			return names[randNum];
		}
	}
}
