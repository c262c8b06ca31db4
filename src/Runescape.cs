/*
 * Runs one client's side of a timed multiplayer round in which nix items spawn at a fixed interval
 * and players can be cursed. Start builds the quest's sync objects and reads the nix item id, nix
 * interval and curse duration from the quest JSON. StartGame then arms a timer, and each Update
 * spawns the next nix once the timer reaches the next step and publishes the elapsed time. The
 * local player's curse is handled in ParticipantStateChange, and other players' curses arrive
 * through OnSyncPlayerAction. Once the state turns Ended, Update adds the end flag quest item a
 * single time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Runescape : MonoBehaviour, IMultiplayerGameLogic
{
	private MultiplayerQuest mQuest;
	private Dictionary<GSFOID, Queue<float>> mSequencedSpawns = new Dictionary<GSFOID, Queue<float>>();
	private List<GSFOID> mCollectableIds = new List<GSFOID>();
	private int mTier;

	private Timer mGameTimer;
	private MultiplayerGameState mGameState;
	private GSFOID mNixItemId;
	private GameObject mCursedPlayerEffectsGO;

	// Timer logic for nix spawns
	private float mTimeRef;
	/// <summary>
	/// Counts the nix spawns so far; it is kept as a float and multiplied by mNixFrequency in
	/// Update.
	/// </summary>
	private float mNixIndex;
	private float mNixFrequency;
	/// <summary>
	/// Read from Unfreeze_Time and given to each CursedZing added to the local player.
	/// </summary>
	private float mCurseDuration;
	/// <summary>
	/// Guards Update so the end flag item is added only once after the state becomes Ended.
	/// </summary>
	private bool mEndFlagCollected;
	/// <summary>
	/// Lets only the first start flag collection send MultiplayerStartFlag.
	/// </summary>
	private bool mStartFlagCollected;

	public MultiplayerQuest quest
	{
		get { return mQuest; }
		set { mQuest = value; }
	}

	public int tier
	{
		get { return mTier; }
		set { mTier = value; }
	}

	public Dictionary<GSFOID, Queue<float>> sequencedSpawns
	{
		get { return mSequencedSpawns; }
		set { mSequencedSpawns = value; }
	}

	public List<GSFOID> collectableIds
	{
		get { return mCollectableIds; }
		set { mCollectableIds = value; }
	}

	private void Start()
	{
		PlatformCache.BuildPlatformCache();

		quest.CreateSyncObjects();

		Debug.Log ("GAME LENGTH - " + quest.gameLengthInMs);
		foreach (GSFSynchronizableObject syncObj in quest.syncObjects) {
			Debug.Log("PASSING IN UNIQUE NAME --- " + syncObj.uniqueName);
		}
		Debug.Log ("ManageSynchronizedObjects: " + quest.playerQuestId + ", " 
			+ quest.template.oid + ", " 
			+ quest.parentLocationId);
		
		// Runs after CreateSyncObjects, so the list passed here holds the objects just created.
		QuestManager.Instance.ManageSynchronizedObjects(quest.playerQuestId, quest.template.oid, quest.parentLocationId, 
			quest.syncObjects, 1, null, null);
		
		var itemTreeNode = mQuest.jsonData.FindChild("Nix_Item_Id");
		if (itemTreeNode == null)
		{
			Debugger.LogError("Nix item missing in quest JSON.");
		}
		else
		{
			// The JSON holds the id as a string; long.Parse throws if it is not numeric.
			mNixItemId = new GSFOID(long.Parse(itemTreeNode.AsString()));
			Debug.LogError("NIX ID:  " + mNixItemId);
		}

		// If Nix_Frequency is missing, mNixFrequency stays 0, so every step equals mTimeRef and a
		// nix spawns on every frame once the game has started.
		var configTreeNode = mQuest.jsonData.FindChild("Nix_Frequency");
        if (configTreeNode == null)
        {
            Debugger.LogError("Robot config not found in quest JSON.");
        }
        else
        {
			mNixFrequency = configTreeNode.AsFloat();
        }

		mCurseDuration = mQuest.jsonData.FindChild("Unfreeze_Time").AsFloat();
	}

	private void Update()
	{
		if (mGameState == MultiplayerGameState.Started)
		{

			// The next spawn is due at mTimeRef plus one interval per nix already spawned. With
			// mTimeRef 0 and frequency 10, spawns happen at 0, 10, 20 and so on. Only one spawn
			// happens per frame, so a step that falls behind catches up over several frames.
			var nextTimeStep = mTimeRef + mNixIndex * mNixFrequency;
			if (mGameTimer.Time >= nextTimeStep)
			{
				SpawnNix();
			}

			EventReceiver.TriggerEvent("QuestTimerAmount", ((int)mGameTimer.Time).ToString());
		}
		else if (mGameState == MultiplayerGameState.Ended && !mEndFlagCollected)
		{
			Debugger.Log("Add End Flag");
			AddQuestItem(quest.endFlagId);
			mEndFlagCollected = true;
		}
	}

	public void StartGame()
	{
		// The reading taken after arming becomes mTimeRef, so steps are measured from the start of
		// the game; with mNixIndex still 0, the first nix is due at once.
		mGameTimer = new Timer(0, 1000, System.DateTime.Now);
		mGameTimer.Arm();

		mTimeRef = mGameTimer.Time; 

		mGameState = MultiplayerGameState.Started;
		EventReceiver.TriggerEvent("QuestTimerAmount", 0.ToString());
	}

	public void EndGame()
	{
		mGameState = MultiplayerGameState.Ended;
	}

	public void AbortGame()
	{
		mGameState = MultiplayerGameState.Aborted;
	}

	public void OnPlayerTeleport()
	{
		// either they weren't frozen and it doesn't do much or they were frozen and it frees them
		UncurseAbility.UncurseSelf(true);
	}

	public void ParticipantStateChange(GSFOID playerId, ParticipantState state)
	{
		switch (state)
		{
			case ParticipantState.Nixed:
			{
				Debug.LogError ("RuneEscape::ParticipantStateChange");

				// Only the local player is handled. A CursedZing is added on every Nixed change,
				// but the effects are built only when neither mCursedPlayerEffectsGO nor a
				// PlayerCursedEffects child exists. A missing Cursed asset returns after the
				// CursedZing is already added.
				if (playerId == ClientManager.Instance.player.oid) {
					Debug.LogError ("RuneEscape::Adding cursed zing with curse time = " + mCurseDuration);
					CursedZing newZing = PlayerController.Instance.gameObject.AddComponent<CursedZing>();
					newZing.curseTime = mCurseDuration;

					if (mCursedPlayerEffectsGO == null && playerId == ClientManager.Instance.player.oid) {
						Transform currentTransform = PlayerController.Instance.transform.FindChild("PlayerCursedEffects");
						if (currentTransform == null) {

							if (!quest.questAssets.ContainsKey("Cursed")) {
								Debugger.LogError("Curse asset not loaded!");
								return;
							}

							//if frozen FX not present, instantiate
							GameObject tempGameObject = Object.Instantiate(quest.questAssets["Cursed"]);
							Transform eyeEmitter = tempGameObject.transform.FindChild("ZombieZing_Eyes");
							
							if(eyeEmitter != null) {
								// The eye emitter moves onto the head bone and its local values
								// are zeroed. The rest of the effect stays on the player root.
								eyeEmitter.parent = AvatarManager.FindTransformInChildren(PlayerController.Instance.transform, "BONChead");
								eyeEmitter.transform.localRotation		= new Quaternion(0f, 0f, 0f, 0f);
								eyeEmitter.transform.localPosition 		= new Vector3(0f, 0f, 0f);
							}
							
							tempGameObject.name = "PlayerCursedEffects";
							tempGameObject.transform.parent = PlayerController.Instance.transform;
							tempGameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
							mCursedPlayerEffectsGO = tempGameObject;

							var particleSystems = tempGameObject.gameObject.GetComponentsInChildren<ParticleSystem>();
							foreach (ParticleSystem pSystem in particleSystems)
							{
								Debug.LogError ("playing particle effects on playerCursedEffects on RuneEscape");
								pSystem.Simulate(0f);
								pSystem.Play();
							}

						}
					}
				}
			}
			
			break;
		}
	}

	public void QuestItemCollected(Notification notification)
	{
		// An end flag collection switches the state to Ended through EndGame.
		if (notification.objectId2.Equals(quest.startFlagId) && !mStartFlagCollected)
		{
			mStartFlagCollected = true;
			NotificationService<bool>.Notify("MultiplayerStartFlag", true);
		}
		else if (notification.objectId2.Equals(quest.endFlagId))
		{
			EndGame();
		}
	}
	
	public void ObjectStateChange(GSFChangeObjectNotify.GSFRequest notificationRequest)
	{
		// ignore
	}
	
	public void QuestFailed(Notification notification)
	{
		// ignore
	}

	public void QuestComplete(GSFCompleteQuestSvc.GSFResponse response, GSFCompleteQuestSvc.GSFRequest request)
	{
		DownloadManager.LoadAsset("UI/Layouts/TeamAdventure_WinLose_Layout.txt", RunesEscapeRewardLoaded, typeof(TreeNode));
	}
	
	private void RunesEscapeRewardLoaded(string path, object treenode, object param)
	{
		UIManager.Instance.SerializeFrom(treenode as TreeNode);
	}

	public void OnSyncPlayerAction(GSFPlayerActionNotify.GSFRequest request)
	{
		string actionType = SyncManager.ToActionNotifyString((SyncManager.ActionNotifyType)request.actionType);
		switch (actionType)
		{
		case "Freeze":
		{
			if (!quest.questAssets.ContainsKey("Cursed"))
			{
				Debugger.LogError("Cursed asset not loaded!");
				return;
			}
			
			// An unknown player ends the handling without marking anyone Nixed.
			GameObject playerGO = PlayerInstancesManager.Instance.GetSyncPlayer(request.pid.ToLong());
			if (playerGO == null)
				return;

			// Effects are instantiated only when the player does not already carry them.
			SyncMoveController syncMoveController = playerGO.GetComponent<SyncMoveController>();
			Transform currentTransform = syncMoveController.transform.FindChild("PlayerFrozenEffects");
			if (currentTransform == null)
			{
				GameObject tempGameObject = Object.Instantiate(quest.questAssets["Cursed"]);
				tempGameObject.name = "PlayerFrozenEffects";

				Transform eyeEmitter = tempGameObject.transform.FindChild("ZombieZing_Eyes");
				if(eyeEmitter != null)
				{
					eyeEmitter.parent = AvatarManager.FindTransformInChildren(playerGO.transform, "BONChead");
					eyeEmitter.transform.localRotation		= new Quaternion(0f, 0f, 0f, 0f);
					eyeEmitter.transform.localPosition 		= new Vector3(0f, 0f, 0f);
				}

				tempGameObject.transform.parent = syncMoveController.transform;
				tempGameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
			
			// Only the first Animation whose name contains playerAnimation cross-fades into the
			// uncurse animation, on layer 9.
			Animation[] animations = playerGO.GetComponentsInChildren<Animation>();
			foreach (Animation anim in animations)
			{
				if (anim.name.Contains("playerAnimation"))
				{
					if (anim[UncurseAbility.sAnimationName] != null) {
						anim[UncurseAbility.sAnimationName].layer = 9;
					}
					anim.CrossFade(UncurseAbility.sAnimationName);
					break;
				}
			}
			
			if (quest.participants.ContainsKey(request.pid))
			{
				quest.participants[request.pid].ChangeState(ParticipantState.Nixed, quest);
			}
			
			break;
		}
		case "UnFreeze":
		{
			UncurseAbility.UncursePlayer(request.pid);


			break;
		}
		case "UnFreezeSuggestion":
		{
			// A suggestion applies only when it targets the local player and that player is Nixed.
			// The lookup expects the local player to be in participants.
			if (request.targetID != ClientManager.Instance.player.oid)
				return;


			if (quest.participants[ClientManager.Instance.player.oid].participantState == ParticipantState.Nixed)
				UncurseAbility.UncurseSelf(true);
			
			break;
		}
		}
	}

	private void SpawnNix()
	{
		// Before each spawn, any point whose attached entries are all destroyed or are not
		// GameObjects has its list cleared, because a destroyed GameObject compares equal to null
		// in Unity.
		foreach (SpawnPoint sp in quest.spawnPoints[mNixItemId].Sps)
		{
			if (sp.attachedObjects.Count > 0)
			{
				bool remove = true;
				foreach (var a in sp.attachedObjects)
				{
					if (a as GameObject != null)
					{
						remove = false;
					}
				}

				if (remove)
				{
					sp.attachedObjects.Clear();															
				}
			}
		}
		quest.spawnPoints[mNixItemId].SpawnNext(quest, false);
		mNixIndex++;
	}

	private void AddQuestItem(GSFOID id)
	{
		GSFObjectPosition pos = new GSFObjectPosition();
		pos.x = 0;
		pos.y = 0;
		pos.z = 0;
		QuestManager.Instance.AddQuestItem(quest.playerQuestId, quest.template.oid, string.Empty, id, 1, string.Empty, ZoneManager.Instance.currentZone.oid, pos, null, null, string.Empty, null);
	}

	private void OnGUI()
	{
		// Appears in development builds only; the WIN button adds the end flag item directly.
		if(Debug.isDebugBuild && GUILayout.Button("WIN"))
		{
			AddQuestItem(quest.endFlagId);
		}
	}
}
