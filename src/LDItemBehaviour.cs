/*
 * Runs one action, chosen by behaviourType, when StartScript is called. The actions are an NPC
 * chat dialog with a camera move, an aquarium click notification, several multiplayer quest
 * actions (nixing the local player, adding flag items, pushing a button state to sync objects), a
 * denix ability, a delivery notification, a ray dispenser level-up, a mecha hit, the wheel game,
 * or a world event collection. Only NPCChat continues the script chain, from OnNextChat when its
 * dialog button is clicked. The camera move and the layout load finish independently, and the
 * dialog appears only after both.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Scripts/LD/LD Item Behaviour")]
public class LDItemBehaviour : LDScript
{
    public enum BehaviourType
    {
        Aquarium,
        NixPlayer,
        StartQuest,
        DenixPlayer,
        ItemDelivery,
        NPCChat,
        SpaceRayShoot,
        QuestIntro,
        MechaNixHit,
        ItemStateChange,
        WheelGame,
        EndQuest,
        WorldEventCollection
    }

    public BehaviourType behaviourType;
    /// <summary>
    /// Camera target and camera position for the NPCChat move.
    /// </summary>
    public GameObject NPCChatFocusObject;
    public GameObject NPCChatPositionObject;


    /// <summary>
    /// Used by NPCChat: the layout asset to load, the root widget name, the text area name inside
    /// it, and the text shown.
    /// </summary>
    public string NPCChatLayout=string.Empty;
    public string NPCChatRoot=string.Empty;
    public string NPCChatWidget=string.Empty;
    public string NPCChatDialogue=string.Empty;
    public string ItemStateChangeCallback=string.Empty;
    /// <summary>
    /// ItemStateChange writes this as text into the matched sync object's PushState; for example, 2
    /// becomes "2".
    /// </summary>
    public int ItemStateElementNumber=-1;

    /// <summary>
    /// Read by OnNextChat: keep the chat camera when moving on to another script, and leave the
    /// main HUD as it is.
    /// </summary>
    public bool leaveCameraStateBehind;
    public bool leaveGUIStateBehind;
    public bool hideMainGUI;

    /// <summary>
    /// Both must be true for the chat root to be shown; whichever finishes second shows it.
    /// </summary>
    private bool mNPCChatLayoutLoaded;
    private bool mNPCChatCameraFocused;
    private AngleCamera mNPCChatAngleCamera;
    /// <summary>
    /// Combined with this object's name to form the dispatcher event, so each chat object gets its
    /// own event.
    /// </summary>
    private string mNPCChatEventName = "DoneLDDispatch";
    private EventDelegate mNPCChatEventDelegate = new EventDelegate();

    private GameObject mFreezPlayerEffectsGO = null;

    /// <summary>
    /// Holds each distinct collider that entered this object's trigger.
    /// </summary>
    private List<Collider> mlColliders = new List<Collider>();


    private bool mEditMode;

    public override void StartScript()
    {
        switch (behaviourType)
        {
            case BehaviourType.NPCChat:

                if (CameraManager.Instance != null)
                {
                    // Reuses the active camera's AngleCamera, adding one if it is missing.
                    mNPCChatAngleCamera = CameraManager.Instance.activeCamera.GetComponent<AngleCamera>();
                    if (mNPCChatAngleCamera == null)
                    {
                        mNPCChatAngleCamera = CameraManager.Instance.activeCamera.gameObject.AddComponent<AngleCamera>();
                    }
                    // If the camera is already focused on this object, no move is needed and the
                    // dialog can show as soon as the layout is ready.
                    if (mNPCChatAngleCamera.focusGO != NPCChatFocusObject)
                    {
                        // CameraFocusEnd runs when the camera move finishes and removes this
                        // listener itself.
                        NotificationService<bool>.AddListener("AngleCameraEnd", CameraFocusEnd);
                        mNPCChatAngleCamera.positionGO = NPCChatPositionObject;
                        // Uses OnInit for a first focus and OnContinue when switching focus from
                        // another object.
                        if (mNPCChatAngleCamera.focusGO == null)
                        {
                            mNPCChatAngleCamera.focusGO = NPCChatFocusObject;
                            mNPCChatAngleCamera.OnInit();
                        }
                        else
                        {
                            mNPCChatAngleCamera.focusGO = NPCChatFocusObject;
                            mNPCChatAngleCamera.OnContinue();
                        }

                        // Hidden while the camera moves; CameraFocusEnd shows it again.
                        UIWidget w = UIManager.Instance.root.FindWidget(NPCChatRoot);
                        if (w != null)
                        {
                            w.visible = false;
                        }
                    }
                    else
                    {
                        mNPCChatCameraFocused = true;
                    }
                }

                if (hideMainGUI)
                {
                    if (HUDManager.Instance != null)
                    {
                        HUDManager.Instance.ToggleMainHUD(false);
                    }
                }

                if(UIManager.Instance != null)
                {
                    UIWidget w = UIManager.Instance.root.FindWidget(NPCChatRoot);
                    // The layout is loaded only if its root widget is absent; an existing root is
                    // reused and only rewired.
                    if(w == null)
                    {
                        DownloadManager.LoadAsset(NPCChatLayout, OnLayoutLoaded, typeof(TreeNode));
                    }
                    else
                    {
                        SetButtonEvents();
                    }
                }
                break;
            case BehaviourType.Aquarium:
                if (UIManager.Instance.widgetUnderMouse != null)
                {
                    return;
                }
                // The mouse position is divided by the UI scale so it is compared in UI units;
                // clicks over the inventory dock are ignored.
                if (InventoryManager.InventoryDock.region.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale))
                {
                    return;
                }

                // Ignore mouse clikc when moving objects around
                if (GetComponent<BuilderMovableObject>() != null)
                {
                    return;
                }

                // In edit mode, clicks do not raise the aquarium event.
                if (!mEditMode)
                {
                    NotificationService<LDItemBehaviour>.Notify("AquariumClickEvent", this);
                }
                break;

            case BehaviourType.NixPlayer:
                {
                    MultiplayerQuest  quest =QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;

                    if (quest != null)
                    {
                        // If the local player is already nixed, nothing is sent again. Otherwise
                        // the state changes and a Freeze sync action is sent for the quest.
                        if (quest.participants[ClientManager.Instance.player.oid].participantState == ParticipantState.Nixed)
                        {
                            return;
                        }
                        quest.participants[ClientManager.Instance.player.oid].ChangeState(ParticipantState.Nixed, quest);
                        SyncManager.Instance.SyncActionNotify(quest.playerQuestId, null, null, "Freeze", null, null, null, true, false, null, null);
                    }
                }
                break;

            case BehaviourType.StartQuest:
                {
                    // These three cases need an active multiplayer quest and differ only in which
                    // flag item they add.
                    MultiplayerQuest quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
                    AddMultiplayerQuestItem(quest, quest.startFlagId);
                }
                break;
            case BehaviourType.EndQuest:
            {
                    MultiplayerQuest quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
                    AddMultiplayerQuestItem(quest, quest.endFlagId);
                }
                break;

            case BehaviourType.QuestIntro:
                {
                    MultiplayerQuest quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;
                    AddMultiplayerQuestItem(quest, quest.introFlagId);
                }
                break;
        
            case BehaviourType.DenixPlayer:
                // Expects the parent to carry a SyncMoveController; the ability targets that
                // player's oid.
                SyncMoveController playerSyncMoveController = transform.parent.gameObject.GetComponent<SyncMoveController>();
                
                if (playerSyncMoveController != null)
                {
                    AbilityManager.Instance.DoAbility(AbilityManager.AbilityType.DenixPlayer, playerSyncMoveController.oid);
                }
                break;
            case BehaviourType.ItemDelivery:
                NotificationService<GameObject>.Notify("DeliveryNotification", gameObject);
                break;

            case BehaviourType.SpaceRayShoot:
                
                CosmicBackpack backpack = PlayerController.Instance.transform.GetComponentInChildren<CosmicBackpack>();

                if(backpack != null)
                {
                    // The level-up is announced only when the backpack is full, with numItems at
                    // or above MAX_ITEMS.
                    if(backpack.numItems >= CosmicBackpack.MAX_ITEMS)
                    NotificationService<bool>.Notify(LDEventTriggerNames.RayDispenserLevelUp,true);
                }
            break;

            case BehaviourType.MechaNixHit:
                NotificationService<bool>.Notify("MechaNixHit",true);
            break;
            case BehaviourType.ItemStateChange:
                LDMultiStageTrigger multiStageTrigger = gameObject.GetComponent<LDMultiStageTrigger>();
                if(multiStageTrigger == null)
                    return;

                // The multi-stage trigger's button id names the sync object to change.
                string buttonID = multiStageTrigger.GetButtonID();

                MultiplayerQuest multiplayerQuest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer) as MultiplayerQuest;

                List<GSFSynchronizableObject> synchronizableObjects = new List<GSFSynchronizableObject>();
                // Only the first sync object with that unique name is changed; with no match, an
                // empty list is sent.
                foreach (GSFSynchronizableObject obj in multiplayerQuest.syncObjects)
                {
                    if (obj.uniqueName == buttonID)
                    {
                       GSFSynchronizableObject newObj = obj;
                       newObj.state["PushState"] = ItemStateElementNumber.ToString();
                       synchronizableObjects.Add(newObj);
                       break;
                    }
                }
                QuestManager.Instance.ManageSynchronizedObjects(multiplayerQuest.playerQuestId, multiplayerQuest.template.oid, multiplayerQuest.parentLocationId,
                    synchronizableObjects, (int)QuestManageSyncCommand.ADD_SYNC_ON_PARENT, null, null);
        break;
            case BehaviourType.WheelGame:
                WheelGameManager.Instance.StartGame(gameObject);
            break;

            case BehaviourType.WorldEventCollection:
                {
                    // Collects with the first spawn point key the dictionary enumerates; the loop
                    // breaks after one.
                    QuestBase quest = QuestManager.Instance.GetActiveQuest(QuestType.WorldEvent);
                    if (quest != null && quest.spawnPoints != null && quest.spawnPoints.Keys.Count > 0)
                    {
                        foreach (GSFOID key in quest.spawnPoints.Keys)
                        {
                            QuestManager.Instance.CollectQuestItem(quest, key.ToLong().ToString());
                            break;
                        }
                    }
                    else
                    {
                        Debug.Log("Missing SpawnPoints in the quest, in order to identify the itemId");
                    }
                }
                break;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // Each collider is recorded once, however often it re-enters.
        if (!mlColliders.Contains(collider))
        {
            mlColliders.Add(collider);
        }
    }

    public override void EndScript()
    {
    }

    public void SetEditMode(bool editMode)
    {
        this.mEditMode = editMode;
    }

   void CameraFocusEnd(bool done)
    {
        // One-shot: the listener is removed on the first AngleCameraEnd.
        NotificationService<bool>.RemoveListener("AngleCameraEnd", CameraFocusEnd);
        UIWidget w = UIManager.Instance.root.FindWidget(NPCChatRoot);
        // Shown here only if the layout is already wired. Otherwise SetButtonEvents shows it
        // later, because the focus flag is set below.
        if (w != null && mNPCChatLayoutLoaded)
        {
            w.visible = true;
        }
        else if (w != null)
        {
            w.visible = false;
        }
        mNPCChatCameraFocused = true;
    }

    void OnLayoutLoaded(string path, object treeNode, object param)
    {
        // Builds the loaded layout into the UI tree before wiring, so FindWidget can find the
        // root.
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);
        SetButtonEvents();
    }

    void SetButtonEvents()
    {
        Debug.Log("SetButtonEvents");
        UIWidget w = UIManager.Instance.root.FindWidget(NPCChatRoot);
        if (w != null)
        {
            USEventDispatcher scriptEvent;
            UIButton button = FindButton(w);
            if(button != null)
            {
                scriptEvent = button.AddScript<USEventDispatcher>();
                // For an object named Npc1, the dispatcher uses event DoneLDDispatchNpc1, and the
                // delegate below listens for "DoneLDDispatchNpc1: Click".
                scriptEvent.OnSerializeFrom(new TreeNode("Event", mNPCChatEventName + this.name));
                
                mNPCChatEventDelegate.eventName = mNPCChatEventName + this.name + ": Click";
                mNPCChatEventDelegate.callback = OnNextChat;
                mNPCChatEventDelegate.param = null;
                EventReceiver.RegisterEvent(mNPCChatEventDelegate);
            }
            UITextArea textArea = w.FindWidget(NPCChatWidget) as UITextArea;
            // The root must contain a UITextArea named NPCChatWidget.
            textArea.text = NPCChatDialogue;
            textArea.SetDirty();
            // Visible only once the camera has finished focusing.
            if (mNPCChatCameraFocused)
            {
                w.visible = true;
            }
            else
            {
                w.visible = false;
            }
            mNPCChatLayoutLoaded = true;
        }
    }

    /// <summary>
    /// Searches depth-first: returns the first UIButton found, checking each child before searching
    /// inside it and before later siblings.
    /// </summary>
    UIButton FindButton(UIWidget node)
    {
        if (node != null &&
            node.children != null)
        {

            foreach (UIWidget w in node.children)
            {
                if (w is UIButton)
                {
                    return w as UIButton;
                }
                else
                {
                    UIButton b = FindButton(w);
                    if (b != null)
                    {
                        return b;
                    }
                }
            }
        }
        return null;
    }

    void OnNextChat(object param)
    {
        // When there is no next script, or its name contains a colon, the chat ends. The dialog
        // and chat camera are removed regardless of leaveCameraStateBehind.
        if(string.IsNullOrEmpty(nextScript) || nextScript.Contains(":"))
        {
            UIWidget w = UIManager.Instance.root.FindWidget(NPCChatRoot);
            if(w != null)
            {
                w.visible = false;
                w.DestroySelf();
            }
            if (mNPCChatAngleCamera != null )
            {
                UnityEngine.Object.Destroy(mNPCChatAngleCamera);
            }
        }
        else if (LDScriptManager.Instance._ldscripts.ContainsKey(nextScript))
        {
            foreach(LDScript script in LDScriptManager.Instance._ldscripts[nextScript])
            {

                // If any next script is not another NPCChat, the dialog is torn down. When all of
                // them are NPCChat, the widget and camera are kept for the next line of dialogue.
                if (!(script is LDItemBehaviour) || ((script as LDItemBehaviour).behaviourType !=  LDItemBehaviour.BehaviourType.NPCChat))
                {
                    UIWidget w = UIManager.Instance.root.FindWidget(NPCChatRoot);
                    if (w != null)
                    {
                        w.visible = false;
                        w.DestroySelf();
                    }
                    if (mNPCChatAngleCamera != null && !this.leaveCameraStateBehind)
                    {
                        UnityEngine.Object.Destroy(mNPCChatAngleCamera);
                    }
                    break;
                }
            }
        }
        if (HUDManager.Instance != null && !this.leaveGUIStateBehind)
        {
            HUDManager.Instance.ToggleMainHUD(true);
        }

        // Unhooks this object's dispatcher and delegate, so a reused dialog does not fire this
        // handler again.
        UIWidget chatRoot = UIManager.Instance.root.FindWidget(NPCChatRoot);
        if (chatRoot != null)
        {
            UIButton button = FindButton(chatRoot);
            if (button != null)
            {
                button.RemoveScript<USEventDispatcher>();
            }
        }

        EventReceiver.UnregisterEvent(mNPCChatEventDelegate);
        // Advances the chain only after all cleanup.
        goToNextScript();
    }

    private void AddMultiplayerQuestItem(MultiplayerQuest quest, GSFOID itemId)
    {
        GSFObjectPosition position = new GSFObjectPosition();

        position.x = 0;
        position.y = 0;
        position.z = 0;

        // Adds one flag item at the current zone's origin, with no reply callbacks.
        QuestManager.Instance.AddQuestItem(quest.playerQuestId, quest.template.oid, string.Empty, itemId, 1, string.Empty,
                                            ZoneManager.Instance.currentZone.oid, position, null, null, string.Empty, null, null , null);
    }
}
