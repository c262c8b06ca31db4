/*
 * Drives the single-player reward sequence as a chain of callbacks. Begin records task data,
 * requests the reward and waits for player stats; DoneRelationship and DoneRP turn the stat
 * changes into XP and RP gains, and TeleportToPosition then loads the layout. SerializeFrom builds
 * the queues from Script tags while the package prefab may load in either order. The flags
 * mFinishedLoading and mPackageDidNotGetLoadedOnTime make ProcessQueue start once both parts are
 * ready, and mProcessedQueue keeps it from starting twice. CameraReset places the player when
 * TransitionManager signals it, while Finish and Close restore the game and reset the state for
 * the next sequence.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RewardSequenceManager
{
    private static RewardSequenceManager mRewardSequeneceManager;
	/// <summary>
	/// Filled from Script tags in SerializeFrom, emptied by StopSequence and Close; isActive
	/// depends on its count.
	/// </summary>
	private List<QueueableObject> mRewardQueueableList = new List<QueueableObject>();
	private string mPlayerSpawn;

	public delegate bool OnFinishCallback();

	/// <summary>
	/// Read by RewardSequenceBaseObject.Begin; while true, steps tagged "xpLevelUp",
	/// "xpLevelUp&amp;NoAssets" or "xpLevelUp&amp;Assets" are skipped.
	/// </summary>
	public bool skipNextQueueableBaseXP = true;
	public bool skipNextQueueableBaseRP = true;
	public bool hasLevelUpAssets = false;
	public float levelUpLength = 2.0f;
	public GameObject package;
	public int cullingMask;
	public Vector3 mInitialPos;
	public Quaternion mInitialRot;
	public Dictionary<string, string> rewardVariables = new Dictionary<string, string>();
	public string lastMiniGameType;
	/// <summary>
	/// Negative infinity acts as the "no hit yet" marker, so any terrain hit is higher; CameraReset
	/// restores it after each use.
	/// </summary>
	public Vector3 YPos = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
	/// <summary>
	/// DoneRelationship replaces this with the current experience minus its old value, so it equals
	/// the XP gained only if it held the experience from before the reward.
	/// </summary>
	public int xpRewardGiven;
	/// <summary>
	/// In DoneRP, a negative value means the whole AwardRP counts as given.
	/// </summary>
	public int rpRewardGiven;
	public int rpLevel;
	public int xpLevel;
	public string layout = "UI/Layouts/RewardSequence_Layout.txt";
	public FreePlayModeManager.RewardState rewardState;
	public GSFOID NPCOID;
	public static string skillName = string.Empty;
	
	private OnFinishCallback mOnFinishCallback;
	private bool mProcessedQueue = false;
	private bool mFinishedLoading = false;
	private bool mPackageDidNotGetLoadedOnTime = false;
	private bool mCleanUp;
	private bool mStarting;
	public bool mStopped;
	public RewardSequenceBaseObject mCurrentQueableObject = null;

	public OnFinishCallback onFinishCallback
	{
		get { return mOnFinishCallback; }
		set { mOnFinishCallback = value; }
	}

	public bool isActive
	{
		// True from Begin until the layout is parsed, and afterwards for as long as queues remain.
		get { return mStarting || mRewardQueueableList.Count > 0; }
	}

	public UnityEngine.Camera camera
	{
		get 
		{ 
			UnityEngine.Camera mCamera = null;
			
			// Returns the first Camera under the package, inactive ones included, or null when
			// there is no package or camera.
			if (package != null)
			{
				Camera[] cams = package.GetComponentsInChildren<Camera>(true);
				if (cams.Length > 0) 
				{ 
					mCamera = cams[0];
				}
			}

			return mCamera;
		}
	}

	public static RewardSequenceManager Instance
	{
		get
		{
			if (mRewardSequeneceManager == null)
				mRewardSequeneceManager = new RewardSequenceManager();

			return mRewardSequeneceManager;
		} 
	}

	public void StopSequence()
	{
		// Each pass drains one queue, calling Stop on its objects in order, then removes it and
		// restarts the scan. Example: queues of 3 and 1 objects give two removal passes, and a
		// third pass finds the list empty and exits.
		if(mRewardQueueableList.Count > 0)
		{
			mStopped = true;

			bool foundEmptyQueue = true;
			while(foundEmptyQueue)
			{
				foundEmptyQueue = false;
				for(int i = 0; i < mRewardQueueableList.Count; i++)
				{
					RewardQueueableBase baseQueue = (RewardQueueableBase)mRewardQueueableList[i];
					bool looping = false;
					while(!looping)
					{
						if(baseQueue.mListObjects.Count == 0)
						{
							looping = true;
						}
						else
						{
							RewardSequenceBaseObject obj = (RewardSequenceBaseObject)baseQueue.mListObjects[0];
							obj.Stop();
							baseQueue.mListObjects.Remove(baseQueue.mListObjects[0]);
						}
					}
				
					if(baseQueue.mListObjects.Count == 0)
					{
						mRewardQueueableList.Remove(baseQueue);
						foundEmptyQueue = true;
						break;
					}
				}
			}

			// The running object is stopped as well, so it gets Stop twice if it was still in a
			// queue.
			if (mCurrentQueableObject != null)
			{
				mCurrentQueableObject.Stop();
			}
			
			// Clear layout objects
			TransitionManager.Instance.CleanUp();
			
			// mStopped is true here, so without a finish callback Finish treats the result as true
			// and does not start the multiplayer sequence.
			Finish();
		}
		// Cleared even when no queue existed, so a stop during loading also makes isActive false.
		mStarting = false;
	}

	public void Begin()
	{
		NPCOID = TaskController.Instance.viewingTask.NpcController.currentNpc;
		skillName = TaskController.Instance.viewingTask.NpcController.skillName;
		RewardSequenceAsyncManager.Instance.task = TaskController.Instance.viewingTask.Id;

		if(!string.IsNullOrEmpty(TaskController.Instance.viewingTask.CustomRewardSequence))
			RewardSequenceAsyncManager.Instance.layout = TaskController.Instance.viewingTask.CustomRewardSequence;

		// The levels are captured before the reward is applied.
		rpLevel = NPCManager.Instance.listRelationships[Instance.NPCOID].level;
		xpLevel = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);

		MessageDialogManager.Instance.ClearQueue();
		MessageDialogManager.Instance.suppressMessages = true;

		lastMiniGameType = MiniGameManager.Instance != null && MiniGameManager.Instance.miniGameState != null ? MiniGameManager.Instance.miniGameState.GetType().Name : string.Empty;

		int value = 0;
		if (TaskController.Instance.viewingTask != null)
			value = TaskController.Instance.viewingTask.AwardXp;

		rewardState = FreePlayModeManager.Instance.GetRewardState(value);
		
		SetProgressMeterLevels();
		ProgressMeter.PreprocessMeters();

		// The listener is added before Reward is called so that a GetPlayerStats notification
		// raised during Reward reaches DoneRelationship.
		NotificationService<bool>.AddListener("GetPlayerStats", DoneRelationship);
		TaskController.Instance.currentPlayerTask.DetachTaskObject ();
		TaskController.Instance.Reward(null, TaskController.Instance.currentTask);
		HUDManager.Instance.SetSubscribeBtnVisibility(false);

		TimeLine tmpTimeLine = new TimeLine("TeleportationSmoke");
		// At time 0: blocks input, shows smoke at the player's position, and clears the Avatar
		// layer bit from the main camera's culling mask so avatars are not drawn.
		tmpTimeLine.Add(0f, new TimeLineAction((TimeLineAction a) => {PlayerController.ignoreInput = true; TeleportationSmoke.Instance.Display(PlayerController.Instance.transform.position); (CameraController.Instance.GetComponent<Camera>()).cullingMask &= ~(1 << RaycastLayer.Avatar); }));
		tmpTimeLine.Start();

		mStarting = true;
	}

	/// <summary>
	/// Checks once per second, with no retry limit, for an NPCController whose currentNpc matches.
	/// On a match it attaches that controller to the current task and runs Begin. Each timeline
	/// name includes Time.time so that the names differ.
	/// </summary>
	public void WaitForNPC(GSFOID npcId)
	{
		TimeLine tmpTimer = new TimeLine("WaitForNPC-" + Time.time);
		tmpTimer.Add(1f, new TimeLineAction((TimeLineAction a) =>
		{
			NPCController[] objs = UnityEngine.Object.FindObjectsOfType(typeof(NPCController)) as NPCController[];
			bool found = false;
			foreach(NPCController cont in objs)
			{
				if(cont.currentNpc == npcId)
				{
					TaskController.Instance.currentTask.NpcController = cont;
					Begin();
					found = true;
					break;
				}
			}

			if(!found)
				WaitForNPC(npcId);

		}));
		tmpTimer.Start();
	}

	public void SetProgressMeterLevels()
	{
		// Prefers ProgressMeter.mRelation and otherwise asks the current task's NPC. A level of 0
		// is written back as 1 on that relationship object, so a new relationship shows level 1.
		NPCManager.NPCRelationship levelMax = ProgressMeter.mRelation;
		if (TaskController.Instance.currentTask != null && levelMax == null)
		{
			levelMax = TaskController.Instance.currentTask.NpcController.GetLevelPoints();
		}

		if (levelMax != null)
		{
			if (levelMax.level == 0)
				levelMax.level = 1;

			RewardSequenceObjectProgressMeter.levelRP = levelMax.level;
		}

		RewardSequenceObjectProgressMeter.levelXP = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
	}

	void DoneRelationship(bool rel)
	{
		NotificationService<bool>.RemoveListener("GetPlayerStats", DoneRelationship);

		xpRewardGiven = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.EXPERIENCE) - xpRewardGiven;

		NotificationService<List<GSFNpcRelationship>>.AddListener("NPCRelationshipsEvent", DoneRP);
		NPCManager.Instance.GetNPCRelationships(null);
	}

	void DoneRP(List<GSFNpcRelationship> rel)
	{
		NotificationService<List<GSFNpcRelationship>>.RemoveListener("NPCRelationshipsEvent", DoneRP);

		// Example: old value 40, current points 55, AwardRP 20 gives min(15, 20) = 15. If the
		// relationship's max is not above the old value, the gain is 0.
		if(rpRewardGiven >= 0)
		{
			if(NPCManager.Instance.listRelationships[TaskController.Instance.currentTask.NPCId].max > rpRewardGiven)
				rpRewardGiven = Mathf.Min((NPCManager.Instance.listRelationships[TaskController.Instance.currentTask.NPCId].points - rpRewardGiven), TaskController.Instance.currentTask.AwardRP);
			else
				rpRewardGiven = 0;
		}
		else
		{
			rpRewardGiven = TaskController.Instance.currentTask.AwardRP;
		}

		// Award values are copied to the async manager before the layout is loaded.
		RewardSequenceAsyncManager.Instance.AwardRP = TaskController.Instance.currentTask.AwardRP;
		RewardSequenceAsyncManager.Instance.AwardXP = TaskController.Instance.currentTask.AwardXp;
		RewardSequenceAsyncManager.Instance.AwardID = TaskController.Instance.currentTask.Id;

		TeleportToPosition(true);
	}
	
	void TeleportToPosition(bool success)
	{
		TimeLine tmpTimer = new TimeLine("TeleportPosition");
		
		tmpTimer.Add(0f, new TimeLineAction((TimeLineAction a) => { 
			// With no current task, a helper object waits for one and loads the layout then;
			// otherwise the layout is loaded as a TreeNode into LoadRewardSequence.
			if (TaskController.Instance.currentTask == null)
			{
				GameObject autoDestroy = new GameObject("RewardSequenceAutoDestroy");
				autoDestroy.AddComponent<RewardSequenceMonoAutoDestroy>();
			}
			else
			{
				DownloadManager.LoadAsset(layout, LoadRewardSequence, typeof(TreeNode));
			} }));

        tmpTimer.Start();
	}


	public void LoadRewardSequence(string path, object treeNode, object param)
	{
		SerializeFrom((TreeNode)treeNode);
	}

	/// <summary>
	/// Script tags become queues and PlayerSpawn names the spawn transform for CameraReset. A
	/// Package tag loads the prefab only when none exists; an existing package is just repositioned
	/// and marked to process right away.
	/// </summary>
	void SerializeFrom(TreeNode treeNode)
	{
		bool callback = false;
		
		if(treeNode.hasChildren)
		{
			foreach (TreeNode item in treeNode.children)
			{
				if(item.TagIs("Script"))
				{
					mRewardQueueableList.Add(new RewardQueueableBase(item));
				}
				else if(item.TagIs("Package"))
				{
					if(package == null)
					{
						string path = item.AsString();
						// Tries Resources first; a miss falls back to an asynchronous download.
						UnityEngine.Object go = Resources.Load(path, typeof(GameObject));
						
						if (go == null)
						{
							DownloadManager.LoadAsset(path, LoadRewardPackage, typeof(GameObject));
						}
						else
						{
							LoadRewardPackage(path, go, null);
						}
					}
					else
					{
						SetInitialValues();
						callback = true;
					}
				}
				else if(item.TagIs("PlayerSpawn"))
				{
					mPlayerSpawn = item.AsString();
				}
			}

			// Tells a package load that finishes later that the queues are ready to process.
			mFinishedLoading = true;
            HUDManager.Instance.SetMultiPlayerQuestVisibility(true);
			// Only the final queue is flagged as last in the queue.
			mRewardQueueableList[mRewardQueueableList.Count - 1].lastInQueue = true;

			// mPackageDidNotGetLoadedOnTime is set when the package finished first. Example: a
			// Resources hit runs LoadRewardPackage inside the loop while mFinishedLoading is
			// false, so processing happens here. After a download, LoadRewardPackage processes the
			// queue itself.
			if(callback || mPackageDidNotGetLoadedOnTime)
				ProcessQueue();
		}

		// Cleared even when the node had no children.
		mStarting = false;
	}

	private void SetInitialValues()
	{	
		if (package == null)
			return;
		
		// The first camera's local pose is saved so that Close can restore it.
		Camera[] cams = package.GetComponentsInChildren<Camera>(true);

		Camera mCamera = null;
		if (cams.Length > 0) 
		{ 
			mCamera = cams[0];
		}

		mInitialPos = mCamera.transform.localPosition;

		mInitialRot = mCamera.transform.localRotation;

		package.SetActiveRecursively(false);
		package.SetActive(true);
		package.transform.FindChild("Camera").gameObject.SetActive(true);

		// The task's partner NPC takes precedence over the task's NPC. That NPC's rotation is
		// reset to its initial location before the package copies its position and rotation.
		if (TaskController.Instance.currentTask.npcPartner != null)
		{
			TaskController.Instance.currentTask.npcPartner.gameObject.transform.rotation = TaskController.Instance.currentTask.npcPartner.initialLocation.transform.rotation;
			
			package.transform.position = TaskController.Instance.currentTask.npcPartner.gameObject.transform.position;
			package.transform.rotation = TaskController.Instance.currentTask.npcPartner.gameObject.transform.rotation;
		}
		else
		{
			TaskController.Instance.currentTask.NpcController.gameObject.transform.rotation = TaskController.Instance.currentTask.NpcController.initialLocation.transform.rotation;

			package.transform.position = TaskController.Instance.currentTask.NpcController.gameObject.transform.position;
			package.transform.rotation = TaskController.Instance.currentTask.NpcController.gameObject.transform.rotation;
		}
	}

	void ProcessQueue()
	{
		// Reset only by Close, so it runs once per sequence.
		if(mProcessedQueue)
			return;
		
		mProcessedQueue = true;
		// The camera listener must be in place before TransitionManager starts the queue, whose
		// steps can raise ResetRewardSequenceCamera.
		NotificationService<bool>.AddListener("ResetRewardSequenceCamera", CameraReset);
		TransitionManager.Instance.ProcessQueue(mRewardQueueableList, "RewardSequenceManager" + TaskController.Instance.currentTask.Id);
	}
	
	void LoadRewardPackage(string path, object go, object param)
	{
		// Reuses a scene object with the prefab's name or its "(Clone)" name, so repeated loads
		// share one instance.
		GameObject existing = GameObject.Find((go as GameObject).name) ?? GameObject.Find((go as GameObject).name + "(Clone)");
		if(existing != null)
		{
			package = existing;
		}
		else
		{
			package = GameObject.Instantiate(go as GameObject);
		}
		SetInitialValues();
	
		// Processes the queue now only if the layout is already parsed; otherwise it leaves a flag
		// for SerializeFrom.
		if(mFinishedLoading)
			ProcessQueue();
		else
			mPackageDidNotGetLoadedOnTime = true;
	}

	public void CameraReset(bool reset)
	{
		// Acts as a one-shot listener and removes itself first.
		NotificationService<bool>.RemoveListener("ResetRewardSequenceCamera", CameraReset);
		if (package == null)
			return;

		Transform[] trans = package.GetComponentsInChildren<Transform>(true);
		Transform mTransform = null;

		if (trans.Length > 0) 
		{
			// If several transforms share the mPlayerSpawn name, the last one found wins.
			foreach (Transform t in trans)
			{
				if (t.gameObject.name.Equals(mPlayerSpawn))
				{
					mTransform = t;
				}
			}
		}	

		if (ResolutionManager.Instance.playerNames)
		{
			EntityName.ShowAll = false;	
		}
		NPCName.ShowAll = false;
		
		MiniGameManager.Instance.Destroy();
		
		PlayerController.Instance.position = mTransform.position;
		
		PlayerController.Instance.rotation = mTransform.rotation;
		PlayerController.Instance.gameObject.GetComponent<Rigidbody>().position = mTransform.position;
		if (!PlayerController.Instance.gameObject.GetComponent<Rigidbody>().isKinematic)
		{
			PlayerController.Instance.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}

		// Set player on the ground
		Ray ray = new Ray(mTransform.position + Vector3.up * 2.0f, Vector3.down);
		RaycastHit[] hits = Physics.RaycastAll(ray, 4.0f, 1 << RaycastLayer.Terrain);

		RaycastHit? terrainHit = null;
		foreach (RaycastHit hit in hits)
		{
			if(hit.point.y > YPos.y)
			{
				terrainHit = hit;
				YPos = new Vector3(mTransform.position.x, terrainHit.Value.point.y, mTransform.position.z);
			}
		}



		if (terrainHit.HasValue)
		{
			// The angle is between the directions from the package to the spawn and to the ground
			// point. It is negative when the ground lies below the spawn and is converted to
			// radians for RotateAroundLocal.
			float deltaAngle = Vector3.Angle((((mTransform.position - package.transform.position).normalized)), ((YPos - package.transform.position).normalized)) * ((YPos.y < mTransform.position.y) ? -1 : 1);
			
			if(TaskController.Instance.currentTask != null && TaskController.Instance.currentTask.NpcController.GetComponent<BoxCollider>() == null)
				package.transform.RotateAroundLocal(-package.transform.forward, Mathf.Deg2Rad * deltaAngle);
			
			PlayerController.Instance.position = YPos;
			PlayerController.Instance.gameObject.GetComponent<Rigidbody>().position = YPos;
		}	
		
		// Restores the marker so that the next call compares against fresh hits.
		YPos = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);

		LDScriptManager.Instance.RewardSequenceBGMPlaying = true;
		SoundManager.Instance.Play(SoundManager.Instance.GetClip("BGM_reward_music"), SoundManager.VolumeSource.Music, true);
	}

	/// <summary>
	/// Restores the package camera and package activation, then clears the queues and every loading
	/// flag so that a new sequence can start from Begin.
	/// </summary>
	public void Close()
	{			
		if (package == null)
			return;

		Camera[] cams = package.GetComponentsInChildren<Camera>(true);
		Camera mCamera = null;
		if (cams.Length > 0) 
		{ 
			mCamera = cams[0];
		}

		mCamera.transform.localPosition = mInitialPos;
		mCamera.transform.localRotation = mInitialRot;
			
		MonoBehaviour.Destroy(mCamera.gameObject.GetComponent<RewardSequenceMonoAnim>());

		package.SetActiveRecursively(false);
		package.SetActive(true);
		package.transform.FindChild("Camera").gameObject.SetActive(true);
		
		mRewardQueueableList.Clear();

		mStarting = false;
		PlayerController.DontDestroy = false;
		mProcessedQueue = false;
		mFinishedLoading = false;
		mPackageDidNotGetLoadedOnTime = false;
		mCurrentQueableObject = null;

		// Find returns one object at a time. DestroyImmediate removes it before the next Find, so
		// the loop ends once no "AnimObject" is left.
		for(GameObject go = GameObject.Find("AnimObject"); go != null; go = GameObject.Find("AnimObject")) 
			GameObject.DestroyImmediate(go);

		rewardVariables = new Dictionary<string, string>();
	}
	
	/// <summary>
	/// Restores dialogs, name labels, pause and input, and calls Close. The subscribe button stays
	/// hidden while the NPC shop menu is visible.
	/// </summary>
	public void Finish()
	{
		MessageDialogManager.Instance.suppressMessages = false;
	
		if (ResolutionManager.Instance.playerNames)
		{
			EntityName.ShowAll = true;	
		}
		NPCName.ShowAll = true;
		
		Close();
		// Game stuff
		PlayerController.isPaused = false;
		PlayerController.IsUIPaused = false;
		PlayerController.ignoreInput = false;
		
		MiniGameManager.Instance.PausedByButton = false;
		if(!HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.NPCShop))
		{
			HUDManager.Instance.SetSubscribeBtnVisibility(true);
		}
		else 
		{
			HUDManager.Instance.SetSubscribeBtnVisibility(false);
		}

		MiniGameManager.Instance.UnpauseGame();

		if (ZoneManager.Instance.currentZone != null)
			BuildingManager.Instance.LoadBuildings();

		UIManager.Instance.RemoveSkin("UI/Skins/Radial_Meter_Texture.txt");

		// CleanUp sets mCleanUp to skip this block. The finish callback is one-shot and its result
		// replaces mStopped. True shows the HUD middle bar, and false starts the multiplayer
		// sequence for the stored task.
		if(!mCleanUp)
		{
			bool result = mStopped;
			
			if(mOnFinishCallback != null)
			{
				result = mOnFinishCallback();
				mOnFinishCallback = null;
			}

			if(result)
			{
				UIWidget HUD = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");

				if(HUD != null)
				{
					UIWidget bar = HUD.FindWidget("MiddleBar Wrapper");

					if(bar != null)
						bar.visible = true;
				}
			}
			else 
			{
				RewardSequenceAsyncManager.Instance.InitializeMultiplayerRewardSequence(RewardSequenceAsyncManager.Instance.task);
				RewardSequenceAsyncManager.Instance.Begin(true);
			}
		}

		// Cleared only after the callback result has been used.
		mStopped = false;
	}
	
	public void CleanUp()
	{
		mCleanUp = true;
		Finish();
		
		// Set the default layout
		layout = "UI/Layouts/RewardSequence_Layout.txt";
		// mCleanUp is true only for the duration of Finish.
		mCleanUp = false;
	}
}
