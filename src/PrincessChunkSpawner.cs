/*
 * At Start, builds a level by stacking five chunk prefabs in a column above Floor1, picking them
 * at random without repeats and parenting them under ChunkContainer.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrincessChunkSpawner : MonoBehaviour {

	public GameObject[] LevelChunks;
	public GameObject ChunkContainer;
	private int rand;
	private float blockHeight;
	public Transform Floor1;
	private Vector3 SpawnLoc;
	private List<GameObject> chunks;

	// Use this for initialization
	void Start () {
		SpawnLoc = Floor1.position;
		blockHeight = Floor1.position.y;
		// Copied into a list so picked chunks can be removed without changing the Inspector array.
		// LevelChunks needs at least five entries, or a pick runs past the list's end.
		chunks = new List<GameObject>();
		foreach (GameObject obj in LevelChunks)
		{
			chunks.Add(obj);
		}
		SpawnLevelChunks();
	}
	
	private void Randomize()
	{
		// The int Range excludes its upper bound, so with Count every remaining chunk can be
		// picked; e.g. 6 chunks gives indices 0 to 5.
		rand = Random.Range(0, chunks.Count);
	}
	private void SpawnLevelChunks()
	{
		Randomize();
		var x = Instantiate(chunks[rand], new Vector3(SpawnLoc.x, blockHeight, SpawnLoc.z), Quaternion.identity);
		x.transform.parent = ChunkContainer.transform;
		// Each chunk sits 8 units above the last: with Floor1 at y 0, the five land at 0, 8, 16,
		// 24 and 32.
		blockHeight += 8;
		// Removing the pick keeps any prefab from appearing twice.
		chunks.RemoveAt(rand);
		Randomize();
		x = Instantiate(chunks[rand], new Vector3(SpawnLoc.x, blockHeight, SpawnLoc.z), Quaternion.identity);
		x.transform.parent = ChunkContainer.transform;
		blockHeight += 8;
		chunks.RemoveAt(rand);
		Randomize();
		x = Instantiate(chunks[rand], new Vector3(SpawnLoc.x, blockHeight, SpawnLoc.z), Quaternion.identity);
		x.transform.parent = ChunkContainer.transform;
		blockHeight += 8;
		chunks.RemoveAt(rand);
		Randomize();
		x = Instantiate(chunks[rand], new Vector3(SpawnLoc.x, blockHeight, SpawnLoc.z), Quaternion.identity);
		x.transform.parent = ChunkContainer.transform;
		blockHeight += 8;
		chunks.RemoveAt(rand);
		Randomize();
		x = Instantiate(chunks[rand], new Vector3(SpawnLoc.x, blockHeight, SpawnLoc.z), Quaternion.identity);
		x.transform.parent = ChunkContainer.transform;
		blockHeight += 8;
		chunks.RemoveAt(rand);
	}
}
