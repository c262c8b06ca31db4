using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Task step "collect these items": on Accept each item kind (TaskObjectInfo) is placed in the
/// world, loading its spawn point sets (SetPoints) in the task's zone and its prefab
/// (AssetBundle, from the quest's asset map), as many as are still to be spawned (SpawnAmount
/// minus those collected before), one per free spawn point, shown once the action starts. Each
/// copy carries a TaskItem naming the item (Id, GSFOid) and this action; once everything is
/// placed the base Accept wires the items, the task areas and the arrow up. CheckRespawns puts a collected item's kind back while
/// fewer copies are out than still have to be collected.
/// </summary>
public class CollectItemsTaskAction : TaskAction
{
	/// <summary>
	/// One item kind with its prefab, spawn point sets and the copies placed in the world.
	/// </summary>
	public class TaskObject
	{
		public TaskObjectInfo info;
		public GameObject prefab;
		public List<SpawnPointSet> sets = new List<SpawnPointSet>();
		public List<GameObject> objects = new List<GameObject>();

		/// <summary>
		/// Copies placed so far.
		/// </summary>
		public int Quantity
		{
			get { return objects.Count; }
		}
	}

	public List<TaskObject> taskObjects = new List<TaskObject>();

	private int mPendingLoads = 0;

	public CollectItemsTaskAction(Task task, TaskFinishCondition finishCondition, List<TaskObjectInfo> items)
		: base(task, finishCondition)
	{
		foreach (TaskObjectInfo info in items)
		{
			TaskObject taskObject = new TaskObject();
			taskObject.info = info;
			taskObjects.Add(taskObject);
		}
	}

	public override void Accept()
	{
		mTaskRootName = Task.Id + TASK_ROOT_NAME;
		if (mRoot == null)
		{
			mRoot = new GameObject(mTaskRootName);
			GameObject allTasks = GameObject.Find(ALL_TASKS_ROOT_NAME);
			if (allTasks == null)
			{
				allTasks = new GameObject(ALL_TASKS_ROOT_NAME);
			}
			mRoot.transform.parent = allTasks.transform;
		}

		GSFZoneInstance zone = ZoneManager.Instance.GetCurrentZoneForTask();
		mPendingLoads = 1;
		foreach (TaskObject taskObject in taskObjects)
		{
			if (zone == null || taskObject.info.SetPoints == null)
			{
				continue;
			}
			foreach (string setName in taskObject.info.SetPoints)
			{
				mPendingLoads++;
				SpawnPoints.Instance.LoadSps(zone.zone.oid, setName, OnSetLoaded, taskObject);
			}
		}
		LoadDone();
	}

	/// <summary>
	/// The copies placed while the task was being accepted come out as it starts.
	/// </summary>
	public override void Start(List<GSFSpawnedItem> spawnedItems)
	{
		foreach (TaskObject taskObject in taskObjects)
		{
			foreach (GameObject go in taskObject.objects)
			{
				if (go != null)
				{
					go.SetActive(true);
				}
			}
		}
		base.Start(spawnedItems);
	}

	private void OnSetLoaded(SpawnPointSet set, object param)
	{
		TaskObject taskObject = param as TaskObject;
		AddTaskArea(set);
		if (!taskObject.sets.Contains(set))
		{
			taskObject.sets.Add(set);
		}
		if (taskObject.prefab != null)
		{
			SpawnMissing(taskObject);
			LoadDone();
			return;
		}
		GSFAsset asset = Task.quest != null ? CMSAssetHelper.GetAssetFromAssetMap(Task.quest.assetMap, taskObject.info.AssetBundle) : null;
		if (asset == null)
		{
			Debugger.LogError("Task item " + taskObject.info.AssetBundle + " not found");
			LoadDone();
			return;
		}
		DownloadManager.LoadAsset(asset, OnItemLoaded, typeof(GameObject), taskObject, false);
	}

	private void OnItemLoaded(string path, object gameObj, object param)
	{
		TaskObject taskObject = param as TaskObject;
		taskObject.prefab = gameObj as GameObject;
		if (taskObject.prefab == null)
		{
			Debugger.LogError("Task item " + path + " failed to load");
		}
		else
		{
			SpawnMissing(taskObject);
		}
		LoadDone();
	}

	private void LoadDone()
	{
		mPendingLoads--;
		if (mPendingLoads == 0)
		{
			base.Accept();
		}
	}

	/// <summary>
	/// Places copies until the kind's spawn amount (less those collected before) is out.
	/// </summary>
	protected void SpawnMissing(TaskObject taskObject)
	{
		// The points of an earlier try's copies, collected or gone with its task, are free again.
		FreeCollectedPoints(taskObject);
		int wanted = taskObject.info.SpawnAmount - taskObject.info.amountCollectedAtStart;
		while (LiveCount(taskObject) < wanted && SpawnOne(taskObject))
		{
		}
	}

	/// <summary>
	/// One more copy at a random free point of the kind's sets; false when none is free.
	/// </summary>
	protected bool SpawnOne(TaskObject taskObject)
	{
		if (taskObject.prefab == null)
		{
			return false;
		}
		List<SpawnPoint> free = new List<SpawnPoint>();
		foreach (SpawnPointSet set in taskObject.sets)
		{
			if (set.Sps == null)
			{
				continue;
			}
			foreach (SpawnPoint sp in set.Sps)
			{
				if (!sp.IsOccupied())
				{
					free.Add(sp);
				}
			}
		}
		if (free.Count == 0)
		{
			return false;
		}
		SpawnPoint point = free[Random.Range(0, free.Count)];
		GameObject go = Object.Instantiate(taskObject.prefab, point.position, point.rotation);
		if (mRoot != null)
		{
			go.transform.parent = mRoot.transform;
		}
		TaskItem item = go.GetComponentInChildren<TaskItem>();
		if (item == null)
		{
			item = go.AddComponent<TaskItem>();
		}
		item.itemId = taskObject.info.Id;
		item.gsfoid = taskObject.info.GSFOid;
		item.TaskAction = this;
		// A copy waits until the action starts: its TaskActionItem looks its item up in the
		// player's task as it starts (TaskActionItem.cs:67-102), which is set just before.
		go.SetActive(Status == StatusType.Active);
		point.attachedObjects.Add(go);
		taskObject.objects.Add(go);
		ActionObjects.Add(go);
		return true;
	}

	/// <summary>
	/// Spawn points whose copy is gone (collected or destroyed) become free again.
	/// </summary>
	protected static void FreeCollectedPoints(TaskObject taskObject)
	{
		foreach (SpawnPointSet set in taskObject.sets)
		{
			if (set.Sps == null)
			{
				continue;
			}
			foreach (SpawnPoint sp in set.Sps)
			{
				for (int i = sp.attachedObjects.Count - 1; i >= 0; i--)
				{
					GameObject attached = sp.attachedObjects[i] as GameObject;
					if (attached == null)
					{
						sp.attachedObjects.RemoveAt(i);
					}
				}
			}
		}
	}

	protected static int LiveCount(TaskObject taskObject)
	{
		taskObject.objects.RemoveAll(o => o == null);
		return taskObject.objects.Count;
	}

	/// <summary>
	/// Frees the spawn points of collected copies and puts kinds back while fewer copies are out
	/// than still have to be collected.
	/// </summary>
	public void CheckRespawns()
	{
		Dictionary<string, int> left = GetAmountsForItemType();
		foreach (TaskObject taskObject in taskObjects)
		{
			FreeCollectedPoints(taskObject);
			int stillToCollect;
			if (taskObject.info.Id == null || !left.TryGetValue(taskObject.info.Id, out stillToCollect))
			{
				continue;
			}
			while (LiveCount(taskObject) < stillToCollect && SpawnOne(taskObject))
			{
			}
		}
	}
}
