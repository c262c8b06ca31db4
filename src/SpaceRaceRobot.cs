/*
 * Runs the client side of a cooperative race against a walking robot. Start reads item ids and
 * robot tuning from the quest JSON, scales timing for fewer than four locked participants, and
 * builds a seeded attack sequence. StartGame then builds a spawn schedule for each spawn point,
 * arms a synced timer and starts the walk. Each frame, Update releases due spawns and maps the
 * robot's walk progress onto an attack slot. Local actions are reported with AddQuestItem using
 * configured ids, and QuestItemCollected reacts to those ids to drive the backpack, the ray
 * dispenser, the hit count and the win or lose ending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// StartGame reads mRobot, mDroneUI, mAttackSequence and mTotalTime, which Start sets, so it relies
/// on Start having run first.
/// </summary>
public class SpaceRaceRobot : MonoBehaviour, IMultiplayerGameLogic
{
    /// <summary>
    /// One value per attack slot; none lets the slot pass without an attack.
    /// </summary>
    private enum Attacktype
    {
        bomb,
        pound,
        none
    }
    /// <summary>
    /// Seconds the win cutscene plays before EndGamePrivate runs and the result layout loads;
    /// loseEndingTime does the same for the lose cutscene.
    /// </summary>
    private const float winEndingTime = 15f;
    private const float loseEndingTime = 13f;

    /// <summary>
    /// When true, ConstructRobotAttacks still draws its random numbers but writes no slot, so every
    /// entry keeps the enum default, bomb, its first member.
    /// </summary>
    public static bool DebugMode = false;

    private MultiplayerQuest mQuest;
    private int mTier;
    private MechaNix mRobot;
    private SimpleWalk mRobotWalkScript;
    /// <summary>
    /// One entry per attack interval of the whole walk; Update indexes it by walk progress.
    /// </summary>
    private Attacktype[] mAttackSequence;
    private RayDispenser mRayDispenser;
    private CosmicBackpack mBackPack;
    private Timer mGameTimer;
    private MultiplayerGameState mGameState;

    /// <summary>
    /// StartGame reads only the keys; each schedule queue comes from the matching spawn point's
    /// spawnSequence.
    /// </summary>
    private Dictionary<GSFOID, Queue<float>> mSequencedSpawns        = new Dictionary<GSFOID, Queue<float>>();
    /// <summary>
    /// Per spawn point: the remaining queue, the next due time (-1 once the queue is used up) and a
    /// count of entries handled.
    /// </summary>
    private Dictionary<GSFOID, SequencedSpawnData> mSequencedSpawnData = new Dictionary<GSFOID, SequencedSpawnData>();

    /// <summary>
    /// Item templates counted as backpack crystals by QuestItemCollected.
    /// </summary>
    private List<GSFOID> mCollectableIds = new List<GSFOID>();

    /// <summary>
    /// Set only when the freeze effect is created under the local player; once set, later nix
    /// events skip the local freeze steps.
    /// </summary>
    private GameObject mFreezPlayerEffectsGO = null;
    
    /// <summary>
    /// Seeded from the player quest id in Start, so the same quest id yields the same attack
    /// sequence.
    /// </summary>
    private System.Random mRandom;

    /// <summary>
    /// Laser hits landed; HitMechaNix ends the game when this reaches mMaxRobotHits, read from the
    /// JSON "Hits" value.
    /// </summary>
    private int mRobotHits                = 0;
    /// <summary>
    /// Last attack slot seen by Update; an attack fires only when the slot changes, and
    /// SyncRobotAttacks moves it forward for a late join.
    /// </summary>
    private int mCurrentAttackIndex       = 0;
    private int mMaxRobotHits             = 0;
    /// <summary>
    /// Seconds of walk per attack slot, multiplied in Start by mMissingPlayerAdjustInterval once
    /// per missing player.
    /// </summary>
    private float mRobotAttackInterval   = 0f;
    /// <summary>
    /// Base chances; slot i adds i times the matching per-interval increase, e.g. 0.1 base and 0.05
    /// increase give 0.3 at slot 4.
    /// </summary>
    private float mChanceForBomb         = 0f;

    private float mChanceForGroundPound = 0f;
    private float mBombChancePerInterval = 0f;

    private float mGroundPoundChancePerInterval = 0f;
    /// <summary>
    /// Bombs spawned per SpawnBombs call, spaced mBombStaggerValue seconds apart.
    /// </summary>
    private int mBombsPerAttack          = 0;
    private float mBombStaggerValue      = 0f;

    /// <summary>
    /// Factors applied once per missing player, to the attack interval and to every robot path
    /// time.
    /// </summary>
    private float mMissingPlayerAdjustInterval = 0f;
    private float mMissingPlayerAdjustWalkSpeed = 0f;

    /// <summary>
    /// Item template ids parsed from the JSON in Start; the same ids are sent by AddQuestItem and
    /// matched in QuestItemCollected, and mBombItemId also keys the bomb spawn point.
    /// </summary>
    private GSFOID mRayDispenserLevelUpId;
    private GSFOID mRayDispenserShootId;
    private GSFOID mBombItemId;
    private GSFOID mIntroFlagId;
    private GSFOID mMechaNixHitId;

    /// <summary>
    /// Keep the intro cutscene and the ending to a single play each; one ending flag covers both
    /// the win and the lose path.
    /// </summary>
    private bool mIntroPlayed = false;
    private bool mEndingPlayed = false;

    /// <summary>
    /// Last value sent on DepositAreaArrow, so Update notifies only when the backpack's full state
    /// changes.
    /// </summary>
    private bool mArrowsActive = false;

    /// <summary>
    /// Per spawn point flag passed to SpawnNext; true when an entry is already due as it becomes
    /// next.
    /// </summary>
    private Dictionary<GSFOID, bool> simulateSpawnOnly = new Dictionary<GSFOID, bool>();

    /// <summary>
    /// Sum of all attack slot lengths from GetTotalTime; StartGame passes it times 1000 to
    /// ConstructSpawnSequence.
    /// </summary>
    private float mTotalTime = 0;

    private DroneUI mDroneUI;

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

    #region IMultiplayerGameLogic implementation
    /// <summary>
    /// Listeners added here are removed in CleanUp. The first loop finds, for each scheduled spawn
    /// point, the JSON Item node whose gsfoid matches its key and builds its schedule from it; a
    /// key without a match keeps whatever schedule its spawn point already holds.
    /// </summary>
    public void StartGame ()
    {
        NotificationService<bool>.AddListener("RayDispenserShootClient", HandleRayShoot);
        NotificationService<bool>.AddListener("SpawnBombs", SpawnBombs);
        NotificationService<bool>.AddListener("MechaNixHit", HandleMechaNixHit);

        mRobotHits = 0;
        List<TreeNode> spawnSequenceTreeNodes = quest.jsonData.FindChildGroup("Item");
        foreach(KeyValuePair<GSFOID, Queue<float>> data in mSequencedSpawns)
        {
            foreach(TreeNode node in spawnSequenceTreeNodes)
            {
                // long.Parse throws on a gsfoid that is not a whole number, which aborts
                // StartGame.
                long gsfoid = long.Parse(node.GetChild("gsfoid").AsString());

                if(gsfoid == data.Key.ToLong())
                {
                    quest.spawnPoints[data.Key].ConstructSpawnSequence(node.GetChild("Item_Spawn_Sequence").AsString(), mTotalTime * 1000);
                    break;
                }
            }
        }
        // The first time is taken off each queue here so Update can compare it directly; Dequeue
        // throws on an empty queue, so each scheduled spawn point needs at least one entry.
        foreach(KeyValuePair<GSFOID, Queue<float>> sequence in mSequencedSpawns)
        {
            SequencedSpawnData spawnData = new SequencedSpawnData();
            spawnData.sequence = quest.spawnPoints[sequence.Key].spawnSequence;
            spawnData.nextSpawnTime = quest.spawnPoints[sequence.Key].spawnSequence.Dequeue();
            spawnData.currentIndex = 0;
            mSequencedSpawnData.Add(sequence.Key, spawnData);
        }

        // The timer is built from the server's elapsed game time and the moment it was read, so a
        // late joiner starts mid-schedule.
        mGameTimer = new Timer(quest.gameTimeSyncValueInMs, 0, quest.gameSyncReadingTime);
        mGameTimer.Arm();
        // A spawn point whose first entry is already past at start is flagged, so its first due
        // entry is simulated rather than spawned live.
        foreach (KeyValuePair<GSFOID, SequencedSpawnData> sequence in mSequencedSpawnData)
            simulateSpawnOnly[sequence.Key] = sequence.Value.nextSpawnTime <= mGameTimer.Time;

        mGameState = MultiplayerGameState.Started;

        //Update player game objects. This prevents the spacerace stutter issue when entering the quest
        //area after the first player has already updated their state to playing.
        foreach(KeyValuePair<GSFOID, QuestParticipant> participant in mQuest.participants)
        {
            participant.Value.playerGameObject = PlayerInstancesManager.Instance.GetSyncPlayer(participant.Key.ToLong());
        }

        ArrowManager.Instance.Active(ArrowManager.ARROW_TYPE.SPACERACE_ARROW);
        // The walk starts only with a walk script; a non-zero sync value means the game is already
        // running, so SyncRobotAttacks moves the attack index and walk start forward.
        if(mRobotWalkScript != null)
        {
            mRobotWalkScript.started = true;
            mRobotWalkScript.callback = RobotWalkFinished;
            mRobot.TriggerRobotEvent(RobotEventType.MechaWalk);

            if(quest.gameTimeSyncValueInMs != 0)
            {
                SyncRobotAttacks();
            }
        }

        // Input and the cancel, menu and help buttons were turned off by the intro branch of
        // QuestItemCollected and come back here.
        PlayerController.ignoreInput = false;
        mRobot.TriggerRobotEvent(RobotEventType.MechaWalk);
        //UI Elements
        UIWidget canvas = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
        UIWidget cancelButton = canvas.FindWidget("CancelBase");
        cancelButton.visible = true;
        UIWidget menuButton = canvas.FindWidget("Menu");
        menuButton.visible = true;
        UIWidget helpButton = canvas.FindWidget("Help");
        helpButton.visible = true;

        // Resets the crystal counter and shows it again after the intro hid it.
        HUDManager.Instance.SetCrystalNumberActive(0);
        HUDManager.Instance.SetCrystalVisibility(true);

        SoundManager.Instance.GetActiveMusicController().Initialized = true;

        //UI Sequences
        mDroneUI.SendDroneMessage(Localization.Instance.Get("LOC_DRONE_FIRST_MSG"), "hurry_team");
        mDroneUI.SetRobotPosition(mRobot.transform.position);
    }

    /// <summary>
    /// Shared by EndGame and both ending coroutines; the state is set before CleanUp removes the
    /// listeners.
    /// </summary>
    private void EndGamePrivate()
    {
        mGameState = MultiplayerGameState.Ended;
        CleanUp();
    }

    public void EndGame ()
    {
        EndGamePrivate();
    }

    /// <summary>
    /// Same cleanup as ending, but leaves the state Aborted so the two outcomes stay distinct.
    /// </summary>
    public void AbortGame ()
    {
        mGameState = MultiplayerGameState.Aborted;
        CleanUp();
    }

    public void OnPlayerTeleport ()
    {
    }

    /// <summary>
    /// A nix shields every spawned task item; for the local player it also adds the freeze effect,
    /// pauses movement, plays a sound and adds AutoUnfreeze. Any other state lifts the shields only
    /// when no participant still present is nixed.
    /// </summary>
    public void ParticipantStateChange (GSFOID playerId, ParticipantState state)
    {
        if(state == ParticipantState.Nixed)
        {
            ShieldAllTaskItems(true);

            // Runs only for the local player, and only while no freeze effect has been recorded by
            // this instance.
            if (mFreezPlayerEffectsGO == null && playerId == ClientManager.Instance.player.oid)
            {
                Transform freezePrefab = PlayerController.Instance.transform.FindChild("PlayerFrozenEffects");
                if (freezePrefab == null)
                {
                    // Without the Freeze asset the method returns here, so the player is neither
                    // paused nor given AutoUnfreeze.
                    if (!quest.questAssets.ContainsKey("Freeze"))
                    {
                        Debugger.LogError("Freeze asset not loaded!");
                        return;
                    }

                    GameObject newFreezePrefab = GameObject.Instantiate(quest.questAssets["Freeze"]);
                    newFreezePrefab.name = "PlayerFrozenEffects";
                    newFreezePrefab.transform.parent = PlayerController.Instance.transform;

                    Vector3 vect = new Vector3(0, 0, 0);
                    newFreezePrefab.transform.localPosition = vect;
                    mFreezPlayerEffectsGO = newFreezePrefab;
                    //Restart particles on our freeze fx.
                    ParticleSystem[] pars = newFreezePrefab.gameObject.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem ps in pars)
                    {
                        ps.Simulate(0);
                        ps.Play();
                    }
                }
                USPausePlayer.PausePlayer();
                PlayerController.Instance.IsTurning = false;
                //Freeze local player
                AudioClip freezeClip = SoundManager.Instance.GetClip("SFX_space_game_frozen");

                if (freezeClip != null)
                {
                    SoundManager.Instance.Play(freezeClip, SoundManager.VolumeSource.Sounds, false);
                }

                // Unfreeze is called only when the component is newly added; an existing
                // AutoUnfreeze is left as it is.
                AutoUnfreeze autoUnfreeze = PlayerController.Instance.gameObject.GetComponent<AutoUnfreeze>();
                if (autoUnfreeze == null)
                {
                    autoUnfreeze = PlayerController.Instance.gameObject.AddComponent<AutoUnfreeze>();
                    autoUnfreeze.Unfreeze();
                }
            }
        }
        else
        {
            // Participants who left are ignored, so a nixed player who disconnects no longer keeps
            // items shielded.
            bool noneNixed = true;
            foreach (KeyValuePair<GSFOID, QuestParticipant> player in quest.participants)
            {
                if (!player.Value.playerLeft && player.Value.participantState == ParticipantState.Nixed)
                {
                    noneNixed = false;
                }
            }
            if(noneNixed)
            {
                ShieldAllTaskItems(false);
            }
            else
            {
                // This repeats the test of the first loop, so when reached anyNixed is true and
                // the items are shielded again.
                bool anyNixed = false;
                foreach (KeyValuePair<GSFOID, QuestParticipant> player in quest.participants)
                {
                    if (!player.Value.playerLeft && player.Value.participantState == ParticipantState.Nixed)
                    {
                        anyNixed = true;
                    }
                }
                if(anyNixed)
                {
                    ShieldAllTaskItems(true);
                }
            }
            
        }
    }

    /// <summary>
    /// The crystal check stands apart; the rest is one else-if chain on the item id, so an item
    /// matches at most one branch.
    /// </summary>
    public void QuestItemCollected(Notification notification)
    {
        if (collectableIds.Contains(notification.objectId2))
        {
            if (notification.fromPlayerId == ClientManager.Instance.player.oid)
            {
                // A positive quantity from the local player is a crystal picked up and levels up
                // the local backpack.
                if (notification.quantity > 0)
                {
                    // The backpack is looked up again here when Start found none.
                    if (mBackPack == null)
                    {
                        mBackPack = PlayerController.Instance.transform.GetComponentInChildren<CosmicBackpack>();
                    }
                    mBackPack.LevelUp(notification.objectId2);
                    if (mBackPack.IsBackPackFull())
                    {
                        mDroneUI.SendDroneMessage(Localization.Instance.Get("LOC_DRONE_5_CRYSTALS"), "your_pack_is_full");
                    }
                }
            }
            else
            {
                // For other players the per-player channel is chosen by sign: positive levels
                // their backpack display, negative shows it empty, and zero sends nothing.
                if (notification.quantity > 0)
                {
                    NotificationService<bool>.Notify("CosmicBackPackLevelUp" + notification.fromPlayerId.ToLong(), true);
                }
                else if (notification.quantity < 0)
                {
                    NotificationService<bool>.Notify("BackpackEmpty" + notification.fromPlayerId.ToLong(), true);
                }
            }
        }

        // Handled for any sender: the dispenser levels up, and the sender's backpack is shown
        // empty on this client.
        if (notification.objectId2.Equals(mRayDispenserLevelUpId))
        {
            if (notification.fromPlayerId != ClientManager.Instance.player.oid)
            {
                NotificationService<bool>.Notify("BackpackEmpty" + notification.fromPlayerId.ToLong(), true);
            }
            // False means level the dispenser itself rather than report the item again, which
            // avoids a loop of reports.
            RayDispenserLevelUp(false);

            int level = mRayDispenser.GetLevel();

            // Levels 1 to 3 each have a message; any other level sends none.
            switch (level)
            {
                case 1:
                    mDroneUI.SendDroneMessage(Localization.Instance.Get("LOC_Drone_25"), "attention_team");
                    break;

                case 2:
                    mDroneUI.SendDroneMessage(Localization.Instance.Get("LOC_DRONE_50"), "the_laser_is_now_half");
                    break;

                case 3:
                    mDroneUI.SendDroneMessage(Localization.Instance.Get("LOC_DRONE_75"), "75_capacity");
                    break;
            }
        }
        else if (notification.objectId2.Equals(mRayDispenserShootId) && notification.fromPlayerId == ClientManager.Instance.player.oid)
        {
            switch(mRobotHits+1)
            {
                case 1:
                    mDroneUI.SendDroneMessage(Localization.Instance.Get("LOC_DRONE_FIRE_1"), "firing_the_laser_now");
                break;
                case 2:
                    mDroneUI.SendDroneMessage(Localization.Instance.Get("LOC_DRONE_FIRE_2"), "preparing_to_fire_the_laser");
                break;
                case 3:
                    mDroneUI.SendDroneMessage(Localization.Instance.Get("LOC_DRONE_FIRE_3"), "firing_final_shot");
                break;
            }
            NotificationService<bool>.Notify("RayDispenserShoot", true);
        }
        else if (notification.objectId2.Equals(mMechaNixHitId) && notification.fromPlayerId == ClientManager.Instance.player.oid)
        {
            // The count rises before the hit coroutine starts, so HitMechaNix sees the new total
            // if it runs during that coroutine.
            mRobotHits++;
            Debugger.Log("\t" + notification.fromPlayerId + "  MechaNixHit");
            StartCoroutine(mRobot.RobotHit());
        }
        else if (notification.objectId2.Equals(quest.introFlagId))
        {
            UIWidget canvas = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
            if (!mIntroPlayed && !mQuest.reEntry && canvas != null)
            {
                PlayerController.ignoreInput = true;
                mRobot.TriggerRobotEvent(RobotEventType.MechanixIntroCutscene);
                EventReceiver.TriggerEvent("SetGuageBarWidth", (float)1);
                mIntroPlayed = true;
                canvas.visible = true;
                UIWidget cancelButton = canvas.FindWidget("CancelBase");
                cancelButton.visible = false;
                UIWidget menuButton = canvas.FindWidget("Menu");
                menuButton.visible = false;
                UIWidget helpButton = canvas.FindWidget("Help");
                helpButton.visible = false;
                HUDManager.Instance.SetCrystalVisibility(false);
            }
        }
        else if (notification.objectId2.Equals(quest.endFlagId))
        {
            if (!mEndingPlayed)
            {
                // For an end flag from another player, the hit count is set to the maximum and a
                // final hit is shown, so this client's robot matches the winner's.
                if(notification.fromPlayerId != ClientManager.Instance.player.oid)
                {
                    mRobotHits = mMaxRobotHits;
                    Debugger.Log("---------------------------------- TriggerRobotEvent(RobotEventType.MechaHit)");
                    mRobot.TriggerRobotEvent(RobotEventType.MechaHit);
                }
                mEndingPlayed = true;
                // Stops coroutines started by this component, including staggered bombs and robot
                // hits, so none runs into the cutscene.
                StopAllCoroutines();
                StartCoroutine(WinEndingSequence());
            }
        }
        else if (notification.objectId2.Equals(quest.failFlagId) && !mEndingPlayed)
        {
            mEndingPlayed = true;
            StopAllCoroutines();
            StartCoroutine(LoseEndingSequence());
        }
    }

    public void ObjectStateChange (GSFChangeObjectNotify.GSFRequest notificationRequest)
    {
    }

    /// <summary>
    /// Called on the MechaHit notification. The gauge shows the remaining share, e.g. with 3 hits
    /// needed and 1 landed, (3 - 1) / 3 ≈ 0.67. Reaching the maximum reports the end flag, which
    /// QuestItemCollected turns into the win ending.
    /// </summary>
    private void HitMechaNix(bool hit)
    {
        EventReceiver.TriggerEvent("SetGuageBarWidth", (mMaxRobotHits - mRobotHits)/(float)mMaxRobotHits);
        if (mRobotHits >= mMaxRobotHits)
        {
            Debugger.Log("\tAddQuestItem(endFlagId) " + Time.time);
            AddQuestItem(quest.endFlagId);
        }
    }

    public void QuestFailed (Notification notification)
    {
    }

    public void QuestComplete (GSFCompleteQuestSvc.GSFResponse response, GSFCompleteQuestSvc.GSFRequest request)
    {
    }
    #endregion

    #region INetworkSyncLogic implementation
    /// <summary>
    /// The numeric action type is turned into a name and matched by string; unknown names are
    /// ignored.
    /// </summary>
    public void OnSyncPlayerAction (GSFPlayerActionNotify.GSFRequest request)
    {
        string action = SyncManager.ToActionNotifyString((SyncManager.ActionNotifyType)request.actionType);
        switch(action)
        {
            case "Freeze":
            {
                if (!quest.questAssets.ContainsKey("Freeze"))
                {
                    return;
                }

                GameObject gObj = PlayerInstancesManager.Instance.GetSyncPlayer(request.pid.ToLong());
                if (gObj == null)
                {
                    return;
                }

                SyncMoveController controller = gObj.GetComponent<SyncMoveController>();
                // The freeze effect is attached only once per remote player object, so repeated
                // Freeze actions do not stack effects.
                Transform freezeParticles = controller.transform.FindChild("PlayerFrozenEffects");
                if (freezeParticles == null)
                {
                    GameObject freezePrefab = GameObject.Instantiate(quest.questAssets["Freeze"]);
                    freezePrefab.name = "PlayerFrozenEffects";
                    freezePrefab.transform.parent = controller.transform;
                    Vector3 vect = new Vector3(0, 0, 0);
                    freezePrefab.transform.localPosition = vect;
                }

                Animation[] anims = gObj.GetComponentsInChildren<Animation>();
                foreach (Animation anim in anims)
                {
                    // Only the first animation whose name contains playerAnimation gets the
                    // unfreeze clip, raised to layer 9 when that clip exists.
                    if(anim.name.Contains("playerAnimation"))
                    {

                        if (anim[UnfreezeAbility.sAnimationName] != null)
                        {
                            anim[UnfreezeAbility.sAnimationName].layer = 9;
                        }
                        anim.CrossFade(UnfreezeAbility.sAnimationName);
                        break;
                    }
                }

                // Marks a known participant as nixed so shielding follows the same rules as for
                // local state changes.
                if(quest.participants.ContainsKey(request.pid))
                {
                    quest.participants[request.pid].ChangeState(ParticipantState.Nixed, quest);
                }
            }
            break;

            case "UnFreeze":
            {
                UnfreezeAbility.UnfreezePlayer(request.pid);
            }
            break;
            case "UnFreezeSuggestion":
            {
                // A suggestion is meant for one player; others ignore it, and the target acts only
                // while still nixed.
                if(request.targetID != ClientManager.Instance.player.oid)
                {
                    return;
                }
                // The indexer throws if the local player is not among the participants.
                if(quest.participants[ClientManager.Instance.player.oid].participantState == ParticipantState.Nixed)
                {
                    UnfreezeAbility.UnFreezeSelf(true);
                }
            }
            break;
        }
    }
    #endregion

    /// <summary>
    /// Removes the listeners added in Start and StartGame except the MechaHit one, which OnDestroy
    /// removes.
    /// </summary>
    public void CleanUp ()
    {
        NotificationService<GameObject>.RemoveListener("NextItemSpawned", UnshieldTaskItem);
        NotificationService<bool>.RemoveListener("SpawnBombs", SpawnBombs);
        NotificationService<bool>.RemoveListener("RayDispenserShootClient", HandleRayShoot);
        NotificationService<bool>.RemoveListener("RayDispenserLevelUp", RayDispenserLevelUp);
        NotificationService<bool>.RemoveListener("MechaNixHit", HandleMechaNixHit);
    }

    /// <summary>
    /// Order matters here: attack slots are built after the missing-player scaling, and the total
    /// time only after the slots exist.
    /// </summary>
    void Start ()
    {
        mGameState = MultiplayerGameState.Waiting;
        // The quest id's object number is cast to int to seed the generator.
        mRandom = new System.Random((int)mQuest.playerQuestId.ObjectNumber);

        mRobot = FindObjectOfType(typeof(MechaNix)) as MechaNix;
        if(mRobot == null)
        {
            Debugger.LogError("MECHNIX NOT FOUND!");
        }

        mRobotWalkScript = mRobot.GetComponent<SimpleWalk>();
        if(mRobotWalkScript == null)
        {
            Debugger.LogError("WALK SCRIPT NOT FOUND");
        }

        mRayDispenser = FindObjectOfType(typeof(RayDispenser)) as RayDispenser;
        if(mRayDispenser == null)
        {
            Debugger.LogError("RAY DISPENSER NOT FOUND!");
        }

        // An existing DroneUI is reused so repeated setup does not add a second component.
        if(gameObject.GetComponent<DroneUI>() == null)
        {
            mDroneUI = gameObject.AddComponent<DroneUI>();
        }
        else
        {
            mDroneUI = gameObject.GetComponent<DroneUI>();
        }
        mDroneUI.rayDispenser = mRayDispenser;
        mDroneUI.robot = mRobot;

        mBackPack = PlayerController.Instance.transform.GetComponentInChildren<CosmicBackpack>();

        NotificationService<GameObject>.AddListener("NextItemSpawned", UnshieldTaskItem);
        NotificationService<bool>.AddListener("RayDispenserLevelUp", RayDispenserLevelUp);

        // Stored in a static field, so the value holds for every user of UnfreezeAbility until
        // changed.
        UnfreezeAbility.autoUnfreezeTimer = mQuest.jsonData.FindChild("Unfreeze_Time").AsFloat();

        TreeNode rayDispenserTreeNode = mQuest.jsonData.FindChild("Ray_Dispenser_Level_Up");
        if (rayDispenserTreeNode == null)
        {
            Debugger.LogError("Ray Dispenser level not configured in quest JSON.");
        }
        else
        {
            // long.Parse throws FormatException on a non-numeric value, which stops Start at this
            // point.
            mRayDispenserLevelUpId = new GSFOID(long.Parse(rayDispenserTreeNode.AsString()));
            Debug.LogError("mRayDispenserLevelUpId " + mRayDispenserLevelUpId);
        }

        rayDispenserTreeNode = mQuest.jsonData.FindChild("Ray_Dispenser_Shoot");
        if(rayDispenserTreeNode == null)
        {
            Debugger.LogError("Ray Dispenser not configured in quest JSON.");
        }
        else
        {
            mRayDispenserShootId = new GSFOID(long.Parse(rayDispenserTreeNode.AsString()));
            Debug.LogError("mRayDispenserShootId " + mRayDispenserShootId);
        }

        rayDispenserTreeNode = mQuest.jsonData.FindChild("Mecha_Nix_Hit");
        if (rayDispenserTreeNode == null)
        {
            Debugger.LogError("MechaNix Hit not configured in quest JSON.");
        }
        else
        {
            mMechaNixHitId = new GSFOID(long.Parse(rayDispenserTreeNode.AsString()));
            Debug.LogError("mMechaNixHitId " + mMechaNixHitId);
        }

        TreeNode robotConfigNode = mQuest.jsonData.FindChild("Robot");
        if(robotConfigNode == null)
        {
            Debugger.LogError("Robot config not found in quest JSON.");
        }
        else
        {
            // Every key is read from the Robot node; when the node is missing, the fields keep
            // their zero defaults.
            mMaxRobotHits                     = robotConfigNode.GetChild("Hits").AsInt();
            mRobotAttackInterval              = robotConfigNode.GetChild("Attack_Interval").AsFloat();
            mChanceForBomb                    = robotConfigNode.GetChild("Bomb_Chance").AsFloat();
            mChanceForGroundPound             = robotConfigNode.GetChild("Pound_Chance").AsFloat();
            mBombChancePerInterval            = robotConfigNode.GetChild("Bomb_Chance_Increase").AsFloat();
            mGroundPoundChancePerInterval     = robotConfigNode.GetChild("Pound_Chance_Increase").AsFloat();
            mBombsPerAttack                   = robotConfigNode.GetChild("Bombs_Per_Attack").AsInt();
            mBombStaggerValue                 = robotConfigNode.GetChild("Bomb_Stagger").AsFloat();
            mMissingPlayerAdjustInterval      = robotConfigNode.GetChild("Missing_Player_Adjust_Interval").AsFloat();
            mMissingPlayerAdjustWalkSpeed     = robotConfigNode.GetChild("Missing_Player_Adjust_Robot_Speed").AsFloat();
        }

        TreeNode bombNode = mQuest.jsonData.FindChild("Bomb_Item_Id");
        if(bombNode == null)
        {
            Debugger.LogError("Bomb item missing in quest JSON.");
        }
        else
        {
            mBombItemId = new GSFOID(long.Parse(bombNode.AsString()));
            Debug.LogError("mBombItemId " + mBombItemId);
        }

        // Scaling is applied once per missing slot out of four: with 2 locked and an interval of
        // 10 at factor 0.8, the interval becomes 10 × 0.8 × 0.8 = 6.4, and each path time is
        // multiplied twice by the walk factor. More than four locked gives a negative count, so no
        // scaling runs.
        int missingPlayers = 4 - quest.numParticpantsLocked;
        for(int i = 0; i < missingPlayers; i++)
        {
            mRobotAttackInterval = mRobotAttackInterval * mMissingPlayerAdjustInterval;

            for(int j = 0; j < mRobotWalkScript.pathTimes.Count; j++)
            {
                mRobotWalkScript.pathTimes[j] = mRobotWalkScript.pathTimes[j] * mMissingPlayerAdjustWalkSpeed;
            }
        }

        // Divides total walk time by the interval, so it has to follow the path time and interval
        // scaling above.
        ConstructRobotAttacks();

        mTotalTime = GetTotalTime();

        NotificationService<bool>.AddListener(RobotEventType.MechaHit.ToString(), HitMechaNix);

        //Check for intro already happening.
        foreach (KeyValuePair<GSFOID, QuestParticipant> participant in quest.participants)
        {
            foreach (QuestParticipant.QuestItemCollectInfo info in participant.Value.collectedItems)
            {
                if (info.templateId == quest.introFlagId)
                {
                    mIntroPlayed = true;
                    NotificationService<bool>.Notify("ButtonPressed", true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resets shared static state so later scenes start with defaults.
    /// </summary>
    void OnDestroy ()
    {
        NotificationService<bool>.RemoveListener(RobotEventType.MechaHit.ToString(), this.HitMechaNix);
        LDScriptManager.Instance.taskItemState = LDScriptManager.TaskItemState.Default;
        SyncMoveController.blob = false;
    }

    /// <summary>
    /// Each frame: toggle the deposit arrow on backpack change, hide the HUD canvas until the
    /// intro, then while started, release due spawns and fire attacks on slot changes.
    /// </summary>
    void Update()
    {
        if (mBackPack != null)
        {
            if (mBackPack.IsBackPackFull() && !mArrowsActive)
            {
                NotificationService<bool>.Notify("DepositAreaArrow", true);
                mArrowsActive = true;
            }
            else if (!mBackPack.IsBackPackFull() && mArrowsActive)
            {
                NotificationService<bool>.Notify("DepositAreaArrow", false);
                mArrowsActive = false;
            }
        }

        UIWidget canvas = UIManager.Instance.root.FindWidget("root uiwidget CosmicCrystals_Layout");
        if (canvas != null && canvas.visible && !mIntroPlayed && !mQuest.reEntry)
        {
            canvas.visible = false;
        }
        // Update the timers/walk
        if (mGameState == MultiplayerGameState.Started)
        {
            // Each spawn point advances at most one entry per frame. A due time of 0 is consumed
            // without spawning. With a queue of 0, 5 and 12 and the timer at 7, the 0 is skipped,
            // 5 is simulated on the next frame since it was already due, and 12 spawns live when
            // reached, after which the time becomes -1.
            foreach (KeyValuePair<GSFOID, SequencedSpawnData> sequence in mSequencedSpawnData)
            {
                if (sequence.Value.nextSpawnTime != -1 && mGameTimer.Time >= sequence.Value.nextSpawnTime)
                {
                    if (sequence.Value.nextSpawnTime != 0)
                    {
                        quest.spawnPoints[sequence.Key].SpawnNext(quest, simulateSpawnOnly[sequence.Key]);
                    }

                    mSequencedSpawnData[sequence.Key].currentIndex += 1;
                    if (mSequencedSpawnData[sequence.Key].sequence.Count != 0)
                    {
                        mSequencedSpawnData[sequence.Key].nextSpawnTime = mSequencedSpawnData[sequence.Key].sequence.Dequeue();
                        // A next time that is already due lets the following pass catch up by
                        // simulating the spawn, for this spawn point alone.
                        if (mSequencedSpawnData[sequence.Key].nextSpawnTime <= mGameTimer.Time)
                        {
                            simulateSpawnOnly[sequence.Key] = true;
                        }
                        else
                        {
                            simulateSpawnOnly[sequence.Key] = false;
                        }
                    }
                    else
                    {
                        mSequencedSpawnData[sequence.Key].nextSpawnTime = -1f;
                    }
                }
            }

            // The slot is walk progress times slot count, e.g. 8 slots at progress 0.5 give slot
            // 4; the clamp keeps progress 1 on slot 7. A jump over several slots fires only the
            // slot landed on.
            float progress     = mRobotWalkScript.GetCurrentProgress();
            int currentIndex = (int)(mAttackSequence.Length * progress);
            currentIndex = Mathf.Clamp(currentIndex, 0, (mAttackSequence.Length - 1));
            
            if(mCurrentAttackIndex != currentIndex)
            { 
                TriggerRobotAttack(mAttackSequence[currentIndex]);
            }
            mCurrentAttackIndex = currentIndex;
        }
    }

    /// <summary>
    /// Loaded layout data is applied to the UI as soon as the download callback returns.
    /// </summary>
    private void CosmicCrystalsRewardLoaded(string path, object treenode, object param)
    {
        UIManager.Instance.SerializeFrom(treenode as TreeNode);
    }

    /// <summary>
    /// Setting Ended stops Update from spawning or attacking while the cutscene plays; input
    /// returns only after the wait.
    /// </summary>
    IEnumerator WinEndingSequence()
    {
        PlayerController.ignoreInput = true;
        mGameState = MultiplayerGameState.Ended;
        mRobot.PauseWalk();
        mRobot.TriggerRobotEvent(RobotEventType.MechanixWinCutscene);
        yield return new WaitForSeconds(winEndingTime);

        PlayerController.ignoreInput = false;

        //The end!
        EndGamePrivate();
        DownloadManager.LoadAsset("UI/Layouts/TeamAdventure_WinLose_Layout.txt", CosmicCrystalsRewardLoaded, typeof(TreeNode));
    }

    IEnumerator LoseEndingSequence()
    {
        PlayerController.ignoreInput = true;
        mGameState = MultiplayerGameState.Ended;
        mRobot.PauseWalk();
        mRobot.TriggerRobotEvent(RobotEventType.MechanixLoseCutscene);

        yield return new WaitForSeconds(loseEndingTime);

        PlayerController.ignoreInput = false;
        
        //The end!
        EndGamePrivate();
        DownloadManager.LoadAsset("UI/Layouts/TeamAdventure_WinLose_Layout.txt", CosmicCrystalsRewardLoaded, typeof(TreeNode));
    }

    /// <summary>
    /// Delays one bomb spawn at the bomb spawn point by the given number of seconds.
    /// </summary>
    IEnumerator StaggerBombAttack(float delay)
    {
        yield return new WaitForSeconds(delay);
        quest.spawnPoints[mBombItemId].SpawnNext(quest, false);
    }

    /// <summary>
    /// The none case falls through the switch without a message or attack.
    /// </summary>
    void TriggerRobotAttack(Attacktype attackType)
    {
        switch(attackType)
        {
            case Attacktype.bomb:
            {
                mDroneUI.SendDroneMessage(Localization.Instance.Get("LOC_DRONE_BOMB"), "watch_out");

                StartCoroutine(mRobot.BombAttack());
            }
            break;

            case Attacktype.pound:
            {
                mDroneUI.SendDroneMessage(Localization.Instance.Get("LOC_DRONE_SHOCK"), "the_mechanix_is_about_to_use");
                
                StartCoroutine(mRobot.GroundPoundAttack());
            }
            break;
        }
    }

    /// <summary>
    /// The slot count is the whole walk time divided by the interval, truncated: a 120 s walk with
    /// a 10 s interval gives 12 slots. Pound is rolled only when bomb fails. Slot 0 is always none,
    /// but its draws are still taken, so later slots get the same numbers.
    /// </summary>
    void ConstructRobotAttacks()
    {
        float totalWalkTime = mRobotWalkScript.GetTotalWalkTime();

        int numAttacks = (int)(totalWalkTime / mRobotAttackInterval);
        mAttackSequence = new Attacktype[numAttacks];

        for(int i = 0; i < numAttacks; i++)
        {
            double randBomb      = mRandom.NextDouble();
            float bombThreshold  = mChanceForBomb + (mBombChancePerInterval * i);
            Attacktype attackType = Attacktype.none;
            if(randBomb < bombThreshold)
            {
                attackType = Attacktype.bomb;
            }
            else
            {
                double randPound       = mRandom.NextDouble();
                float poundThreshold  = mChanceForGroundPound + (mGroundPoundChancePerInterval * i);

                if(randPound < poundThreshold)
                {
                    attackType = Attacktype.pound;
                }
            }

            if(i == 0)
            {
                attackType = Attacktype.none;
            }

            if(!DebugMode)
            {
                mAttackSequence[i] = attackType;
            }
        }
    }

    /// <summary>
    /// Walks the slots, adding each interval plus any attack time, and stops at the first slot that
    /// ends after the server's elapsed time; if none does, the index and walk start stay unchanged.
    /// </summary>
    void SyncRobotAttacks()
    {
        float currentTime = 0f;
        for(int i = 0; i < mAttackSequence.Length; i++)
        {
            currentTime += mRobotAttackInterval;
            switch(mAttackSequence[i])
            {
                case Attacktype.bomb:
                    currentTime += mRobot.bombAttackTime;
                break;

                case Attacktype.pound:
                    currentTime += mRobot.poundAttackTime;
                break;    
            }

            // Elapsed server game time is the sync value in ms plus the local time since it was
            // read. It is divided by 1000 here to compare against the seconds accumulated in
            // currentTime. The first slot whose end lies beyond that point becomes the current
            // attack index, so attacks already past are not replayed on join.
            if(currentTime > (quest.gameTimeSyncValueInMs + (DateTime.Now - quest.gameSyncReadingTime).TotalMilliseconds)/1000f)
            {
                mCurrentAttackIndex = i;
                // The walk start is moved to the same elapsed milliseconds, so walk progress and
                // attack slot agree.
                mRobotWalkScript.OverrideStartTime((long)(quest.gameTimeSyncValueInMs + (DateTime.Now - quest.gameSyncReadingTime).TotalMilliseconds));
                break;
            }
        }
    }

    /// <summary>
    /// Adds the same slot lengths as SyncRobotAttacks: three 10 s slots with one bomb of
    /// bombAttackTime 4 give 34 seconds.
    /// </summary>
    float GetTotalTime()
    {
        float result = 0f;

        for(int i = 0; i < mAttackSequence.Length; i++)
        {
            result += mRobotAttackInterval;
            switch (mAttackSequence[i])
            {
                case Attacktype.bomb:
                    result += mRobot.bombAttackTime;
                    break;

                case Attacktype.pound:
                    result += mRobot.poundAttackTime;
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Objects attached to the bomb spawn points are cleared first, then bombs spawn at 0, s, 2s
    /// and so on for stagger s, e.g. 0, 0.5 and 1.0 s for three bombs at 0.5.
    /// </summary>
    void SpawnBombs(bool param)
    {
        //Clear out old bombs
        foreach (SpawnPoint sp in quest.spawnPoints[mBombItemId].Sps)
        {
            sp.attachedObjects.Clear();
        }
        for(int i = 0; i < mBombsPerAttack; i++)
        {
            StartCoroutine(StaggerBombAttack(i * mBombStaggerValue));
        }
    }

    /// <summary>
    /// Skips destroyed entries, which show as null, in the spawned object list.
    /// </summary>
    void ShieldAllTaskItems(bool shield)
    {
        if (mQuest != null && mQuest.spawnedObjects != null)
        {
            foreach(GameObject go in mQuest.spawnedObjects)
            {
                if(go != null)
                {
                    ShieldTaskItem(go, shield);
                }
            }
        }
    }

    /// <summary>
    /// True, as in a local deposit, empties the backpack and reports the level-up item; false,
    /// which QuestItemCollected passes when that item arrives, levels the dispenser. Both are
    /// skipped while levelUpInvalid is set.
    /// </summary>
    void RayDispenserLevelUp(bool self)
    {
        if (!mRayDispenser.levelUpInvalid)
        {
            if (self)
            {
                mBackPack.Empty(false);
                AddQuestItem(mRayDispenserLevelUpId);
            }
            else
            {
                mRayDispenser.LevelUp();
            }
        }
    }

    void UnshieldTaskItem(GameObject taskItem)
    {
        ShieldTaskItem(taskItem, false);
    }

    /// <summary>
    /// Only objects with TaskCollectableItem are touched; inactive children are searched as well,
    /// so a hidden shield can be found and shown again.
    /// </summary>
    void ShieldTaskItem(GameObject taskItem, bool shield)
    {
        TaskCollectableItem tci = taskItem.GetComponent<TaskCollectableItem>();

        if (tci != null)
        {
            SphereCollider[] colliders = taskItem.GetComponentsInChildren<SphereCollider>(true);
            foreach (SphereCollider collider in colliders)
            {
                if (collider.gameObject.name == "shield")
                {
                    collider.gameObject.SetActiveRecursively(shield);
                }
            }
        }
    }

    private void HandleRayShoot(bool param)
    {
        AddQuestItem(mRayDispenserShootId);
    }

    private void HandleMechaNixHit(bool param)
    {
        AddQuestItem(mMechaNixHitId);
    }

    /// <summary>
    /// The walk reaching its end reports the fail flag, which QuestItemCollected turns into the
    /// lose ending.
    /// </summary>
    private void RobotWalkFinished()
    {
        AddQuestItem(quest.failFlagId);
    }

    /// <summary>
    /// Reports one unit of the given item at the origin of the current zone; QuestItemCollected has
    /// branches for each id sent from here.
    /// </summary>
    private void AddQuestItem(GSFOID id)
    {
        GSFObjectPosition position = new GSFObjectPosition();
        position.x = 0;
        position.y = 0;
        position.z = 0;
        QuestManager.Instance.AddQuestItem(quest.playerQuestId, quest.template.oid, string.Empty, id, 1, string.Empty, ZoneManager.Instance.currentZone.oid, position, null, null, string.Empty, null, null, null);
    }
}
