using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue step that places the items of a mob quest at its spawn point sets, once per quest: each set
/// fills its minimum occupancy (or its spawn amount, or all its points); sets with a timed spawn
/// sequence are left to the game logic. Items go under the quest's spawned object root. The
/// multiplayer quest and world event steps place theirs the same way.
/// </summary>
public class SpawnMobquestItems : QueueableObject
{
	private QuestBase mQuest;

	public SpawnMobquestItems(Mobquest quest)
	{
		mQuest = quest;
	}

	protected SpawnMobquestItems(QuestBase quest)
	{
		mQuest = quest;
	}

	public override void Begin()
	{
		if (mQuest == null || mQuest.spawned || mQuest.spawnPoints == null)
		{
			End();
			return;
		}
		if (mQuest.spawnedObjectRoot == null)
		{
			mQuest.spawnedObjectRoot = new GameObject("QUEST ITEMS " + mQuest.playerQuestId);
		}
		if (mQuest.spawnedObjects == null)
		{
			mQuest.spawnedObjects = new List<GameObject>();
		}
		foreach (KeyValuePair<GSFOID, SpawnItemSet> pair in mQuest.spawnPoints)
		{
			SpawnItemSet set = pair.Value;
			if (set.spawnSequence != null || set.Sps == null)
			{
				continue;
			}
			int count = set.Sps.Length;
			if (set.minSpawnAmount > 0)
			{
				count = Mathf.Min(set.minSpawnAmount, count);
			}
			else if (set.spawnAmount > 0)
			{
				count = Mathf.Min(set.spawnAmount, count);
			}
			for (int i = 0; i < count; i++)
			{
				set.SpawnNext(mQuest, false);
			}
		}
		mQuest.spawned = true;
		End();
	}
}
