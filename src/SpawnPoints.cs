using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The spawn point sets of each zone, read from the zone's "SpawnPoints" prefabs and found by the
/// start of their name.
/// </summary>
public class SpawnPoints
{
	public static readonly SpawnPoints Instance = new SpawnPoints();

	private const string cGroupName = "SpawnPoints";

	private Dictionary<long, List<SpawnPointSet>> mZoneSets = new Dictionary<long, List<SpawnPointSet>>();

	public SpawnPoints()
	{
	}

	/// <summary>
	/// Takes the spawn point prefabs from the asset map of the zone with this id.
	/// </summary>
	public void ParseZone(GSFOID zoneId)
	{
		if (zoneId == null)
		{
			return;
		}
		List<SpawnPointSet> sets = new List<SpawnPointSet>();
		foreach (GSFZone zone in ZoneManager.Instance.zones)
		{
			List<GSFAsset> assets;
			if (zone == null || zone.oid == null || zone.oid.ToLong() != zoneId.ToLong() || zone.assetMap == null
				|| !zone.assetMap.TryGetValue("Prefab_Unity3D", out assets))
			{
				continue;
			}
			foreach (GSFAsset asset in assets)
			{
				if (asset.groupName == cGroupName)
				{
					string name = asset.resName;
					int dot = name.IndexOf('.');
					sets.Add(new SpawnPointSet(asset, dot > 0 ? name.Substring(0, dot) : name));
				}
			}
		}
		mZoneSets[zoneId.ToLong()] = sets;
	}

	/// <summary>
	/// Loads the zone's set whose name starts with the prefix and hands it to the callback.
	/// </summary>
	public void LoadSps(GSFOID zoneId, string prefix, SpawnPointSet.SpLoadedCallback callback, object param)
	{
		List<SpawnPointSet> sets;
		if (!mZoneSets.TryGetValue(zoneId.ToLong(), out sets))
		{
			ParseZone(zoneId);
			sets = mZoneSets[zoneId.ToLong()];
		}
		foreach (SpawnPointSet set in sets)
		{
			if (set.Name.StartsWith(prefix))
			{
				set.Load(callback, param);
				return;
			}
		}
		Debugger.LogError("No spawn points " + prefix + " in zone " + zoneId);
	}
}
