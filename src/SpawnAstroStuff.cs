using UnityEngine;
using System.Collections.Generic;

public class SpawnAstroStuff : MonoBehaviour {
	public GameObject[] spawnObjects;
	public Transform[] spawnPoints;
	public GameObject PickupContainer;
	public int SpawnPercentage;

	private int randomize;
	private int sps;
	private bool spawning;
	
	// Use this for initialization
	void Start () {
		DoRandomSpawns();
	}
	
	public void ProbeDied() {
		Debug.Log("Manager: Player Died");
	}
	
	// Does A Random Spawn Within Spawn Locations
	// for each spawn location, pulls Items from Objects to Spawn list and chooses one at random
	// then Spawns it there by chance
	void DoRandomSpawns() {
		List<GameObject> listItems = new List<GameObject>();
		
		foreach(GameObject item in spawnObjects) {
			listItems.Add(item);
		}
		foreach(Transform space in spawnPoints) {
			// The item is picked before the roll, so spawnObjects must be non-empty whenever a
			// roll can succeed.
			int i = Random.Range(0, listItems.Count); // Picks Item To Spawn
			GameObject spawn;
			int d = Random.Range(0,100);
			// d runs 0 to 99, so the chance is SpawnPercentage+1 percent; 25 gives 26 in 100.
			if (d <= SpawnPercentage) {
				spawn = Instantiate(listItems[i], space.position, Quaternion.identity);
				spawn.transform.parent = PickupContainer.transform;
			}
		}
	}
	
}
