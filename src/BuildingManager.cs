using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buildings of the current zone: for each one a container "Building_&lt;oid&gt;" at its
/// position and the scene of its current stage loaded into it, one building at a time through
/// BuildingLoader. "BuildingsLoaded" is sent when the last one is in.
/// </summary>
public class BuildingManager
{
	/// <summary>
	/// Texts of a building's team-play menu, read from the building's text asset by these tags.
	/// </summary>
	public enum BuildingJsonEntities
	{
		UITitle,
		UIImage,
		UISkill,
		UINPCName
	}

	public class Building
	{
		public GSFBuilding building;
		/// <summary>
		/// The scene of each stage, by the completion amount the stage starts at.
		/// </summary>
		public SortedDictionary<long, GSFAsset> completionAssets = new SortedDictionary<long, GSFAsset>();
		public long completionAmount;
		public GameObject buildingContainer;
		public GameObject buildingModel;
		public bool last;
		public Dictionary<BuildingJsonEntities, string> UIEntities = new Dictionary<BuildingJsonEntities, string>();
	}

	public static readonly BuildingManager Instance	= new BuildingManager();

	private const string cStageAssets				= "Scene_Unity3D";

	public Dictionary<GSFOID, Building> buildings	= new Dictionary<GSFOID, Building>();

	private Queue<Building> mLoadQueue				= new Queue<Building>();
	private List<GameObject> mOldModels				= new List<GameObject>();
	private bool mLoading							= false;

	public BuildingManager()
	{
	}

	public void Start()
	{
		Reset();
	}

	public void Stop()
	{
		Reset();
	}

	/// <summary>
	/// Forgets the buildings of the zone left.
	/// </summary>
	public void Reset()
	{
		buildings.Clear();
		mLoadQueue.Clear();
		mOldModels.Clear();
		mLoading = false;
	}

	/// <summary>
	/// Loads every building of the current zone at its current stage.
	/// </summary>
	public void LoadBuildings()
	{
		GSFZoneInstance zone = ZoneManager.Instance.currentZone;
		if (zone == null || zone.zone == null || zone.zone.buildings == null || zone.zone.buildings.Count == 0)
		{
			NotificationService<bool>.Notify("BuildingsLoaded", true);
			return;
		}
		foreach (GSFBuilding data in zone.zone.buildings)
		{
			Building building = GetBuilding(data);
			if (building.completionAssets.Count > 0)
			{
				Enqueue(building);
			}
		}
		StartLoading();
	}

	/// <summary>
	/// Loads one building at the stage that starts at the given completion amount.
	/// </summary>
	public void LoadSpecifiedBuilding(GSFOID oid, long stage)
	{
		Building building;
		if (!buildings.TryGetValue(oid, out building) || !building.completionAssets.ContainsKey(stage))
		{
			NotificationService<bool>.Notify("BuildingsLoaded", true);
			return;
		}
		building.completionAmount = stage;
		Enqueue(building);
		StartLoading();
	}

	/// <summary>
	/// A stage has been put in place: the models it replaced go.
	/// </summary>
	public void StartFadeOut()
	{
		foreach (GameObject model in mOldModels)
		{
			if (model != null)
			{
				UnityEngine.Object.Destroy(model);
			}
		}
		mOldModels.Clear();
	}

	/// <summary>
	/// Starts the next building in the queue, or reports that all are loaded.
	/// </summary>
	public void LoadNextBuilding()
	{
		if (mLoadQueue.Count == 0)
		{
			mLoading = false;
			NotificationService<bool>.Notify("BuildingsLoaded", true);
			return;
		}
		Building building = mLoadQueue.Dequeue();
		building.last = mLoadQueue.Count == 0;
		if (building.buildingContainer == null)
		{
			building.buildingContainer = new GameObject("Building_" + building.building.oid.ToLong());
			if (building.building.position != null)
			{
				building.buildingContainer.transform.position = AffinityConversion.ToUnityVector3(building.building.position);
			}
		}
		if (building.buildingModel != null)
		{
			mOldModels.Add(building.buildingModel);
			building.buildingModel = null;
		}
		GSFAsset asset = building.completionAssets[building.completionAmount];
		BuildingLoader loader = building.buildingContainer.AddComponent<BuildingLoader>();
		DownloadManager.LoadAsset(asset, delegate(string path, object obj, object param) {
			loader.LoadBuilding(building, path, null);
		}, typeof(AssetBundle), null, false);
	}

	private void StartLoading()
	{
		if (!mLoading)
		{
			mLoading = true;
			LoadNextBuilding();
		}
	}

	private void Enqueue(Building building)
	{
		if (!mLoadQueue.Contains(building))
		{
			mLoadQueue.Enqueue(building);
		}
	}

	/// <summary>
	/// The building for this data, made on first sight: its stage scenes keyed by the number in
	/// their group name (else their order), its stage the first one, its texts loaded.
	/// </summary>
	private Building GetBuilding(GSFBuilding data)
	{
		foreach (Building known in buildings.Values)
		{
			if (known.building.oid.ToLong() == data.oid.ToLong())
			{
				known.building = data;
				return known;
			}
		}
		Building building = new Building();
		building.building = data;
		List<GSFAsset> assets;
		if (data.assetMap != null && data.assetMap.TryGetValue(cStageAssets, out assets))
		{
			for (int i = 0; i < assets.Count; ++i)
			{
				long key;
				if (!long.TryParse(assets[i].groupName, out key))
				{
					key = i;
				}
				building.completionAssets[key] = assets[i];
			}
		}
		foreach (long key in building.completionAssets.Keys)
		{
			building.completionAmount = key;
			break;
		}
		if (data.assetMap != null && data.assetMap.TryGetValue("Text", out assets) && assets.Count > 0)
		{
			DownloadManager.LoadAsset(assets[0], OnTextLoaded, typeof(TreeNode), building, false);
		}
		buildings[data.oid] = building;
		return building;
	}

	private void OnTextLoaded(string path, object node, object param)
	{
		Building building = param as Building;
		TreeNode root = node as TreeNode;
		if (building == null || root == null || root.children == null)
		{
			return;
		}
		foreach (TreeNode child in root.children)
		{
			foreach (BuildingJsonEntities entity in Enum.GetValues(typeof(BuildingJsonEntities)))
			{
				if (child.TagIs(entity.ToString()))
				{
					building.UIEntities[entity] = child.AsString();
				}
			}
		}
	}
}
