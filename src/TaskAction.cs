/*
 * Drives one step of a Task in the scene. It holds the scene objects and spawn areas the step
 * uses, tracks its own Waiting/Active/Completed/Failed status and raises OnChange on each real
 * change. Accept binds every TaskItem under ActionObjects to this action and sets up markers and
 * the guide arrow; Start then applies server spawn positions and makes the action Active. The end
 * comes either from Complete or Failed, which report to the Task, or from the Task's own status
 * events, which tear down areas, arrow, particles and objects. The TaskFinishCondition points back
 * here and supplies the time limit and item counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class TaskAction
{
	public delegate void ChangeStatusEvent(TaskAction pTask, TaskAction.StatusType pOldStatus, TaskAction.StatusType pNewStatus);

	public enum StatusType
	{
		Waiting,
		Active,
		Completed,
		Failed
	}

	public const string ALL_TASKS_ROOT_NAME = "ALL_TASKS_ROOT";

	public const string TASK_ROOT_NAME = "_TASK_ROOT";

	private Task mTask;

	private TaskAction.StatusType mStatus;

	protected GameObject mMarker;

	/// <summary>
	/// Destroyed as a whole by DestroyTaskAreas.
	/// </summary>
	protected GameObject mRoot;

	/// <summary>
	/// Name looked up with GameObject.Find in ActivateArrow to reach the colliders that are resized
	/// in treasure-hunt mode.
	/// </summary>
	protected string mTaskRootName;

	protected TaskFinishCondition mFinishCondition;

	/// <summary>
	/// Scene objects of this action. Accept also appends every object that carries a TaskItem
	/// beneath them, and a finishing task status destroys the objects and empties the list.
	/// </summary>
	public List<GameObject> ActionObjects = new List<GameObject>();

	public List<TaskArea> TaskAreas = new List<TaskArea>();

	/// <summary>
	/// Maps each SpawnPointSet to its TaskArea so AddTaskArea adds a set only once. TaskAreas holds
	/// the same areas as a list, and the two are changed together.
	/// </summary>
	public Dictionary<SpawnPointSet, TaskArea> spawnSets = new Dictionary<SpawnPointSet, TaskArea>();

	public List<string> OnWinStart = new List<string>();

	public List<string> OnWinComplete = new List<string>();

	/// <summary>
	/// Setting null or the current task does nothing. Otherwise the status handler moves from the
	/// old task to the new one, so only one task's changes reach OnTaskStatusChanged.
	/// </summary>
	public Task Task
	{
		get
		{
			return mTask;
		}
		set
		{
			if (value != null && mTask != value)
			{
				if (mTask != null)
				{
					mTask.OnChangeStatus -= OnTaskStatusChanged;
				}
				mTask = value;
				mTask.OnChangeStatus += OnTaskStatusChanged;
			}
		}
	}

	public TaskAction.StatusType Status
	{
		get
		{
			return mStatus;
		}
		// OnChange fires only when the value actually changes, passing the old and new status;
		// assigning the same status raises nothing.
		set
		{
			TaskAction.StatusType oldStatus = mStatus;
			if (this.mStatus != value)
			{
				this.mStatus = value;
				if (this.OnChange != null)
				{
					this.OnChange(this, oldStatus, this.mStatus);
				}
			}
		}
	}

	public bool IsCompleted
	{
		get
		{
			return this.mFinishCondition.IsCompleted;
		}
	}

	public TaskFinishCondition FinishCondition
	{
		get
		{
			return this.mFinishCondition;
		}
	}

	public int TimeLimit
	{
		get
		{
			return this.mFinishCondition.TimeLimit;
		}
	}

	public event ChangeStatusEvent OnChange;

	/// <summary>
	/// Chains to the other constructor first, so the finish condition is linked before the task
	/// subscription is made.
	/// </summary>
	public TaskAction(Task task, TaskFinishCondition pFinishCondition)
		: this(pFinishCondition)
	{
		this.Task = task;
	}

	/// <summary>
	/// Every action starts Waiting. The finish condition is dereferenced at once, so it must not be
	/// null, and it receives a back reference to this action.
	/// </summary>
	public TaskAction(TaskFinishCondition pFinishCondition)
	{
		this.mStatus = TaskAction.StatusType.Waiting;
		this.mFinishCondition = pFinishCondition;
		this.mFinishCondition.TaskAction = this;
	}

	/// <summary>
	/// Prepares the action once the task is taken. It binds every TaskItem under the action objects
	/// to this action and may flag one randomly chosen object to generate a microgame. It then adds
	/// the items' objects to ActionObjects, creates area markers, shows the arrow, copies the time
	/// limit to the task and sets the status to Waiting.
	/// </summary>
	public virtual void Accept()
	{
		List<GameObject> list = new List<GameObject>();
		// Integer Random.Range excludes the maximum, so with three objects pick is 0, 1 or 2. An
		// empty list gives -1, so no object is picked. index counts only non-null objects.
		int pick = ((this.ActionObjects.Count > 0) ? UnityEngine.Random.Range(0, this.ActionObjects.Count) : (-1));
		int index = 0;
		foreach (GameObject actionObject in ActionObjects)
		{
			if (actionObject != null)
			{
				TaskItem[] componentsInChildren = actionObject.GetComponentsInChildren<TaskItem>();
				if (componentsInChildren != null)
				{
					foreach (TaskItem taskItem in componentsInChildren)
					{
						taskItem.TaskAction = this;
						list.Add(taskItem.gameObject);
					}
					// Applies only to the picked object: if the task is a MINIGAME and the first
					// TaskItem is a TaskActionItem with no microgame, that item is told to
					// generate one. Its TaskAction was set just above, so Task here is this
					// action's task.
					if (index == pick && componentsInChildren.Length > 0 && componentsInChildren[0].TaskAction.Task.TaskType == QuestTypes.MINIGAME && componentsInChildren[0] is TaskActionItem && ((TaskActionItem)componentsInChildren[0]).microgame == null)
					{
						((TaskActionItem)componentsInChildren[0]).GenerateNix = true;
					}
					index++;
				}
			}
		}
		// Items are appended only after the walk, because adding to ActionObjects inside its own
		// foreach would throw. Contains skips objects already listed, such as an action object
		// that itself holds a TaskItem.
		foreach (GameObject item in list)
		{
			if (!this.ActionObjects.Contains(item))
			{
				this.ActionObjects.Add(item);
			}
		}
		foreach (TaskArea taskArea in TaskAreas)
		{
			taskArea.CreateMarker();
		}
		ActivateArrow();
		// The task's time limit is overwritten from the finish condition, and setting Waiting
		// raises OnChange only if the status was different.
		Task.TimeLimit = mFinishCondition.TimeLimit;
		Status = StatusType.Waiting;
	}

	public virtual void Start(List<GSFSpawnedItem> spawnedItems)
	{
		// Server positions are applied before going Active. The list of unmatched entries returned
		// by SetSpawnedItems is dropped here.
		SetSpawnedItems(spawnedItems);
		Status = StatusType.Active;
	}

	/// <summary>
	/// Only rebinds each TaskItem to this action; markers, arrow, status and positions are left as
	/// they are.
	/// </summary>
	public virtual void Restart()
	{
		foreach (GameObject actionObject in ActionObjects)
		{
			TaskItem[] componentsInChildren = actionObject.GetComponentsInChildren<TaskItem>();
			if (componentsInChildren != null)
			{
				foreach (TaskItem taskItem in componentsInChildren)
				{
					taskItem.TaskAction = this;
				}
			}
		}
	}

	/// <summary>
	/// Describes each TaskItem under the action objects as an id plus a converted position. An item
	/// is left out only when the first TaskObjectInfo with the same non-null GSFOid has UseItemSync
	/// false. Items with no match or a null id are included.
	/// </summary>
	public virtual List<GSFSpawnedItem> GetSyncedSpawnedItems()
	{
		List<GSFSpawnedItem> list = new List<GSFSpawnedItem>();
		foreach (GameObject actionObject in ActionObjects)
		{
			TaskItem[] componentsInChildren = actionObject.GetComponentsInChildren<TaskItem>();
			if (componentsInChildren == null)
			{
				continue;
			}
			foreach (TaskItem taskItem in componentsInChildren)
			{
				bool useItemSync = true;
				foreach (TaskObjectInfo taskObjectInfo in Task.TaskObjectInfos)
				{
					if (taskObjectInfo.GSFOid != null && taskItem.gsfoid != null && taskObjectInfo.GSFOid == taskItem.gsfoid)
					{
						useItemSync = taskObjectInfo.UseItemSync;
						break;
					}
				}
				if (useItemSync)
				{
					GSFSpawnedItem gSFSpawnedItem = new GSFSpawnedItem();
					gSFSpawnedItem.itemID = taskItem.gsfoid;
					gSFSpawnedItem.position = AffinityConversion.ToAffinityObjectPosition(taskItem.transform.position);
					GSFSpawnedItem item = gSFSpawnedItem;
					list.Add(item);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Same as GetSyncedSpawnedItems but with no filter, so every TaskItem is reported.
	/// </summary>
	public virtual List<GSFSpawnedItem> GetSpawnedItems()
	{
		List<GSFSpawnedItem> list = new List<GSFSpawnedItem>();
		Debug.Log("GetSpawnedItems.ActionObjects=" + ActionObjects.Count);
		foreach (GameObject actionObject in ActionObjects)
		{
			TaskItem[] componentsInChildren = actionObject.GetComponentsInChildren<TaskItem>();
			if (componentsInChildren != null)
			{
				foreach (TaskItem taskItem in componentsInChildren)
				{
					GSFSpawnedItem gSFSpawnedItem = new GSFSpawnedItem();
					gSFSpawnedItem.itemID = taskItem.gsfoid;
					gSFSpawnedItem.position = AffinityConversion.ToAffinityObjectPosition(taskItem.transform.position);
					GSFSpawnedItem item = gSFSpawnedItem;
					list.Add(item);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Works in two modes. With an instance id, every TaskItem whose instanceId converts to that id
	/// has its LDSimpleTrigger fired remotely, and the method returns. With a null instance id, the
	/// first TaskItem whose gsfoid equals objectId is pushed to the local player's meter as one
	/// unit at its current position.
	/// </summary>
	public void RemoveSpawnedItem(GSFOID instanceId, GSFOID objectId)
	{
		List<TaskItem> list = new List<TaskItem>();
		Debug.LogWarning("Instance:" + instanceId);
		Debug.LogWarning("Object:" + objectId);
		if (instanceId != null)
		{
			foreach (GameObject actionObject in ActionObjects)
			{
				TaskItem[] componentsInChildren = actionObject.GetComponentsInChildren<TaskItem>();
				if (componentsInChildren != null)
				{
					Debug.LogWarning("found action boject");
					foreach (TaskItem taskItem in componentsInChildren)
					{
						Debug.LogWarning("found item attached");
						if (AffinityConversion.UUIDToOID(taskItem.instanceId) == instanceId)
						{
							Debug.LogWarning("Found UUID");
							list.Add(taskItem);
						}
					}
				}
			}
			// Matches are collected first and triggered afterwards, so trigger scripts run only
			// after the walk over ActionObjects has ended.
			foreach (TaskItem item in list)
			{
				LDSimpleTrigger component = item.gameObject.GetComponent<LDSimpleTrigger>();
				if (component != null)
				{
					Debug.LogWarning("found trigger script");
					component.TriggerScriptsRemote();
				}
			}
			return;
		}
		bool found = false;
		foreach (GameObject otherActionObject in ActionObjects)
		{
			TaskItem[] otherItems = otherActionObject.GetComponentsInChildren<TaskItem>();
			if (otherItems == null)
			{
				continue;
			}
			// Together with the inner break, this stops after the first matching item, so at most
			// one push is sent.
			if (found)
			{
				break;
			}
			foreach (TaskItem otherItem in otherItems)
			{
				Debug.LogWarning("?");
				if (!(otherItem.gsfoid == objectId))
				{
					continue;
				}
				TaskPushInfo taskPushInfo = new TaskPushInfo();
				taskPushInfo.amount = 1;
				taskPushInfo.oid = objectId;
				taskPushInfo.animationLength = 0f;
				taskPushInfo.x = otherItem.gameObject.transform.position.x;
				taskPushInfo.y = otherItem.gameObject.transform.position.y;
				taskPushInfo.z = otherItem.gameObject.transform.position.z;
				taskPushInfo.pushedItemId = otherItem.itemId;
				taskPushInfo.taskAction = otherItem.TaskAction;
				taskPushInfo.item = otherItem;
				TaskPushInfo pushInfo = taskPushInfo;
				TaskGUI.Instance.PushMeter(ClientManager.Instance.player.oid, pushInfo);
				Debug.LogWarning("Got a pick of " + objectId);
				found = true;
				break;
			}
		}
	}

	/// <summary>
	/// Only drops the fetched item's object from the list, if it is there; the object itself is not
	/// destroyed.
	/// </summary>
	public void RemoveSpawnedItem(TaskPushInfo pFetchedItem)
	{
		if (pFetchedItem != null && pFetchedItem.item != null && ActionObjects.Contains(pFetchedItem.item.gameObject))
		{
			ActionObjects.Remove(pFetchedItem.item.gameObject);
		}
	}

	/// <summary>
	/// Consumes newPositions in place and returns what is left. Each TaskItem takes the first entry
	/// with its gsfoid, moves there, stores the instance UUID and removes that entry, so each entry
	/// is used once. An item with no entry but an instanceId already set is destroyed at once and
	/// its action object dropped; an item with neither stays put. For example, entries [A@p1, A@p2,
	/// B@p3] with items A, A and C (C has an instanceId): both A items move, C is destroyed, and
	/// [B@p3] is returned. Null input returns null.
	/// </summary>
	internal List<GSFSpawnedItem> SetSpawnedItems(List<GSFSpawnedItem> newPositions)
	{
		if (newPositions == null)
		{
			return null;
		}
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject actionObject in ActionObjects)
		{
			TaskItem[] componentsInChildren = actionObject.GetComponentsInChildren<TaskItem>();
			if (componentsInChildren != null)
			{
				foreach (TaskItem taskItemAttached in componentsInChildren)
				{
					GSFSpawnedItem spawnedItem = null;
					if ((spawnedItem = newPositions.Find((GSFSpawnedItem o) => o.itemID == taskItemAttached.gsfoid)) != null)
					{
						Debug.Log("Found: " + spawnedItem.instanceUUID);
						taskItemAttached.transform.position = AffinityConversion.ToUnityVector3(spawnedItem.position);
						taskItemAttached.instanceId = spawnedItem.instanceUUID;
						newPositions.Remove(spawnedItem);
					}
					else if (!string.IsNullOrEmpty(taskItemAttached.instanceId))
					{
						UnityEngine.Object.DestroyImmediate(taskItemAttached.gameObject);
						list.Add(actionObject);
						Debug.Log("Not found: " + taskItemAttached.gsfoid);
					}
				}
			}
		}
		// Removal waits until after the walk because ActionObjects cannot change inside its own
		// foreach.
		foreach (GameObject item in list)
		{
			ActionObjects.Remove(item);
		}
		return newPositions;
	}

	/// <summary>
	/// Reacts to the owning task's status. GoToNpc hides the arrow and particles. Completed, Failed
	/// and Quitted each tear down areas, the finish condition, the arrow and the go-to-NPC window,
	/// set this action's status, destroy all action objects and the task's spawn objects, and
	/// remove UI skins; mob quests keep their arrow and window. Declined only destroys spawn
	/// objects.
	/// </summary>
	private void OnTaskStatusChanged(Task task)
	{
		if (task.Status == Task.StatusType.GoToNpc)
		{
			if (task.taskCategory != Task.TaskCategory.MobQuest)
			{
				ArrowManager.Instance.Deactive();
			}
			DeactivateParticleEmitters();
		}
		if (task.Status == Task.StatusType.Completed)
		{
			DestroyTaskAreas();
			mFinishCondition.CleanUp();
			if (task.taskCategory != Task.TaskCategory.MobQuest)
			{
				ArrowManager.Instance.Deactive();
				TaskGUI.Instance.CloseGoToNpcWindow();
			}
			// Status is set before the objects are destroyed, so OnChange listeners still see the
			// action objects.
			Status = StatusType.Completed;
			DeactivateParticleEmitters();
			// Always removes index 0 until the list is empty; Destroy itself takes effect at the
			// end of the frame.
			while (ActionObjects.Count > 0)
			{
				UnityEngine.Object.Destroy(ActionObjects[0]);
				ActionObjects.RemoveAt(0);
			}
			LDScriptManager.Instance.EnablePlayerControls();
			task.DestroySpawnObjects();
			CleanUp(task.taskCategory);
		}
		// Unlike Completed and Quitted, this branch does not re-enable player controls.
		if (task.Status == Task.StatusType.Failed)
		{
			DestroyTaskAreas();
			mFinishCondition.CleanUp();
			if (task.taskCategory != Task.TaskCategory.MobQuest)
			{
				ArrowManager.Instance.Deactive();
				TaskGUI.Instance.CloseGoToNpcWindow();
			}
			Status = StatusType.Failed;
			DeactivateParticleEmitters();
			while (ActionObjects.Count > 0)
			{
				UnityEngine.Object.Destroy(ActionObjects[0]);
				ActionObjects.RemoveAt(0);
			}
			task.DestroySpawnObjects();
			CleanUp(task.taskCategory);
		}
		// Quitted is reported as Failed, destroys objects after a one-second delay, and clears the
		// GUI's queued next task.
		if (task.Status == Task.StatusType.Quitted)
		{
			DestroyTaskAreas();
			mFinishCondition.CleanUp();
			if (task.taskCategory != Task.TaskCategory.MobQuest)
			{
				ArrowManager.Instance.Deactive();
				TaskGUI.Instance.CloseGoToNpcWindow();
			}
			Status = StatusType.Failed;
			DeactivateParticleEmitters();
			while (ActionObjects.Count > 0)
			{
				UnityEngine.Object.Destroy(ActionObjects[0], 1f);
				ActionObjects.RemoveAt(0);
			}
			LDScriptManager.Instance.EnablePlayerControls();
			TaskGUI.Instance.NextTask = null;
			task.DestroySpawnObjects();
			CleanUp(task.taskCategory);
		}
		if (task.Status == Task.StatusType.Declined)
		{
			task.DestroySpawnObjects();
		}
	}

	/// <summary>
	/// The task is told through ActionCompleted before this action's status becomes Completed, so
	/// task-side handling runs before OnChange listeners.
	/// </summary>
	public virtual void Complete()
	{
		DestroyTaskAreas();
		mFinishCondition.CleanUp();
		if (Task.taskCategory != Task.TaskCategory.MobQuest)
		{
			ArrowManager.Instance.Deactive();
		}
		Task.ActionCompleted(this);
		Status = StatusType.Completed;
	}

	/// <summary>
	/// Mirrors Complete, reporting through ActionFailed before the status becomes Failed.
	/// </summary>
	public virtual void Failed()
	{
		DestroyTaskAreas();
		mFinishCondition.CleanUp();
		if (Task.taskCategory != Task.TaskCategory.MobQuest)
		{
			ArrowManager.Instance.Deactive();
		}
		Task.ActionFailed(this);
		Status = StatusType.Failed;
	}

	/// <summary>
	/// Mob quests leave the arrow alone. With no action objects, or for a cinematic task, the arrow
	/// is hidden. Otherwise a treasure arrow is shown in treasure-hunter mode and a normal one in
	/// every other case.
	/// </summary>
	public virtual void ActivateArrow()
	{
		if (Task.taskCategory == Task.TaskCategory.MobQuest)
		{
			return;
		}
		if (ActionObjects.Count == 0 || Task.TaskType == QuestTypes.CINEMATIC)
		{
			ArrowManager.Instance.Deactive();
			return;
		}
		bool treasureArrowActive = false;
		if (ThreasureSpawingPointManager.treasureHunter)
		{
			treasureArrowActive = ArrowManager.Instance.Active(ArrowManager.ARROW_TYPE.TREASURE_ARROW);
		}
		else
		{
			ArrowManager.Instance.Active(ArrowManager.ARROW_TYPE.NORMAL_ARROW);
		}
		// Only when the treasure arrow reports it became active does every SphereCollider under
		// the task root get the configured treasure trigger radius.
		if (treasureArrowActive)
		{
			GameObject taskRoot = GameObject.Find(mTaskRootName);
			if (taskRoot != null)
			{
				SphereCollider[] componentsInChildren = taskRoot.transform.GetComponentsInChildren<SphereCollider>();
				foreach (SphereCollider sphereCollider in componentsInChildren)
				{
					sphereCollider.radius = GeneralTaskConfiguration.Instance.mTreasureTriggerDistance;
				}
			}
		}
	}

	/// <summary>
	/// Both collections are cleared so AddTaskArea can register the same sets again later.
	/// </summary>
	public void DestroyTaskAreas()
	{
		UnityEngine.Object.Destroy(mRoot);
		spawnSets.Clear();
		foreach (TaskArea taskArea in TaskAreas)
		{
			taskArea.DestroyMarker();
		}
		TaskAreas.Clear();
	}

	public Dictionary<string, int> GetAmountsForItemType()
	{
		return mFinishCondition.itemsLeftForType;
	}

	/// <summary>
	/// A null set is logged and ignored, and a set already in spawnSets is not added twice.
	/// </summary>
	public void AddTaskArea(SpawnPointSet spawnSet)
	{
		if (spawnSet == null)
		{
			Debug.LogError("spawnSet is null, need check");
		}
		else if (!spawnSets.ContainsKey(spawnSet))
		{
			TaskArea taskArea = new TaskArea(spawnSet);
			spawnSets.Add(spawnSet, taskArea);
			TaskAreas.Add(taskArea);
		}
	}

	/// <summary>
	/// A set with no occupied spawn point, including a set with no points at all, loses its marker
	/// and area. Removal from spawnSets waits until after the loop, since a dictionary cannot
	/// change while it is being enumerated.
	/// </summary>
	public void updateTaskAreas(UnityEngine.Object pObject)
	{
		List<SpawnPointSet> emptySets = new List<SpawnPointSet>();
		foreach (KeyValuePair<SpawnPointSet, TaskArea> spawnSet in spawnSets)
		{
			bool occupied = false;
			foreach (SpawnPoint spawnPoint in spawnSet.Key.Sps)
			{
				if (spawnPoint.IsOccupied())
				{
					occupied = true;
					break;
				}
			}
			if (!occupied)
			{
				emptySets.Add(spawnSet.Key);
				spawnSet.Value.DestroyMarker();
				TaskAreas.Remove(spawnSet.Value);
			}
		}
		foreach (SpawnPointSet emptySet in emptySets)
		{
			spawnSets.Remove(emptySet);
		}
	}

	/// <summary>
	/// Hides the action objects' particle emitters. An emitter is skipped when any object between
	/// it and its action object has a playing Animation.
	/// </summary>
	public void DeactivateParticleEmitters()
	{
		foreach (GameObject actionObject in ActionObjects)
		{
			if (!(actionObject != null))
			{
				continue;
			}
			ParticleEmitter[] componentsInChildren = actionObject.GetComponentsInChildren<ParticleEmitter>();
			foreach (ParticleEmitter particleEmitter in componentsInChildren)
			{
				bool animating = false;
				for (GameObject gameObject = particleEmitter.gameObject; !animating && gameObject != null && gameObject != actionObject; gameObject = gameObject.transform.parent.gameObject)
				{
					if (gameObject.GetComponent<Animation>() != null && gameObject.GetComponent<Animation>().isPlaying)
					{
						animating = true;
					}
				}
				if (!animating)
				{
					LDSimpleTrigger component = actionObject.GetComponent<LDSimpleTrigger>();
					// The emitter is hidden when the action object has no LDSimpleTrigger or its
					// trigger is active; an inactive trigger keeps it showing.
					if (!(component != null) || component.triggerActive)
					{
						particleEmitter.enabled = false;
						particleEmitter.GetComponent<Renderer>().enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes three task UI skins, except for mob quests; subclasses can override this.
	/// </summary>
	public virtual void CleanUp(Task.TaskCategory category)
	{
		if (category != Task.TaskCategory.MobQuest)
		{
			UIManager.Instance.RemoveSkin("UI/Skins/Task_Complete_Incomplete_Headers_Texture.txt");
			UIManager.Instance.RemoveSkin("UI/Skins/Task/Task_Award_Item_Texture.txt");
			UIManager.Instance.RemoveSkin("UI/Skins/Task/Task_dialogue_Texture.txt");
		}
	}
}
