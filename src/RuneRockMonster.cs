/*
 * Runs the client-side logic of a timed multiplayer game against the rock monster. Start reads the
 * quest JSON and precomputes a seeded stare schedule, and StartGame arms the synchronized game
 * timer and the spawn queues. Update then fires spawns, scream attacks on random unbroken mirrors
 * and stare attacks as the timer passes their times, and it adds the end flag when time runs out.
 * Mirror state changes report monster hits as quest items, enough hits by the local player also
 * end the game, and sync notifications show curse and petrify effects on remote players.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RuneRockMonster : MonoBehaviour, IMultiplayerGameLogic
{
    /// <summary>
    /// Holds the queue of spawn times for each spawn point; StartGame wraps each queue into
    /// mSequencedSpawnData, which then consumes the same queue objects.
    /// </summary>
    private Dictionary<GSFOID, Queue<float>> mSequencedSpawns = new Dictionary<GSFOID, Queue<float>>();
    private Dictionary<GSFOID, SequencedSpawnData> mSequencedSpawnData = new Dictionary<GSFOID, SequencedSpawnData>();
    private List<GSFOID> mCollectableIds = new List<GSFOID>();

    private MultiplayerQuest mQuest;
    private int mTier;
	
	private List<LDMultiStageTrigger> mMirrorList;
    private MultiplayerGameState mGameState;
    private RockMonster mRockMonster;
    private Timer mGameTimer;

    /// <summary>
    /// Three generators share one seed but each consumes its own stream: mRandom rolls stare
    /// chances, mStareRandom picks stare options and mMirrorRandom picks mirrors.
    /// </summary>
    System.Random mRandom;
    System.Random mStareRandom;
    System.Random mMirrorRandom;
	
	GameObject mCursedPlayerEffectsGO;
    GSFOID mNixItemId;
    GSFOID mRockMonsterHitId;

	private bool mEndFlagCollected = false;
	private float mCurseDuration;
	private float mStoneDuration;
	private float mScreamInterval;
	private float mStareInterval;
	private float mStareChance;
	private float mStareChancePerInterval;
	private float[] mScreamSequence;
	private StareAttack[] mStareSequence;
	/// <summary>
	/// Counts hits from the local player's own rock monster hit items; reaching mMaxMonsterHits
	/// adds the end flag.
	/// </summary>
	private int mMonsterHits;
	private int mMaxMonsterHits;
	/// <summary>
	/// mScreamIndex and mStareIndex hold the last scheduled slot already fired; StartGame sets both
	/// to -1.
	/// </summary>
	private int mScreamIndex;
	private int mStareIndex;

	/// <summary>
	/// Describes one stare slot. Slot i starts at i times mStareInterval, and attackIndex is a
	/// position in RockMonster.stareAttackOptions.
	/// </summary>
	class StareAttack
	{
		public Attacktype attackType;
		public int attackIndex;
	}
	
	enum Attacktype
	{
		stare,
		none
	}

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
    /// <summary>
    /// Records for each spawn point whether its next spawn time had already passed when it was
    /// dequeued; this is passed to SpawnNext as its second argument.
    /// </summary>
    private Dictionary<GSFOID, bool> mSimulateSpawnOnly = new Dictionary<GSFOID, bool>();
    void Start()
    {
        mGameState = MultiplayerGameState.Waiting;

        // Seeding from the quest id means a given quest always produces the same sequence of
        // rolls.
        mRandom = new System.Random((int)mQuest.playerQuestId.ObjectNumber);
        mStareRandom = new System.Random((int)mQuest.playerQuestId.ObjectNumber);
        mMirrorRandom = new System.Random((int)mQuest.playerQuestId.ObjectNumber);
        
		mRockMonster = FindObjectOfType(typeof(RockMonster)) as RockMonster;

		if (mRockMonster == null)
		    Debugger.LogError("ROCK MONSTER NOT FOUND!");

		mMirrorList = new List<LDMultiStageTrigger>();
        // Mirrors are the multi-stage triggers whose script name contains mirror in any case; only
        // these become scream targets.
        LDMultiStageTrigger[] ldmsts = FindObjectsOfType(typeof(LDMultiStageTrigger)) as LDMultiStageTrigger[];
		for(int i =0; i < ldmsts.Length; i++)
		{
			if (ldmsts[i].scriptName.ToLower().Contains("mirror"))
				mMirrorList.Add(ldmsts[i]);
		}
		
        PlatformCache.BuildPlatformCache();

		// Sync objects are created and handed to the quest manager before the JSON is read, so
		// they are registered even if the monster config below is missing.
		quest.CreateSyncObjects();
        Debug.Log("GAME LENGTH - " + quest.gameLengthInMs);
		foreach(GSFSynchronizableObject s in quest.syncObjects)
		{
        	Debug.Log("PASSING IN UNIQUE NAME --- " + s.uniqueName);
		}
        Debug.Log("ManageSynchronizedObjects: " + quest.playerQuestId + ", " + quest.template.oid + ", " + quest.parentLocationId);
        QuestManager.Instance.ManageSynchronizedObjects(quest.playerQuestId, quest.template.oid, quest.parentLocationId, quest.syncObjects, 1, null, null);

		// These durations are later copied onto the CursedZing and StoneZing components.
		mCurseDuration = mQuest.jsonData.FindChild("Unfreeze_Time").AsFloat();
		mStoneDuration = mQuest.jsonData.FindChild("Unpetrify_Time").AsFloat();
		
		TreeNode jsonRuneIds;
		
		jsonRuneIds = mQuest.jsonData.FindChild("Rock_Monster_Hit");
		if (jsonRuneIds == null)
		{
	        Debugger.LogError("Rock Monster Hit not configured in quest JSON.");
	    }
		else
		{
		    mRockMonsterHitId = new GSFOID(long.Parse(jsonRuneIds.AsString()));
			Debug.LogError("mRockMonsterHitId " + mRockMonsterHitId);
		}
		
		TreeNode jsonRobotNode = mQuest.jsonData.FindChild("Monster");
		if (jsonRobotNode == null)
		{
			Debugger.LogError("Robot config not found in quest JSON.");
			// Returning here leaves the hit limit, the scream times, the stare settings and the
			// stare schedule unset.
			return;
		}
		
		mMaxMonsterHits = jsonRobotNode.GetChild("Hits").AsInt();
		// Scream_Sequence is a comma-separated list of times compared against the game timer;
		// GetScreamIndex stops at the first entry not yet passed, so entries are read in ascending
		// order.
		string[] screamList = jsonRobotNode.GetChild("Scream_Sequence").AsString().Split(new char[]{','});
		mScreamSequence = new float[screamList.Length];
		for (int i = 0; i < screamList.Length; i++)
			mScreamSequence[i] = float.Parse(screamList[i]);
		
		mStareInterval = jsonRobotNode.GetChild("Stare_Interval").AsFloat();
		mStareChance = jsonRobotNode.GetChild("Stare_Chance").AsFloat();
		mStareChancePerInterval = jsonRobotNode.GetChild("Stare_Chance_Increase").AsFloat();
		
		// Runs last because it needs the rock monster, the scream times and the stare settings
		// read above.
		ConstructMonsterAttacks();
    }

    void Update()
    {
        if (mGameState == MultiplayerGameState.Started)
        {
            // check Game time update
            foreach (KeyValuePair<GSFOID, SequencedSpawnData> s in mSequencedSpawnData)
            {
                // A time of -1 marks an exhausted queue, and a time of 0 only advances without
                // spawning. Example: the queue 0, 10, 20 gives no spawn on the first frame, spawns
                // once the timer reaches 10 and again at 20, and then the time becomes -1.
                if (s.Value.nextSpawnTime != -1 && mGameTimer.Time >= s.Value.nextSpawnTime)
                {
                    if (s.Value.nextSpawnTime != 0)
                    {
                        quest.spawnPoints[s.Key].SpawnNext(quest, mSimulateSpawnOnly[s.Key]);
                    }

                    mSequencedSpawnData[s.Key].currentIndex++;
                    
                    if (mSequencedSpawnData[s.Key].sequence.Count != 0)
                    {
                        mSequencedSpawnData[s.Key].nextSpawnTime = mSequencedSpawnData[s.Key].sequence.Dequeue();

                        // A dequeued time that is already behind the timer sets the simulate flag
                        // for that point's next spawn.
                        if (mSequencedSpawnData[s.Key].nextSpawnTime <= mGameTimer.Time)
                        {
							mSimulateSpawnOnly[s.Key] = true;
                        }
                        else
                        {
							mSimulateSpawnOnly[s.Key] = false;
                        }
                    }
                    else
                    {
                        mSequencedSpawnData[s.Key].nextSpawnTime = -1;
                    }
                }
            }
			
			// A scream starts only when the index changes; if two scream times pass within one
			// frame, the index jumps and a single scream plays.
			int screamIndex = GetScreamIndex();
			if (screamIndex != mScreamIndex)
			{
				List<LDMultiStageTrigger> validMirrors = new List<LDMultiStageTrigger>();
				foreach (LDMultiStageTrigger mirror in mMirrorList)
				{
					// A mirror is eligible while it is at stage 0 and active. When none is left,
					// no scream starts, but the index still advances.
					if (mirror.stage == 0 && mirror.gameObject.active) validMirrors.Add(mirror);
				}
				if (validMirrors.Count > 0)
				{
                	int rand = mMirrorRandom.Next(validMirrors.Count);
					StartCoroutine(mRockMonster.ScreamAttack(validMirrors[rand]));
				}
				else
					Debugger.LogWarning("NO VALID MIRRORS LEFT TO BREAK!");
				
				mScreamIndex = screamIndex;
			}
			int stareIndex = GetStareIndex();
			// Slots set to none only advance the index; stare slots start the monster's stare at
			// the chosen option.
			if (stareIndex != mStareIndex)
			{
				if (mStareSequence[stareIndex].attackType == Attacktype.stare)
					StartCoroutine(mRockMonster.StareAttack(mStareSequence[stareIndex].attackIndex));
				
				mStareIndex = stareIndex;
			}
            
            // end the game once its duration is reached
            if (mGameTimer.Elapsed)
            {
                Debugger.Log("Game ended");
                // Ending only changes the state; the end flag is added on a later frame by the
                // branch below.
                mGameState = MultiplayerGameState.Ended;
            }
        }
        else if (mGameState == MultiplayerGameState.Ended && !mEndFlagCollected)
        {
            Debugger.Log("Add End Flag");
            GSFObjectPosition coordinates = new GSFObjectPosition();
            coordinates.x = 0;
            coordinates.y = 0;
            coordinates.z = 0;

            QuestManager.Instance.AddQuestItem(quest.playerQuestId,
                                                quest.template.oid,
                                                string.Empty,
                                                quest.endFlagId,
                                                1,
                                                string.Empty,
                                                ZoneManager.Instance.currentZone.oid,
                                                coordinates);
			mEndFlagCollected = true;
        }
    }
	
	void OnGUI()
	{
	    // Shows the raw timer value as an on-screen label once StartGame has created the timer.
	    if (mGameTimer != null)
	        GUI.Label(new Rect(Screen.width - 130, 170, 100, 50), "TIMER VALUE: " + mGameTimer.Time);
	}

    /// <summary>
    /// Must follow Start and the filling of sequencedSpawns. Each queue needs at least one time,
    /// since Dequeue on an empty queue throws, and a second call throws on the duplicate keys.
    /// </summary>
    public void StartGame()
    {
        foreach (KeyValuePair<GSFOID, Queue<float>> s in mSequencedSpawns)
        {
            SequencedSpawnData data = new SequencedSpawnData();
            data.sequence = s.Value;
            data.nextSpawnTime = s.Value.Dequeue();
            data.currentIndex = 0;

            mSequencedSpawnData.Add(s.Key, data);
        }

        mGameTimer = new Timer(quest.gameTimeSyncValueInMs, quest.gameLengthInMs, quest.gameSyncReadingTime);
        mGameTimer.Arm();
        // The flags are set after arming so that they compare against the synchronized current
        // time.
        foreach (KeyValuePair<GSFOID, SequencedSpawnData> s in mSequencedSpawnData)
            mSimulateSpawnOnly[s.Key] = s.Value.nextSpawnTime <= mGameTimer.Time;

		mMonsterHits = 0;
		// A value of -1 means no slot has fired yet, so the first time each schedule passes counts
		// as a change in Update.
		mScreamIndex = -1;
		mStareIndex = -1;

        mGameState = MultiplayerGameState.Started;
    }

    public void EndGame()
    {
        mGameState = MultiplayerGameState.Ended;
    }

    public void AbortGame()
    {
        mGameState = MultiplayerGameState.Aborted;
    }

    public void ParticipantStateChange(GSFOID playerId, ParticipantState state)
    {
        if (state == ParticipantState.Nixed)
    	{
			Debug.LogError("RuneEscape::ParticipantStateChange");
			if (playerId == ClientManager.Instance.player.oid)
			{
				Debug.LogError("RuneEscape::Adding cursed zing with curse time = " + mCurseDuration);
				CursedZing curse = PlayerController.Instance.gameObject.AddComponent<CursedZing>();
                curse.curseTime = mCurseDuration;
			
				if (mCursedPlayerEffectsGO == null && playerId == ClientManager.Instance.player.oid)
				{
					// The effect object is built only when none is cached and no child named
					// PlayerCursedEffects exists, so a repeated curse reuses it.
					Transform cursedEffects = PlayerController.Instance.transform.FindChild("PlayerCursedEffects");
					if (cursedEffects == null)
					{
						if (!quest.questAssets.ContainsKey("Cursed"))
						{
							Debugger.LogError("Curse asset not loaded!");
							return;
						}
						
						GameObject go = GameObject.Instantiate(quest.questAssets["Cursed"]);
						Transform eyes = go.transform.FindChild("ZombieZing_Eyes");
						if (eyes != null)
						{
							// The eyes move onto the head bone and are zeroed there, so they
							// follow the head rather than the effect root.
							eyes.parent = AvatarManager.FindTransformInChildren(PlayerController.Instance.transform, "BONChead");
							eyes.transform.localRotation = new Quaternion(0,0,0,0);
							eyes.transform.localPosition = new Vector3(0,0,0);
						}
						
						go.name = "PlayerCursedEffects";
						go.transform.parent = PlayerController.Instance.transform;
						go.transform.localPosition = new Vector3(0, 0, 0);
						
						mCursedPlayerEffectsGO = go;
						
						ParticleSystem[] pSys = go.gameObject.GetComponentsInChildren<ParticleSystem>();
						foreach(ParticleSystem pS in pSys)
						{
							Debug.LogError("playing particle effects on playerCursedEffects on RuneEscape");
							// Calling Simulate(0) before Play resets each particle system to its
							// start.
							pS.Simulate(0.0f);
							pS.Play();
						}
					}
				}
			}
        }
		else if (state == ParticipantState.Petrified)
		{
			if (playerId == ClientManager.Instance.player.oid)
			{
				// The local player gets the StoneOn effect and a StoneZing that runs for
				// mStoneDuration once StartTimer is called.
				GameObject go = GameObject.Instantiate(quest.questAssets["StoneOn"]);
				go.name = "PlayerPetrifyEffects";
				go.transform.parent = PlayerController.Instance.transform;
				Vector3 pos = new Vector3(0, 0, 0);
				go.transform.localPosition = pos;
				
				StoneZing stone = PlayerController.Instance.gameObject.AddComponent<StoneZing>();
				stone.stoneTime = mStoneDuration;
				stone.StartTimer();
			}
		}
    }

	public void OnPlayerTeleport()
    {
		// Teleporting clears both states: the curse through UncurseAbility, and petrification
		// through the player's StoneZing if one is present.
		UncurseAbility.UncurseSelf(true);
		
		// stop and heal petrify
		StoneZing playerStone = PlayerController.Instance.gameObject.GetComponent<StoneZing>();
		if (playerStone != null)
			playerStone.HealSelf();
	}

    public void QuestItemCollected(Notification notification)
    {
        // Only hits credited to the local player count here. Mirror breaks reach this path through
        // ObjectStateChange, which adds a hit item.
        if ((notification.objectId2 == mRockMonsterHitId) && (notification.fromPlayerId == ClientManager.Instance.player.oid))
        {
			mMonsterHits++;
    		StartCoroutine(mRockMonster.MonsterHit());
			
			// Example: with Hits set to 3, the third hit adds the end flag, and the hit animation
			// still plays on every hit.
			if (mMonsterHits >= mMaxMonsterHits)
			{
				Debugger.Log("\tAddQuestItem(endFlagId) " + Time.time);
    	        AddQuestItem(quest.endFlagId);
			}
			
        }
        else if (notification.objectId2.Equals(quest.startFlagId))
            NotificationService<bool>.Notify("MultiplayerStartFlag", true);
    }

	public void ObjectStateChange(GSFChangeObjectNotify.GSFRequest notificationRequest)
	{
				
		foreach (GSFSynchronizableObject syncO in quest.syncObjects)
		{
			// The sync object's unique name is parsed as the integer key of the multi-stage
			// trigger map; a name that is not numeric throws.
			if (syncO.instanceID == notificationRequest.instanceId)
			{
				

				LDMultiStageTrigger syncObj = null;
            	LDMultiStageTrigger.AllLDMSTs.TryGetValue(int.Parse(syncO.uniqueName), out syncObj);
				if (syncObj != null && syncObj.scriptName.ToLower().Contains("mirror"))
				{
					// A state change on a mirror becomes a rock monster hit quest item, which
					// carries the id that QuestItemCollected counts.
					AddQuestItem(mRockMonsterHitId);
				}
			}
		}
	}

    public void QuestFailed(Notification notification)
    {
    }

    public void QuestComplete(GSFCompleteQuestSvc.GSFResponse response, GSFCompleteQuestSvc.GSFRequest request)
    {
        // On completion the win/lose layout is loaded asynchronously and then applied to the UI by
        // RunesEscapeRewardLoaded.
        DownloadManager.LoadAsset("UI/Layouts/TeamAdventure_WinLose_Layout.txt", RunesEscapeRewardLoaded, typeof(TreeNode));
    }

    private void RunesEscapeRewardLoaded(string path, object treenode, object param)
    {
        UIManager.Instance.SerializeFrom(treenode as TreeNode);
    }

    public void OnSyncPlayerAction(GSFPlayerActionNotify.GSFRequest request)
    {
        // The numeric action type is mapped to a name, and the switch compares that name, so only
        // Freeze, UnFreeze, Petrify and HealPetrify have any effect.
        String action = SyncManager.ToActionNotifyString((SyncManager.ActionNotifyType)request.actionType);
		Debug.Log("RUNE GAME LOGIC SYNC ACTION: " + action);

        GameObject SynchronizedPlayer = PlayerInstancesManager.Instance.GetSyncPlayer(request.pid.ToLong());

        if (SynchronizedPlayer == null) 
		{			
			return;
		}
		
        SyncMoveController SynchronizedPlayerController = SynchronizedPlayer.GetComponent<SyncMoveController>();
		
        switch (action)
        {
            case "Freeze":
				
				if (!quest.questAssets.ContainsKey("Cursed"))
				{
					Debugger.LogError("Cursed asset not loaded!");
					return;
				}
				
				// Effects are instantiated only when the player does not already carry them.
				GameObject newObj;
				Transform frozenEffects = SynchronizedPlayerController.transform.FindChild("PlayerFrozenEffects");
				if (frozenEffects == null)
				{
					newObj = GameObject.Instantiate(quest.questAssets["Cursed"]);
					newObj.name = "PlayerFrozenEffects";
					Transform eyes = newObj.transform.FindChild("ZombieZing_Eyes");
					if (eyes != null)
					{
						eyes.parent = AvatarManager.FindTransformInChildren(SynchronizedPlayer.transform, "BONChead");
						eyes.transform.localRotation = new Quaternion(0,0,0,0);
						eyes.transform.localPosition = new Vector3(0,0,0);
					}
					newObj.transform.parent = SynchronizedPlayerController.transform;
					newObj.transform.localPosition = new Vector3(0, 0, 0);
				}

			
            	// set for the remote clients so Idle animation is not played
            	Animation[] animationArray = SynchronizedPlayer.GetComponentsInChildren<Animation>(); 
            	foreach(Animation A in animationArray)
            	{
                	if(A.name.Contains("playerAnimation"))
                	{
						if(A[UncurseAbility.sAnimationName] != null)
						{
							// Putting the uncurse animation on layer 9 lets its cross-fade take
							// precedence over lower layers; only the first animation named
							// playerAnimation is changed.
							A[UncurseAbility.sAnimationName].layer = 9;
						}
               	    	A.CrossFade(UncurseAbility.sAnimationName);
               	   	    break;
               	 	}
            	}
				
					
                // The participant state changes only if the player is in this quest's participant
                // map.
                if (quest.participants.ContainsKey(request.pid))
                    quest.participants[request.pid].ChangeState(ParticipantState.Nixed, quest); 
            
                break;

            case "UnFreeze":
                UncurseAbility.UncursePlayer(request.pid);

                break;
            case "Petrify":
				
				// A missing StoneOn asset stops the action before any effect, animation or state
				// change.
				if (!quest.questAssets.ContainsKey("StoneOn"))
				{
					Debugger.LogError("Petrify asset not loaded!");
					return;
				}
				
				newObj = GameObject.Instantiate(quest.questAssets["StoneOn"]);
				
				Transform petrifyEffects = SynchronizedPlayerController.transform.FindChild("PlayerPetrifyEffects");
				if (petrifyEffects == null)
				{
					newObj.name = "PlayerPetrifyEffects";
					newObj.transform.parent = SynchronizedPlayerController.transform;
					Vector3 pos = new Vector3(0, 0, 0);
					newObj.transform.localPosition = pos;
				}
				
				// set for the remote clients so Idle animation is not played
				Animation[] animationArrayPetrify = SynchronizedPlayer.GetComponentsInChildren<Animation>(); 
				foreach(Animation A in animationArrayPetrify)
				{
					if(A.name.Contains("playerAnimation"))
					{
						if(A[StoneZing.animationName] != null)
						{
							// As with Freeze, layer 9 makes the stone pose take precedence;
							// HealPetrify later drops it back to layer 1.
							A[StoneZing.animationName].layer = 9;
						}
						A.CrossFade(StoneZing.animationName);
						break;
		            }
		        }
			
				if (quest.participants.ContainsKey(request.pid))
					quest.participants[request.pid].ChangeState(ParticipantState.Petrified, quest);

				break;

			case "HealPetrify":
				Debug.Log("HEAL PETRIFY");
				if (SynchronizedPlayer == null)
				{
					Debug.LogError("sync player was not found for oid : " + request.pid.ToString());
					return;
				}
				
				// Stopping the stone animation and restoring layer 1 undoes what Petrify set; the
				// old effect is destroyed before the StoneOff effect is spawned.
				SynchronizedPlayerController.animationObject.Stop(StoneZing.animationName);
				SynchronizedPlayerController.animationObject[StoneZing.animationName].layer = 1;
				
				Transform stoneOnObj = SynchronizedPlayer.transform.FindChild("PlayerPetrifyEffects");
				if (stoneOnObj != null)
					Destroy(stoneOnObj.gameObject);
				
				// Without the StoneOff asset, the method returns before the participant state goes
				// back to None.
				if (!quest.questAssets.ContainsKey("StoneOff"))
				{
					Debugger.LogError("Petrify heal asset not loaded!");
					return;
				}
				
				GameObject newPetrifyObj = Instantiate(quest.questAssets["StoneOff"]);
				
				newPetrifyObj.name = "PetrifyHealEffects";
				newPetrifyObj.transform.parent = SynchronizedPlayerController.transform;
				newPetrifyObj.transform.localPosition = new Vector3(0, 0, 0);
				
				if (quest.participants.ContainsKey(request.pid))
					    quest.participants[request.pid].ChangeState(ParticipantState.None, quest);

                break;
            default:
                break;
        }
    }
	
	private void ConstructMonsterAttacks()
	{
		
		// Example: a game length of 120000 ms and a Stare_Interval of 20 give 120 / 20 = 6 slots,
		// starting at 0, 20, 40, 60, 80 and 100; any remainder after the last whole interval gets
		// no slot.
		float gameLength = quest.gameLengthInMs / 1000;
		int totalStareIntervals = (int)(gameLength / mStareInterval);
		
		mStareSequence = new StareAttack[totalStareIntervals];
		
		for (int i = 0; i < totalStareIntervals; i++)
		{
			mStareSequence[i] = new StareAttack();
			// A roll is drawn for every slot, slot 0 included, so the rolls stay aligned with slot
			// positions.
			double randNum = mRandom.NextDouble();
			// The chance grows linearly: with Stare_Chance 0.1 and Stare_Chance_Increase 0.05,
			// slot 3 fires when its roll is below 0.25.
			float curChance = mStareChance + (mStareChancePerInterval * i);
			
				if (randNum < curChance)
				{
					mStareSequence[i].attackType = Attacktype.stare;
					mStareSequence[i].attackIndex = mStareRandom.Next(mRockMonster.stareAttackOptions.Length);
					Debug.Log("STARE @ " + (i * mStareInterval) + " option: " + mStareSequence[i].attackIndex);
				}
				else
					mStareSequence[i].attackType = Attacktype.none;
			
			// first spot cannot be delayed
			if (i == 0)
				mStareSequence[i].attackType = Attacktype.none;
			else
			{
				// check possible conflict
				foreach (float scream in mScreamSequence)
				{
					if (mStareSequence[i].attackType != Attacktype.none)
					{
						float stareTime = i * mStareInterval;
						Vector2 screamTime = new Vector2(scream, scream + mRockMonster.screamAttackTime);
						// A stare whose start lies inside a scream's window, ends included, is
						// dropped. Example: a scream at 40 with screamAttackTime 3.2 cancels a
						// stare slot at 40 but not one at 60.
						if (stareTime >= screamTime.x && stareTime <= screamTime.y)
						{
							Debug.Log("SCREAM CONFLICT: " + stareTime + " (" + screamTime.x + "," + screamTime.y + ")");
							mStareSequence[i].attackType = Attacktype.none;
						}
					}
				}
			}
		}
		
	}
	
	private int GetScreamIndex()
	{
		int tmpScreamIndex = mScreamIndex;
		
		// Scans forward from the last fired slot and returns the highest index whose time the
		// timer has passed, stopping at the first one still ahead; the -1 start is skipped.
		// Example: times 30 and 60 give 0 with the timer at 45 and give 1 at 70.
		for (int i = mScreamIndex; i < mScreamSequence.Length; i++)
		{
			if (i == -1) continue;
			
			if (mGameTimer.Time > mScreamSequence[i])
			{
				tmpScreamIndex = i;
			}
			else
				break;
		}
		return tmpScreamIndex;
	}
	
	private int GetStareIndex()
	{
		int tmpStareIndex = mStareIndex;
		
		for (int i = mStareIndex; i < mStareSequence.Length; i++)
		{
			if (i == -1) continue;
			
			// Slot i is due after i times mStareInterval, so with an interval of 20 and the timer
			// at 45 the result is 2; slot 0 is due as soon as the timer exceeds 0.
			if (mGameTimer.Time > (i * mStareInterval))
			{
				tmpStareIndex = i;
			}
			else
				break;
		}
		return tmpStareIndex;
	}

    private void AddQuestItem(GSFOID id)
    {
        // Quest items are reported at the origin of the current zone with a count of 1.
        GSFObjectPosition coordinates = new GSFObjectPosition();
        coordinates.x = 0;
        coordinates.y = 0;
        coordinates.z = 0;

        QuestManager.Instance.AddQuestItem(quest.playerQuestId,
                                            quest.template.oid,
                                            string.Empty,
                                            id,
                                            1,
                                            string.Empty,
                                            ZoneManager.Instance.currentZone.oid,
                                            coordinates);
    }
}
