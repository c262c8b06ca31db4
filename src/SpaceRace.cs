/*
 * Runs the client side of a timed space-race round with freezing and shielded task items.
 * StartGame turns each queue of spawn times into a SequencedSpawnData entry and arms a timer
 * synced from the quest. Update then drives the timer widgets, triggers spawns as their times pass
 * and ends the round when the timer elapses. Freezes arrive as the local participant's Nixed state
 * or as synced actions for other players. While any remaining participant is Nixed, task item
 * shields stay on, except in tier 1. After the end, Update adds the end flag item and disables the
 * component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpaceRace : MonoBehaviour, IMultiplayerGameLogic
{
	private MultiplayerQuest mQuest;
	/// <summary>
	/// Holds the spawn-time queues for each spawn id. StartGame shares each queue with a
	/// SequencedSpawnData entry, so the queues are drained as spawns occur.
	/// </summary>
	private Dictionary<GSFOID, Queue<float>> mSequencedSpawns = new Dictionary<GSFOID, Queue<float>>();
	private Dictionary<GSFOID, SequencedSpawnData> mSequencedSpawnData = new Dictionary<GSFOID, SequencedSpawnData>();
	private List<GSFOID> mCollectableIds = new List<GSFOID>();
	private int mTier;
	
	private Timer mGameTimer;
	private MultiplayerGameState mGameState;
	/// <summary>
	/// Set to Time.time when the round ends; Update adds the end flag on the first frame at or
	/// after it.
	/// </summary>
	private float mEndFlagCollectTime;
	private const float mEndFlagInterval = 1.0f;

	/// <summary>
	/// Per sequence: whether its next spawn time was already in the past when it was taken.
	/// </summary>
	private Dictionary<GSFOID, bool> simulateSpawnOnly = new Dictionary<GSFOID, bool>();
	private GameObject mFreezPlayerEffectsGO;

	private UIWidget mRedTimer;
	private UIWidget mBlueTimer;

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

	public void Start()
	{
		mGameState = MultiplayerGameState.Waiting;
		// Every item announced by NextItemSpawned starts unshielded; CleanUp removes this
		// listener.
		NotificationService<GameObject>.AddListener("NextItemSpawned", UnshieldTaskItem);

		UnfreezeAbility.autoUnfreezeTimer = mQuest.jsonData.FindChild("Unfreeze_Time").AsFloat();
	}

	public void StartGame()
	{
		// load up the sequenceSpawnData objects
		foreach (var kvp in mSequencedSpawns)
		{
			SequencedSpawnData data = new SequencedSpawnData();
			data.sequence = kvp.Value;
			// Each queue must hold at least one time, because Dequeue throws on an empty queue;
			// its first time becomes nextSpawnTime. Add also throws if StartGame runs twice.
			data.nextSpawnTime = kvp.Value.Dequeue();
			data.currentIndex = 0;
			mSequencedSpawnData.Add(kvp.Key, data);
		}

		mGameTimer = new Timer(quest.gameTimeSyncValueInMs, quest.gameLengthInMs, quest.gameSyncReadingTime);
		mGameTimer.Arm(); 
		// A sequence whose first time had already passed when the timer was armed is flagged, and
		// the flag goes with its first SpawnNext call.
		foreach (var kvp in mSequencedSpawnData)
			simulateSpawnOnly[kvp.Key] = kvp.Value.nextSpawnTime <= mGameTimer.Time;
		mGameState = MultiplayerGameState.Started;

		// spin up our player game objects and store a reference to them in the quest configuration
		foreach (KeyValuePair<GSFOID, QuestParticipant> kvp in mQuest.participants)
		{
			kvp.Value.playerGameObject = PlayerInstancesManager.Instance.GetSyncPlayer(kvp.Key.ToLong());
		}

		ArrowManager.Instance.Active(ArrowManager.ARROW_TYPE.SPACERACE_ARROW);
	}

	public void EndGame()
	{
		EndGamePrivate();
	}

	public void AbortGame()
	{
		mGameState = MultiplayerGameState.Aborted;
		CleanUp();
	}

	public void EndGamePrivate()
	{
		// first end was the real end
		Debugger.Log("EndGamePrivate:EndGame");
		mEndFlagCollectTime = Time.time;
		mGameState = MultiplayerGameState.Ended;
		CleanUp();
	}

	public void CleanUp()
	{
		NotificationService<GameObject>.RemoveListener("NextItemSpawned", UnshieldTaskItem);
		SyncMoveController.blob = false;
	}

	public void OnPlayerTeleport()
	{
		// do nothing for space race.
	}

	public void ParticipantStateChange(GSFOID playerId, ParticipantState state)
	{
        if (PlayerController.Instance == null)
        {
            return;
        }

		// Any Nixed change shields all task items outside tier 1. The rest of this branch applies
		// only to the local player, and its effects are created only when there is no
		// PlayerFrozenEffects child and no stored effects object.
		if (state == ParticipantState.Nixed)
		{
			if (tier != 1)
			{
				ShieldAllTaskItems(true);
			}

			if (mFreezPlayerEffectsGO == null && playerId == ClientManager.Instance.player.oid)
			{
				Transform currentTransform = PlayerController.Instance.transform.FindChild("PlayerFrozenEffects");
				if(currentTransform == null)
				{
					
					
					if (!quest.questAssets.ContainsKey("Freeze"))
					{
						Debugger.LogError("Freeze asset not loaded!");
						return;
					}
					
					//if frozen FX not present, instantiate
					GameObject tempGameObject = Object.Instantiate(quest.questAssets["Freeze"]);
					tempGameObject.name = "PlayerFrozenEffects";
					tempGameObject.transform.parent = PlayerController.Instance.transform;
					Vector3 freezeOffset = new Vector3(0,0,0);
					tempGameObject.transform.localPosition = freezeOffset;
					mFreezPlayerEffectsGO = tempGameObject;
					
					var particleSystems = tempGameObject.gameObject.GetComponentsInChildren<ParticleSystem>();
					foreach (ParticleSystem pSystem in particleSystems)
					{
						pSystem.Simulate(0f);
						pSystem.Play();
					}
					
				}
				
				// The local player is paused and stops turning, and plays the frozen sound if that
				// clip exists. An AutoUnfreeze is added, and its Unfreeze runs only when the
				// component was newly added.
				USPausePlayer.PausePlayer();
				
				// Sound - play frozen FX SFX
				PlayerController.Instance.IsTurning = false;
				
				AudioClip frozenSound = SoundManager.Instance.GetClip("SFX_space_game_frozen");
				if(frozenSound != null)
					SoundManager.Instance.Play(frozenSound, SoundManager.VolumeSource.Sounds);


				AutoUnfreeze auto = PlayerController.Instance.gameObject.GetComponent<AutoUnfreeze>();
				if (auto == null)
				{
					auto = PlayerController.Instance.gameObject.AddComponent<AutoUnfreeze>();
					auto.Unfreeze();
				}
			}
		}
		else
		{
			// For other states, shields follow the remaining players. They go on if anyone who has
			// not left is still Nixed and off if no one is; tier 1 never changes shields here.
			bool allPlaying = true;
			foreach (KeyValuePair<GSFOID, QuestParticipant> kvp in quest.participants)
			{
				if (!kvp.Value.playerLeft && kvp.Value.participantState == ParticipantState.Nixed)
				{
					allPlaying = false;
				}
			}
			
			if (allPlaying)
			{
				if (tier != 1)
				{
					ShieldAllTaskItems(false);	
				}
			}
			else
			{
				// if at least one player is still nixed then turn the shield on
				bool activateShield = false;
				foreach (KeyValuePair<GSFOID, QuestParticipant> kvp in quest.participants)
				{
					if (!kvp.Value.playerLeft && kvp.Value.participantState == ParticipantState.Nixed)
					{
						activateShield = true;
					}
				}

				if (activateShield && tier != 1)
				{
					ShieldAllTaskItems(true);
				}
			}
		}
	}
	
	public void QuestItemCollected(Notification notification)
	{
	}

	public void ObjectStateChange(GSFChangeObjectNotify.GSFRequest notificationRequest)
	{
		// not used in SR
	}
	
	public void QuestFailed(Notification notification)
	{
		// not used in SR
	}

	public void QuestComplete(GSFCompleteQuestSvc.GSFResponse response, GSFCompleteQuestSvc.GSFRequest request)
	{
		// The shared win/lose layout is built once it has loaded.
		DownloadManager.LoadAsset("UI/Layouts/TeamAdventure_WinLose_Layout.txt", CosmicCrystalsRewardLoaded, typeof(TreeNode));
	}
	
	public void OnSyncPlayerAction(GSFPlayerActionNotify.GSFRequest request)
	{
		// Actions are matched by name; names not listed do nothing.
		string actionType = SyncManager.ToActionNotifyString((SyncManager.ActionNotifyType)request.actionType);
		switch (actionType)
		{
			case "Freeze":
			{
				if (!quest.questAssets.ContainsKey("Freeze"))
				{
					Debugger.LogError("Freeze asset not loaded!");
					return;
				}
				GameObject playerGO = PlayerInstancesManager.Instance.GetSyncPlayer(request.pid.ToLong());
				if (playerGO == null)
					return;
                
				// Freeze effects are named and parented to the remote player only when it has no
				// PlayerFrozenEffects child yet.
				GameObject tempGameObject = Object.Instantiate(quest.questAssets["Freeze"]);
                
				SyncMoveController syncMoveController = playerGO.GetComponent<SyncMoveController>();
				Transform currentTransform = syncMoveController.transform.FindChild("PlayerFrozenEffects");
				if(currentTransform == null)
				{
					tempGameObject.name = "PlayerFrozenEffects";
					tempGameObject.transform.parent = syncMoveController.transform;
					Vector3 freezeOffset = new Vector3(0,0,0);
					tempGameObject.transform.localPosition = freezeOffset;
				}
                
				// Only the first Animation named playerAnimation cross-fades into the unfreeze
				// animation, on layer 9.
				Animation[] animations = playerGO.GetComponentsInChildren<Animation>();
				foreach (Animation anim in animations)
				{
					if (anim.name.Contains("playerAnimation"))
					{
						if (anim[UnfreezeAbility.sAnimationName] != null) {
							anim[UnfreezeAbility.sAnimationName].layer = 9;
						}
						anim.CrossFade(UnfreezeAbility.sAnimationName);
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
				UnfreezeAbility.UnfreezePlayer(request.pid);
				break;
			}
            case "UnFreezeSuggestion":
			{
				// A suggestion applies only to the local player, and only while that player is
				// Nixed.
				if (request.targetID != ClientManager.Instance.player.oid)
					return;
				
				if (quest.participants[ClientManager.Instance.player.oid].participantState == ParticipantState.Nixed)
					UnfreezeAbility.UnFreezeSelf(true);

				break;
			}
		}
	}

	private void Update()
	{
		// Before StartGame, once the CosmicCrystals layout exists, this shows a timer built from
		// the quest's sync values, resets the collection count and keeps the blue counter visible.
		// After StartGame, mGameTimer is set and this block is skipped.
		if (mRedTimer == null && mGameTimer == null)
		{
			UIWidget root = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
			if (root != null)
			{
				Timer timer = new Timer(quest.gameTimeSyncValueInMs, quest.gameLengthInMs, quest.gameSyncReadingTime);
				timer.Arm();
				EventReceiver.TriggerEvent("QuestTimerAmount", timer.ToString());
				EventReceiver.TriggerEvent("QuestCollectionAmount", 0.ToString());

				mRedTimer = root.FindWidget("Time Counter Alert");
				mBlueTimer = root.FindWidget("Time Counter");

                if (mRedTimer.visible)
                {
                    mRedTimer.visible = false;
                    mBlueTimer.visible = true;
                }
			}
		}

		if (mGameState == MultiplayerGameState.Started)
		{
			// drive the timer display
			EventReceiver.TriggerEvent("QuestTimerAmount", mGameTimer.ToString());

			// With less than 31 left, the red counter replaces the blue one, and at 31 or more the
			// blue returns; at 30.5 left, the red is shown.
			if (mGameTimer.TimeLeft < 31f)
			{
				// switch to red color timer
				if (mRedTimer != null && !mRedTimer.visible)
				{
					mRedTimer.visible = true;
					mBlueTimer.visible = false;
				}
			}
			else if(mRedTimer != null && mRedTimer.visible)
			{
				mBlueTimer.visible = true;
				mRedTimer.visible = false;
			}

			// spawn drawbacks if their time has come
			foreach (KeyValuePair<GSFOID, SequencedSpawnData> kvp in mSequencedSpawnData)
			{
				// Each key advances at most one step per frame. A time of -1 marks an exhausted
				// queue, and a time of 0 advances without spawning. With times 0, 5, 12, the 0 is
				// skipped, spawns fire at 5 and 12, and then the key is set to -1.
				if (kvp.Value.nextSpawnTime != -1.0f && mGameTimer.Time >= kvp.Value.nextSpawnTime)
				{
					if (kvp.Value.nextSpawnTime != 0.0f)
					{
						mQuest.spawnPoints[kvp.Key].SpawnNext(quest, simulateSpawnOnly[kvp.Key]);
					}

					mSequencedSpawnData[kvp.Key].currentIndex++;

					if (mSequencedSpawnData[kvp.Key].sequence.Count != 0 )
					{
						mSequencedSpawnData[kvp.Key].nextSpawnTime = mSequencedSpawnData[kvp.Key].sequence.Dequeue();

						// The flag records whether the newly taken time has already passed, as
						// happens when several times fall behind the timer.
						if (mSequencedSpawnData[kvp.Key].nextSpawnTime <= mGameTimer.Time)
						{
							simulateSpawnOnly[kvp.Key] = true;
						}
						else
						{
							simulateSpawnOnly[kvp.Key] = false;
						}
					}
					else
					{
						mSequencedSpawnData[kvp.Key].nextSpawnTime = -1.0f;
					}
				}
			}

			if (mGameTimer.Elapsed)
			{
				Debugger.Log("Game ended");
				EndGamePrivate();
			}
		}

		// don't sit around for the answer, get up and go
		else if (mGameState == MultiplayerGameState.Ended && Time.time >= mEndFlagCollectTime)
		{
			Debugger.Log("Add End Flag");
			GSFObjectPosition position = new GSFObjectPosition();
			position.x = 0;
			position.y = 0;
			position.z = 0;
			QuestManager.Instance.AddQuestItem(quest.playerQuestId, quest.template.oid, string.Empty, quest.endFlagId, 1, string.Empty, ZoneManager.Instance.currentZone.oid, position, null, null, string.Empty, null);
			// Disabling the component stops Update, so the end flag is added only once.
			enabled = false;
		}
	}

	private void CosmicCrystalsRewardLoaded(string path, object treenode, object param)
	{
		UIManager.Instance.SerializeFrom(treenode as TreeNode);
	}

	private void ShieldAllTaskItems(bool shield)
	{
		if (mQuest == null)
		{
			return;
		}

		// Destroyed entries compare equal to null in Unity and are skipped.
		foreach (GameObject go in mQuest.spawnedObjects)
		{
			if (go != null)
			{
				ShieldTaskItem(go, shield);
			}
		}
	}

	private void UnshieldTaskItem(GameObject taskItem)
	{
		ShieldTaskItem(taskItem, false);
	}

	private void ShieldTaskItem(GameObject taskItem, bool shield)
	{
		if (taskItem != null)
		{
			TaskCollectableItem item = taskItem.GetComponent<TaskCollectableItem>();		
			if (item != null)
			{
				// Inactive children are included, so a hidden shield can be turned back on. Only
				// SphereColliders on objects named shield under a TaskCollectableItem are toggled.
				SphereCollider[] shields = taskItem.GetComponentsInChildren<SphereCollider>(true);
				foreach(SphereCollider sCol in shields)
				{
					if (sCol.gameObject.name == "shield")
					{
						sCol.gameObject.SetActiveRecursively(shield);
					}
				}
			}
		}
	}
}
