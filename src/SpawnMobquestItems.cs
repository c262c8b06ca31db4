using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queue step that places the items of a mob quest at its spawn point sets, once per quest: each set
/// fills its minimum occupancy (or its spawn amount, or all its points); sets with a timed spawn
/// sequence are left to the game logic. Items go under the quest's spawned object root. The
/// multiplayer quest and world event steps place theirs the same way. The items' models (each
/// item's Prefab_Unity3D, by its id) are loaded first into the quest's itemAssets, where
/// SpawnPoint.SpawnNext and PlayerInstancesManager.SpawnWorldEventQuestItem take them.
/// </summary>
public class SpawnMobquestItems : QueueableObject
{
	private QuestBase mQuest;
	private int mLoading;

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
		List<GSFOID> missing = new List<GSFOID>(mQuest.spawnPoints.Keys).FindAll(id => !mQuest.itemAssets.ContainsKey(id));
		if (missing.Count > 0)
		{
			QuestManager.Instance.GetAssetsByOIDs(missing, OnItemAssets, OnItemAssetsError);
			return;
		}
		Place();
	}

	private void OnItemAssets(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		foreach (GSFAssetContainer item in ((GSFGetAssetsByOIDsSvc.GSFResponse)response.Body).assets)
		{
			List<GSFAsset> prefabs;
			if (item.assetMap.TryGetValue("Prefab_Unity3D", out prefabs) && prefabs.Count > 0)
			{
				mLoading++;
				DownloadManager.LoadAsset(prefabs[0], OnItemLoaded, typeof(GameObject), item.oid, false, false, OnItemLoaded);
			}
		}
		if (mLoading == 0)
		{
			Place();
		}
	}

	private void OnItemAssetsError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		Place();
	}

	private void OnItemLoaded(string path, object asset, object param)
	{
		mQuest.itemAssets[(GSFOID)param] = asset as GameObject;
		if (--mLoading == 0)
		{
			Place();
		}
	}

	private void Place()
	{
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
