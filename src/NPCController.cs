/*
 * Drives one NPC in the world. OnInit asks the quest and store services for this NPC's data, and
 * the quest reply runs through GetQuestFromNPCHandler, the texture loaders and ShowIcon before
 * OnLoadComplete and changeIcon show a floating icon above the NPC. Update measures the player's
 * distance every frame and uses it to toggle clickability, turn the NPC, greet, and switch the
 * looping emote coroutines, which are started by name so StopAllAnimationCoroutine can stop them.
 * Task and store events arrive through NotificationService listeners registered in OnInit and
 * removed in OnDestroy. currentNpc and both tree nodes must be set before OnInit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCController : NPCBaseScript
{
	#region Variables
	/// <summary>
	/// Minimum seconds between two greetings of the same NPC. InsideRadius compares cGreetingTimer
	/// with Time.time minus this value, so a greeting at t=100 allows the next one from t=130.
	/// </summary>
	private const float cGreetingDelay = 30f;
	
	/// <summary>
	/// Talk and TaskAskedCallback move the camera further out only for Medium; Small and Large both
	/// use the default offset.
	/// </summary>
	public enum NPCSize
	{
		Small,
		Medium,
		Large
	}
	
	// purposely public
	public NPCSize mNPCSize;
	
	// Script Directable Animations
	public string idleAnimation = "idle";
	/// <summary>
	/// Each of these names is passed to mEmote.PlayEmote. taskAnimation is also copied into
	/// mToggleTaskAnimation, which Update swaps with idleAnimation as the player moves closer or
	/// further away.
	/// </summary>
	public string breathAnimation = "breathing";
	public string taskAnimation = "overHere";
	public string rotateLeft = "rotateLeft";
	public string rotateRight = "rotateRight";
	public string communication = "communication";

	// Can Be Editable
	public float approachDistance = 4f;
	/// <summary>
	/// Yaw difference in degrees that InsideRadius needs before it turns the NPC. The difference is
	/// taken from raw eulerAngles.y values in the 0–360 range without wrapping, so headings of 350
	/// and 10 give 340.
	/// </summary>
	public float rotationGap = 25f;
	public bool facePlayer = true;
	/// <summary>
	/// When false, changeIcon replaces any requested icon type with None, so this NPC never shows a
	/// task icon.
	/// </summary>
	public bool allowTasks = true;
	public string skillName = string.Empty;
	public string npcName = string.Empty;
	public string npcEntityName = string.Empty;
	public string npcURL = string.Empty;

	// Hide Externally
	private string mTaskIconUnity = "taskIcon.unity3d";
	/// <summary>
	/// Combined with NPCManager's lockedNpcs list in the locked property; either one can lock the
	/// NPC.
	/// </summary>
	private bool mManualLock;
	/// <summary>
	/// Set once the proximity dialog clip has been requested, so it is loaded only once per
	/// approach. OutsideRadius stops the sound and clears this flag.
	/// </summary>
	private bool mGreetingDialogInit;
	private bool mInsideRadius;
	
	// Store Experiement
	public float screenOffset;
	
	/// <summary>
	/// Built by OpenNPCStoreSkinCallback from a downloaded texture, then given faces from
	/// storeUISkinTextAsset.
	/// </summary>
	public UISkin storeUISkin;
	public GSFAsset storeUISkinAsset;
	public GSFAsset storeUISkinTextAsset;
	
	public List<string> welcomeCaption;
	public List<string> goodByeCaption;
	public List<string> buyCaption;
	public List<string> noMoneySelectedItem;
	public List<string> lockedSelectedItem;
	public List<string> goodSelectedItem;
	
	/// <summary>
	/// Searched by GetSpawnCountHandler for the first asset whose resName contains the next spawn
	/// point name.
	/// </summary>
	public List<GSFAsset> spawnAssets;
	/// <summary>
	/// Holds the previous initialLocation when a follow task moves it. TaskQuitCallback copies it
	/// back and TaskCompletedCallback overwrites it.
	/// </summary>
	public GameObject origInitialLocation;
	public GameObject initialLocation;
	public Texture2D portrait;
	
	private bool mTaskCompleted;
	private GameObject mIcon;
	private bool mInSight;
	/// <summary>
	/// Time.time at which the current one-shot emote ends. It gates greeting, turning and the
	/// restart in WaitAndIdle; 0 means none has played yet.
	/// </summary>
	private float mGreetAnimation;
	/// <summary>
	/// Written in InsideRadius just before the yaw gap is measured.
	/// </summary>
	private Quaternion mRotationPrevious;
	private string mNPCStoreLayout = "UI/Layouts/NPCStore_Layout.txt";
	
	private Properties mProperties;
	
	/// <summary>
	/// This would be for only one task at a time basis
	/// </summary>
	private Task mCurrentTask;
	
	/// <summary>
	/// Camera whose end event came while another menu was open. Update replays AngleViewCameraEnd
	/// with it once the default HUD or tutorial arrow is back.
	/// </summary>
	private AngleViewCamera mWaitForUIToClose = null;
	private TreeNode mEmoteTreeNode;
	private TreeNode mRelationshipTreeNode;
	private NPCEmotes mEmote;
	private NPCRelationships mRelationship;

	/// <summary>
	/// This NPC's server id. Every broadcast callback compares against it, because the same events
	/// reach every NPCController.
	/// </summary>
	private GSFOID mCurrentNpc;
	/// <summary>
	/// Null means the NPC has no quest. ShowIcon, Greeting and the task callbacks branch on it.
	/// </summary>
	private TaskController.QuestInfo mQuest;
	
	private GSFOID mStoreId;
	/// <summary>
	/// Set once this NPC's store reply has arrived, so GetNPCStore will not request it again.
	/// </summary>
	private bool mGotStore;
	/// <summary>
	/// True from OpenNPCStore until CloseNPCStore. It stops a second store opening and makes
	/// TaskAskedCallback ignore task requests while the store is open.
	/// </summary>
	private bool mGetNPCStore;
	
	private bool mHomeShop;
	
	// This makes sure that NPCController knows that this is a world switch so it doesn't have to request quest states again.
	public bool callGetNPCQuestOffer = false;
	
	/// <summary>
	/// Name of the coroutine method restarted after one-shot emotes: either "Idle" or
	/// "TaskIdleIdle".
	/// </summary>
	private string mLoopAnimation = "Idle";
	private float mRotationSpeed = 6f;
	
	/// <summary>
	/// Keys into mEmote.emoteDictionary. AddChatEmote replaces the entry under each key whenever
	/// new bubble text arrives.
	/// </summary>
	private string mInstantBubble = "InstantPopUpBubble";
	private string mTaskEmote = "TaskEmote";
	public Task currentTask;
	
	public enum TaskIcon
	{
		Reward,
		Quest,
		Task,
		Storythread,
		MembersOnly,
		Locked,
		None
	}
	
	/// <summary>
	/// Kept apart from the taskIcon property. changeIcon writes it last, so it always holds the
	/// last requested type after allowTasks is applied.
	/// </summary>
	private TaskIcon mTaskIcon = TaskIcon.None;
	/// <summary>
	/// True from a task being asked until it is declined, completed (when not a subtask) or quit.
	/// While true, OpenNPCStore returns early and no quest icon is loaded.
	/// </summary>
	private bool mTaskIconHide;
	
	private string mMembersOnlyTextureName = "UI/Skins/NPC_Members_Only.png";
	
	/// <summary>
	/// Time.time of the last greeting; 0 means this NPC has not greeted yet.
	/// </summary>
	private float cGreetingTimer = 0f;
	
	/// <summary>
	/// Records that this NPC raised a chat bubble, so RemoveChatBubble only destroys the shared NPC
	/// chat layout in that case.
	/// </summary>
	private bool mChatBubble = false;
	
	/// <summary>
	/// Makes the approach rule event and the clickable change fire once per entry into
	/// approachDistance instead of every frame.
	/// </summary>
	private bool mTriggeredApproachEvent;
	/// <summary>
	/// Shared by all NPCs; AngleViewCameraEnd sets it to the NPC whose task description is being
	/// shown.
	/// </summary>
	public static NPCController clikedNPC = null;
	
	/// <summary>
	/// Emote played first in each TaskIdleIdle cycle; Update sets it to idleAnimation near the NPC
	/// and to taskAnimation further away.
	/// </summary>
	private string mToggleTaskAnimation;
	
	public bool autoTrigger;
	
	/// <summary>
	/// Instance made from a quest prefab named by the "loadcollider" entry, destroyed in
	/// ResetAutoTriggerTask.
	/// </summary>
	private GameObject mWallCollider = null;
	/// <summary>
	/// Nullable so ResetAutoTriggerTask shows the Reputation button again only if AutoTriggerTask
	/// actually hid it.
	/// </summary>
	private bool? mWasRPVisible = null;
	private bool mAlreadyAutoTriggered = false;
	private bool mAutoTriggerHandled = false;
	/// <summary>
	/// Radius for autoTrigger; the quest's "autotrigger_distance" entry can replace it.
	/// </summary>
	private float mAutoTriggerDist = 3f;
	
	/// <summary>
	/// Set by OnJsonLoaded when the quest has proximity text; Greeting then shows that bubble
	/// instead of the relationship emote.
	/// </summary>
	private bool mTriggerTaskEmote = false;

	/// <summary>
	/// Copied from OpenNPCStore's argument. When true, the camera move is skipped and the store UI
	/// opens at once.
	/// </summary>
	public bool mShowNPCStoreUIOnly = false;
	
	private Texture mMembersOnly;
	private Texture mLockedIcon;

	public bool locked
	{
		get 
		{
			// Looked up on every read, so a lock change in NPCManager takes effect without
			// notifying this NPC.
			return mManualLock || NPCManager.Instance.lockedNpcs.Contains(currentNpc);
		}
		set
		{
			mManualLock = value;
		}
	}
	
	public bool insideRadius
	{
		get { return mInsideRadius; }
	}
	
	public Vector3 lastPlayerTaskAskedPosition
	{
		get; set;
	}

	/// <summary>
	/// Write-only inputs read by OnInit (SetAnimation and the relationship setup), so they must be
	/// assigned before it runs.
	/// </summary>
	public TreeNode emoteTreeNode
	{
		set { mEmoteTreeNode = value; }
	}

	public TreeNode relationshipTreeNode
	{
		set { mRelationshipTreeNode = value; }
	}

	public NPCEmotes emote
	{
		get { return mEmote; }
	}
	
	public GSFOID currentNpc
	{
		get { return mCurrentNpc; }
		set { mCurrentNpc = value; }
	}
	
 	public TaskController.QuestInfo quest
	{
		get { return mQuest; }
		set { mQuest = value; } 
	}

	public bool taskCompleted
	{
		get { return mTaskCompleted; }
		set { mTaskCompleted = value; }
	}

	#region Task Icon
	/// <summary>
	/// The setter only stores the value; unlike changeIcon it does not retexture, enable or disable
	/// the icon.
	/// </summary>
	public TaskIcon taskIcon
	{
		get
		{
			return mTaskIcon;
		}
		set
		{
			mTaskIcon = value;
		}
	}
	#endregion
	
	public GSFOID storeId
	{
		get
		{
			return mStoreId;
		}
	}
	
	public bool homeShop
	{
		get
		{
			return mHomeShop;
		}
		set
		{
			mHomeShop = value;
		}
	}
	#endregion Variables
	
	#region MonoBehaviour Functions
	/// <summary>
	/// Enabling the component restarts Update; the emote loops are started again elsewhere, for
	/// example by Activate.
	/// </summary>
	private void BecameVisible()
	{
		enabled = true;
	}

	private void BecameInvisible()
	{
		// Disabling stops Update, and the Idle and TaskIdleIdle loops end at their next
		// while(enabled) check; the explicit stop ends them at once.
		enabled = false;
		StopAllAnimationCoroutine();
	}

	/// <summary>
	/// Order matters: the quest and store requests start first, Properties must exist before
	/// PropertyClickable has any effect, and SetAnimation must create mEmote before anything plays
	/// an emote.
	/// </summary>
	public void OnInit()
	{ 
		NotificationService<KeyValuePair<GSFOID, TaskController.QuestInfo>>.AddListener("TriggerTeleport", new CallbackDelegate<KeyValuePair<GSFOID, TaskController.QuestInfo>>(TriggerTeleport));
		
		// Both replies arrive later through callbacks that check they belong to this NPC.
		GetNPCQuest();
		GetNPCStore();

		mProperties = gameObject.GetComponent<Properties>();

		if (mProperties == null)
		{
			mProperties = gameObject.AddComponent<Properties>();
		}

		mProperties.RadialType = RadialMenuManager.RadialType.NPC;
		// The radial menu shows the name without its "NPC_" prefix.
		mProperties.radialName = ReplaceName(npcName);
		PropertyClickable(false);
		
		// Starts with the task emote; Update changes it later depending on distance.
		mToggleTaskAnimation = taskAnimation;
		SetAnimation();
		
		mRelationship = new NPCRelationships();
		mRelationship.SerializeFrom(mRelationshipTreeNode);
		
		// OnDestroy removes these listeners in the same form. Note that "Task" also goes to
		// TaskCompletedCallback, and both failure events go to TaskQuitCallback.
		NotificationService<Task>.AddListener("TaskAsked", new CallbackDelegate<Task>(TaskAskedCallback));
		NotificationService<Task>.AddListener("TaskAccepted", new CallbackDelegate<Task>(TaskAcceptedCallback));
		NotificationService<Task>.AddListener("TaskDeclined", new CallbackDelegate<Task>(TaskDeclinedCallback));
		NotificationService<Task>.AddListener("TaskCompleted", new CallbackDelegate<Task>(TaskCompletedCallback));
		NotificationService<Task>.AddListener("TaskFailed", new CallbackDelegate<Task>(TaskQuitCallback));
		NotificationService<Task>.AddListener("TaskQuitted", new CallbackDelegate<Task>(TaskQuitCallback));
		NotificationService<Task>.AddListener("Task", new CallbackDelegate<Task>(TaskCompletedCallback));
		
		NotificationService<Object>.AddListener(NPCManager.cNPCManagerLocksUpdateEvent, UpdateLock);
		
		// Check if mission is complete and get new/more missions from these NPCs.
		if(mCurrentNpc == new GSFOID(4, 13, 0, 4098445) ||
			mCurrentNpc == new GSFOID(4, 13, 0, 5090021))
		{
			// Only these two NPC ids ask for new tasks when a mission success window closes.
			NotificationService<bool>.AddListener("CloseMissionSuccess", CheckNewTasks);
		}

		//hack. The ideal content production flow should name every NPC in the NPC collection, not here.
		if(!string.IsNullOrEmpty(npcEntityName) && gameObject.GetComponent<NPCName>() == null)
			gameObject.AddComponent<NPCName>().NPCname = npcEntityName;
	}
	
	/// <summary>
	/// ShowIcon may start an asynchronous download, so mIcon can still be null here; EnableIcon
	/// sets its position once it arrives.
	/// </summary>
	public override void Activate()
	{
		ShowIcon();

		if (mIcon != null)
		{
			Vector3 iconPosition = transform.position;
			
			// The icon sits 1.2 times the collider height above the NPC's origin, so a capsule 2
			// units tall puts it 2.4 units up. A capsule whose name contains "IGNORE" makes the
			// code use the box collider instead.
			if (transform.GetComponentInChildren<CapsuleCollider>() != null &&
				!transform.GetComponentInChildren<CapsuleCollider>().name.Contains("IGNORE"))
			{
				iconPosition.y += (transform.GetComponentInChildren<CapsuleCollider>().height * 1.2f);
			}
			else if (transform.GetComponentInChildren<BoxCollider>() != null)
			{
				iconPosition.y += (transform.GetComponentInChildren<BoxCollider>().bounds.size.y * 1.2f);
			}
			
			mIcon.transform.position = iconPosition;
		}
		
		// Restarts whichever loop, Idle or TaskIdleIdle, mLoopAnimation currently names.
		StartCoroutine(mLoopAnimation);
	}
	
	public override void Deactivate()
	{
		PropertyClickable(false);
		CloseIcon();
		StopAllAnimationCoroutine();
	}

	public void RemoveIcon()
	{
		if (mIcon != null)
		{
			// DestroyImmediate removes the icon right away, so a later ShowIcon in the same frame
			// sees mIcon as null and downloads a new one.
			DestroyImmediate(mIcon);
			mIcon = null;
		}
	}

	/// <summary>
	/// Download callback from LoadMembersOnlyTexture. A failed load is logged and the icon is left
	/// as it is.
	/// </summary>
	private void MembersOnlyLoaded(string path, object asset, object param)
	{
		mMembersOnly = asset as Texture;
		if (mMembersOnly == null)
		{
			Debug.LogError(string.Format("NPCController: mMembersOnly = null, name = {0}", gameObject.name));
			return;
		}
		ShowIcon();
	}
	
	/// <summary>
	/// Download callback for the level-lock texture. If no icon object exists yet, the icon prefab
	/// is loaded with Locked as its type; otherwise ShowIcon retextures the existing one.
	/// </summary>
	private void UnlockLevelLoaded(string path, object asset, object param)
	{
		mLockedIcon = asset as Texture;
		if(mLockedIcon == null)
		{
			Debugger.LogError(string.Format("NPCController: mLockedIcon = null, name = {0}", gameObject.name));
			return;
		}
		
		if (mIcon == null)
		{
			DownloadManager.LoadAsset(mTaskIconUnity, OnLoadComplete, typeof(GameObject), TaskIcon.Locked, true);
		}
		else
		{
			ShowIcon();
		}
	}
	
	/// <summary>
	/// Callback used when GetNPCQuest finds the NPC locked. It always loads the icon prefab with
	/// the MembersOnly type, without going through ShowIcon.
	/// </summary>
	private void MembersOnlyLoadedForNPCQuest(string path, object asset, object param)
	{
		mMembersOnly = asset as Texture;
		if (mMembersOnly == null)
		{
			Debug.LogError(string.Format("NPCController: mMembersOnly = null, name = {0}", gameObject.name));
			return;
		}
		DownloadManager.LoadAsset(mTaskIconUnity, OnLoadComplete, typeof(GameObject), TaskIcon.MembersOnly, true);
	}

	/// <summary>
	/// Runs on NPCManager's lock-update broadcast. When this NPC becomes unlocked it drops the lock
	/// texture and icon and asks for its quest again.
	/// </summary>
	public void UpdateLock(Object someObject)
	{
		if(mLockedIcon != null && !locked)
		{
			mLockedIcon = null;
			changeIcon(TaskIcon.None);
			RemoveIcon();
			GetNPCQuest();
		}
		// this will update and see if it's a mission NPC, which would be a higher priority icon
		else if(TaskController.Instance.currentTask != null && mTaskIcon != TaskIcon.MembersOnly &&
				TaskController.Instance.currentTask.NpcController != null && TaskController.Instance.currentTask.NpcController != this)
		{
			GetNPCQuest();
		}
	}
	
	/// <summary>
	/// Broadcast to every NPC; only the one whose id matches moves the player and takes the quest.
	/// </summary>
	private void TriggerTeleport(KeyValuePair<GSFOID, TaskController.QuestInfo> testTask)
	{
		if(testTask.Key == mCurrentNpc)
		{
			// Clearing this marks that the quest now comes from the teleport payload instead of a
			// new offer request.
			callGetNPCQuestOffer = false;
			
			// Puts the player one unit in front of the NPC, turned 180 degrees from the NPC's yaw
			// so the two face each other.
			PlayerController.Instance.position = transform.position + transform.forward;
			
			Vector3 facing = gameObject.transform.rotation.eulerAngles + (new Vector3(0,180,0));
			PlayerController.Instance.rotation = Quaternion.Euler(facing);
			
			mQuest = testTask.Value;
		
			ShowIcon();
		}
	}
	
	public bool IsNPCStoreOpen()
	{
		return mGetNPCStore;
	}
	
	public void ShowStore()
	{
		// The shop entry in the NPC radial menu is shown only once a store id has arrived for this
		// NPC.
		if(storeId != null)
		{
			UIManager.Instance.root.FindWidget("NPC_Radial").FindWidget("NPC Shop").visible = true;
		}
	}
	
	public void HideStore()
	{
		if(storeId == null)
		{
			UIManager.Instance.root.FindWidget("NPC_Radial").FindWidget("NPC Shop").visible = false;
		}
	}
	
	public void CloseNPCStore()
	{
		mGetNPCStore = false;
	}
	
	/// <summary>
	/// The "Got NPC Store" broadcast reaches every NPC, so NPCStoreCallback keeps only the reply
	/// whose npcId matches currentNpc.
	/// </summary>
	private void GetNPCStore()
	{
		if(!mGotStore)
		{
			NotificationService<GSFStore>.AddListener("Got NPC Store", new CallbackDelegate<GSFStore>(NPCStoreCallback));
			NPCStoreManager.Instance.GetStoreId(null, mCurrentNpc);
		}
	}
	
	private void NPCStoreCallback(GSFStore npcStore)
	{
		if(npcStore != null && npcStore.npcId == currentNpc)
		{
			// After this NPC's own reply it stops listening and records the store id that
			// ShowStore and the shop UI use.
			NotificationService<GSFStore>.RemoveListener("Got NPC Store", new CallbackDelegate<GSFStore>(NPCStoreCallback));
			mGotStore = true;
			mStoreId = npcStore.oid;
		}
	}
	
	/// <summary>
	/// Starts the store flow. Home shops go to HomeShopManager; other stores download the layout
	/// first and continue in OpenNPCStoreCallback and EndAngleView.
	/// </summary>
	public void OpenNPCStore(bool ShowUIOnly)
	{
		// Ignored while a task dialog has hidden the icon or a store is already opening.
		if(mTaskIconHide || mGetNPCStore)
			return;

		mShowNPCStoreUIOnly = ShowUIOnly;
		mGetNPCStore = true;
		
		if(RadialMenuManager.Instance.activeMenu != null) 
			RadialMenuManager.Instance.activeMenu.Close();
		
		if(mHomeShop)
		{
			OpenHomeShop();
		}
		else
		{
			DownloadManager.LoadAsset(mNPCStoreLayout, OpenNPCStoreCallback, typeof(TreeNode), null, false);
		}
			
		// Unpaused here; InitNPCStoreCallback pauses the player again once the store has finished
		// starting, but only in UI-only mode.
		PlayerController.isPaused = false;
		
		HUDManager.Instance.ToggleCameraMovementHUD(true);
		RemoveChatBubble();
	}
	
	/// <summary>
	/// First step of a three-step chain: skin texture, then the face definitions from
	/// storeUISkinTextAsset, then the store layout.
	/// </summary>
	private void OpenNPCStoreSkinCallback(string path, object texture, object param)
	{
		storeUISkin = new UISkin();
		storeUISkin.name = path;
		storeUISkin.texture = texture as Texture2D;

		DownloadManager.LoadAsset(storeUISkinTextAsset, OpenNPCStoreFacesCallback, typeof(TreeNode), null, false, false);
	}
	
	private void OpenNPCStoreFacesCallback(string path, object node, object param)
	{
		SerializeTextureFrom(node as TreeNode, ref storeUISkin);
		DownloadManager.LoadAsset(mNPCStoreLayout, OpenNPCStoreCallback, typeof(TreeNode), null, false);
	}
	
	/// <summary>
	/// The layout is added to the UI tree but hidden until the camera finishes moving (or at once
	/// in UI-only mode), when EndAngleView shows it.
	/// </summary>
	private void OpenNPCStoreCallback(string path, object node, object param)
	{
		// Serializing the UI
		UIManager.Instance.SerializeFrom(node as TreeNode);
		UIManager.Instance.root.FindWidget("root uiwidget NPCStore_Layout").visible = false;
		
		HUDManager.Instance.ToggleCameraMovementHUD(true);

		if(!mShowNPCStoreUIOnly)
		{
			NotificationService<AngleViewCamera>.AddListener("AngleViewCameraEnd", EndAngleView);
			// Frames this NPC with a fixed offset and angle; EndAngleView runs when the camera
			// finishes.
			RadialMenuManager.Instance.ActivateCamera(new Vector3(1.6f, -0.4f, 0.1f), -15f, false, gameObject);
		}
		else
		{
			EndAngleView(null);  
		}
	}

	/// <summary>
	/// Second half of the store opening. In a multiplayer session it destroys the layout and
	/// returns; otherwise it starts the store manager, opens the shop for this NPC's store id and
	/// name, and shows the layout.
	/// </summary>
	private void EndAngleView(AngleViewCamera cam)
	{
		RemoveChatBubble();

		if(!mShowNPCStoreUIOnly)
		{
			// The listener exists only when OpenNPCStoreCallback added it, so it is removed only
			// in that case.
			NotificationService<AngleViewCamera>.RemoveListener("AngleViewCameraEnd", EndAngleView);
		}
		
		HUDManager.Instance.ToggleCameraMovementHUD(false);
		
		UIWidget npcLayout = UIManager.Instance.root.FindWidget("root uiwidget NPCStore_Layout");
		
		TradingManager.Instance.StopTradingSession();
		
		if(QuestManager.Instance.isMultiplayerRunning)
		{
			if(npcLayout != null)
			{
				npcLayout.DestroySelf();
			}

			if (ResolutionManager.Instance.playerNames)
			{
				EntityName.ShowAll = true;
			}
			
			return;
		}
		
		// Registered before Init, so the "Init NPC Store" reply handled by InitNPCStoreCallback is
		// not missed.
		NotificationService<bool>.AddListener("Init NPC Store", new CallbackDelegate<bool>(InitNPCStoreCallback));
		
		USNPCStoreManager.Instance.Init();

		USNPCStoreManager.Instance.currentNPC = mCurrentNpc;;
		
		if (npcLayout != null)
		{
			USNPCShopRoot script = npcLayout.GetScript<USNPCShopRoot>();
			
			if (script != null)
			{
				script.Open(storeId, npcName);
			}
		}
		
		USNPCStoreManager.Instance.SetCaption();
		
		UIManager.Instance.root.FindWidget("root uiwidget NPCStore_Layout").visible = true;
	}
	
	private void OpenHomeShop()
	{
		if(!mShowNPCStoreUIOnly)
		{
			NotificationService<AngleViewCamera>.AddListener("AngleViewCameraEnd", EndHomeShopAngleView);
			RadialMenuManager.Instance.ActivateCamera(new Vector3(1.95f, 0.5f, 0f), -15f, false, gameObject);
		}
		else
		{
			EndHomeShopAngleView(null);  
		}
	}
	
	/// <summary>
	/// Home-shop version of EndAngleView. Multiplayer sessions return early here too, before
	/// HomeShopManager opens.
	/// </summary>
	private void EndHomeShopAngleView(AngleViewCamera cam)
	{
		if(!mShowNPCStoreUIOnly)
		{
			NotificationService<AngleViewCamera>.RemoveListener("AngleViewCameraEnd", EndHomeShopAngleView);
		}
		
		HUDManager.Instance.ToggleCameraMovementHUD(false);
		TradingManager.Instance.StopTradingSession();
		
		if(QuestManager.Instance.isMultiplayerRunning)
		{
			if (ResolutionManager.Instance.playerNames)
			{
				EntityName.ShowAll = true;
			}
			return;
		}
		
		HomeShopManager.Instance.Open(this);
	}
	
	private void InitNPCStoreCallback(bool success)
	{
		// Handles the reply once, then hands this controller to the store manager.
		NotificationService<bool>.RemoveListener("Init NPC Store", new CallbackDelegate<bool>(InitNPCStoreCallback));
		
		if(mShowNPCStoreUIOnly)
			PlayerController.isPaused = true;
		
		USNPCStoreManager.Instance.NPCController = this;
	}

	/// <summary>
	/// Walks the tree, going down into "UI" nodes and reading each "Skin" node into skin; other
	/// tags are skipped.
	/// </summary>
	public void SerializeTextureFrom(TreeNode root, ref UISkin skin)
	{
		foreach (TreeNode childNode in root.children)
		{
			if (childNode.TagIs("UI"))
			{
				SerializeTextureFrom(childNode, ref skin);
			}
			else if (childNode.TagIs("Skin"))
			{
				SerializeSkinFrom(childNode, ref skin);
			}
		}
	}

	/// <summary>
	/// Returns false when the node is null or has no children. Otherwise it adds one face for each
	/// "Face" child and returns true.
	/// </summary>
	public bool SerializeSkinFrom(TreeNode root, ref UISkin skin)
	{
		if (root != null && root.children != null && root.children.Count > 0)
		{
			foreach (TreeNode childNode in root.children)
			{
				if (childNode.TagIs("Face"))
				{
					GetFace(childNode.AsString(), ref skin).SerializeFrom(childNode);
				}
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Always creates and appends a new face, so two Face nodes with the same name produce two
	/// entries.
	/// </summary>
	public UIFace GetFace(string name, ref UISkin skin)
	{
		UIFace face = new UIFace();

		face.name = name;
		skin.faces.Add(face);

		return face;
	}

	/// <summary>
	/// Removes every listener OnInit and GetNPCStore registered, using the same event names and
	/// handlers.
	/// </summary>
	private void OnDestroy()
	{
		NotificationService<KeyValuePair<GSFOID, TaskController.QuestInfo>>.RemoveListener("TriggerTeleport", 
																						   new CallbackDelegate<KeyValuePair<GSFOID, TaskController.QuestInfo>>(TriggerTeleport));
		
		NotificationService<Task>.RemoveListener("TaskAsked", new CallbackDelegate<Task>(TaskAskedCallback));
		NotificationService<Task>.RemoveListener("TaskAccepted", new CallbackDelegate<Task>(TaskAcceptedCallback));
		NotificationService<Task>.RemoveListener("TaskDeclined", new CallbackDelegate<Task>(TaskDeclinedCallback));
		NotificationService<Task>.RemoveListener("TaskCompleted", new CallbackDelegate<Task>(TaskCompletedCallback));
		NotificationService<Task>.RemoveListener("TaskFailed", new CallbackDelegate<Task>(TaskQuitCallback));
		NotificationService<Task>.RemoveListener("TaskQuitted", new CallbackDelegate<Task>(TaskQuitCallback));
		NotificationService<Task>.RemoveListener("Task", new CallbackDelegate<Task>(TaskCompletedCallback));
		
		NotificationService<bool>.RemoveListener("CloseMissionSuccess", CheckNewTasks);
		NotificationService<Object>.RemoveListener(NPCManager.cNPCManagerLocksUpdateEvent, UpdateLock);
		NotificationService<GSFStore>.RemoveListener("Got NPC Store", new CallbackDelegate<GSFStore>(NPCStoreCallback));
		
		// Cleans up the shared store manager whenever any NPC is destroyed.
		USNPCStoreManager.Instance.CleanUp();
		
		DestroyImmediate(mIcon);
	}

	public void SetClickableByProximity()
	{
		// Same distance test as IsInsideRadius: clickable within approachDistance and not
		// clickable beyond it.
		if (((PlayerController.Instance.transform.position - transform.position).magnitude <= approachDistance))
		{
			PropertyClickable(true);
		}

		else
		{
			PropertyClickable(false);
		}
	}

	/// <summary>
	/// Runs each frame while the component is enabled. It handles a deferred camera end, the
	/// distance bands, and keeping one status subscription on this NPC's current task.
	/// </summary>
	private void Update()
	{
		// Loading screen!, No need to execute.
		if (HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.LoadingScreen || HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.HelpGuide)
		{
			return;
		}

		// Unity's object-to-bool conversion: true only while a deferred camera reference is stored
		// and alive.
		if (mWaitForUIToClose)
		{
			if (HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.MainDefaultHUD ||
				HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.TutorialArrow
				)
			{
				AngleViewCameraEnd(mWaitForUIToClose);
				mWaitForUIToClose = null;
			}
		}
		
		// If within a certain range, and can see them then do animation
		if (PlayerController.Instance != null)
		{
			// Vector from the NPC to the player; its length chooses the bands below.
			Vector3 offset = PlayerController.Instance.transform.position - transform.position;

			if(autoTrigger)
			{
				AutoTriggerTask(offset);
			}

			// Make Property clickable
			if (offset.magnitude <= approachDistance)
			{
				if(!mTriggeredApproachEvent)
				{
					mTriggeredApproachEvent = true;
					// Sends the rule engine the NPC id as a decimal string of its long form, once
					// per entry.
					RuleEngineEventManager.Instance.PerformEvent<string>(RuleEngineEventManager.Actions.ApproachNPC, this.mCurrentNpc.ToLong().ToString());
					PropertyClickable(true);
				}

				// Stops the shared turn-to-camera behaviour while the player is near this NPC;
				// OutsideRadius turns it back on.
				FaceCameraOnIdle.allowTurning = false;

				InsideRadius();

				if(mToggleTaskAnimation != idleAnimation && offset.magnitude <= approachDistance/2)
				{
					mToggleTaskAnimation = idleAnimation;
				}
			}
			
			// Between half the approach distance and 50 units the NPC beckons with taskAnimation.
			// Beyond the full distance it also leaves the near state.
			if(offset.magnitude > approachDistance / 2 && offset.magnitude < 50f)
			{
				if(mToggleTaskAnimation != taskAnimation)
				{
					mToggleTaskAnimation = taskAnimation;
				}
				
				if (offset.magnitude > approachDistance)
				{
					if(mTriggeredApproachEvent)
					{
						mTriggeredApproachEvent = false;
						PropertyClickable(false);
					}
					OutsideRadius();
				}
			}

			if (offset.magnitude > 50f)
			{
				StopAllAnimationCoroutine();
			}

		}

		// Moves the OnChangeStatus handler from the old task to the new one, so the NPC never has
		// two subscriptions and never keeps one on a stale task.
		Task task = TaskController.Instance.currentTask;
		
		if (task != null && task.NPCId == currentNpc && mCurrentTask != task)
		{
			if (mCurrentTask != null)
			{
				mCurrentTask.OnChangeStatus -= ManageChangeTaskStatus;
			}

			mCurrentTask = task;
			mCurrentTask.OnChangeStatus += ManageChangeTaskStatus;
		}
	}

	/// <summary>
	/// Simple way to find out if we are inside the radius
	/// </summary>
	public bool IsInsideRadius()
	{
		return ((PlayerController.Instance.transform.position - transform.position).magnitude <= approachDistance);
	}

	/// <summary>
	/// Called through OnChangeStatus. Completion or a GoToNpc status switches an existing icon to
	/// Reward; quitting or failing clears the quest and asks for a new one.
	/// </summary>
	public void ManageChangeTaskStatus(Task pChangedTask)
	{
		// Check For Task Status Completion
		if (pChangedTask.Status == Task.StatusType.Completed || 
			pChangedTask.Status == Task.StatusType.GoToNpc)
		{
			if (mIcon != null)
			{
				mTaskCompleted = true;
				changeIcon(TaskIcon.Reward);
			}
		}	
		
		if (pChangedTask.Status == Task.StatusType.Quitted ||
			pChangedTask.Status == Task.StatusType.Failed)
		{
			ResetQuest();
		}
	}
	
	/// <summary>
	/// Asks for the quest once on entering mAutoTriggerDist and re-arms only after the player
	/// leaves. With a distance of 3, walking to 2.5 asks once, and going out to 3.5 and back asks
	/// again.
	/// </summary>
	private void AutoTriggerTask(Vector3 playerNpcOffset)
	{
		if(!mAlreadyAutoTriggered && playerNpcOffset.magnitude <= mAutoTriggerDist)
		{
				TaskController.Instance.AskTask(mQuest);
			mAlreadyAutoTriggered = true;
		}
		else if(mAlreadyAutoTriggered && playerNpcOffset.magnitude > mAutoTriggerDist)
		{
			mAlreadyAutoTriggered = false;
		}

		// The Reputation button stays hidden while auto-trigger is active; ResetAutoTriggerTask
		// shows it again using mWasRPVisible.
		if(HUDManager.Instance.IsButtonVisible(HUDManager.HUDButtons.Reputation))
		{
			mWasRPVisible = true;
			HUDManager.Instance.HideButton(HUDManager.HUDButtons.Reputation);
		}
	}

	/// <summary>
	/// Called once the auto-triggered task is accepted. It turns auto-trigger off, clears its
	/// flags, restores the HUD button and removes the loaded wall collider.
	/// </summary>
	private void ResetAutoTriggerTask()
	{
		autoTrigger = false;
		mAlreadyAutoTriggered = false;
		mAutoTriggerHandled = false;

		if(mWasRPVisible == true)
			HUDManager.Instance.ShowButton(HUDManager.HUDButtons.Reputation);

		if(mWallCollider != null) 
			Destroy(mWallCollider);
	}

	private void OutsideRadius()
	{
		// NPCs with an NPCWalk component skip all leave-radius handling.
		if (gameObject.GetComponent<NPCWalk>() != null)
		{
			return;
		}
			
		mInsideRadius = false;

		// Hands turning back to FaceCameraOnIdle and goes back to the plain Idle loop after a
		// greeting or task loop.
		if (mInSight )
		{
			FaceCameraOnIdle.allowTurning = true;

			StopAllAnimationCoroutine();
			mLoopAnimation = "Idle";
			mInSight = false;
			StartCoroutine(mLoopAnimation);
		}

		if(mGreetingDialogInit)
		{
			SoundManager.Instance.Stop();
			mGreetingDialogInit = false;
		}

		RemoveChatBubble();
	}

	private void RemoveChatBubble()
	{
		if(mChatBubble)
		{
			mChatBubble = false;
			UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Chat_Layout_NPC");
			if (widget != null)
			{
				widget.DestroySelf();
			}
		}
	}

   /// <summary>
   /// Per-frame near-player logic: turning toward the player, a single greeting or task loop, and
   /// the proximity dialog. Walking NPCs, locked NPCs, and NPCs while another NPC's task (or a
   /// reward sequence) is running return early.
   /// </summary>
   private void InsideRadius()
	{
		if (gameObject.GetComponent<NPCWalk>() != null)
		{
			return;
		}
			
		mInsideRadius = true;

		// Stays true unless this NPC owns the current task, in which case the greeting is replaced
		// by the task idle loop.
		bool Welcome = true;
		
		if(locked)
		{
			return;
		}
		
		if (TaskController.Instance.currentTask != null)
		{
			if (TaskController.Instance.currentTask.NpcController == this && !RewardSequenceManager.Instance.isActive)
			{
				Welcome = false;
			}
			else
			{
				return;
			}
		}

		if (facePlayer)
		{
			Vector3 targetDir = PlayerController.Instance.transform.position - transform.position;
			targetDir.y = 0;

			Quaternion rotationFacing = Quaternion.LookRotation(targetDir);

			mRotationPrevious = transform.rotation;

			// Raw yaw difference. Facing 90 with the player at 30 gives 60, which is over the
			// default gap of 25 and positive, so rotateLeft plays. PlayAnimation sets
			// mGreetAnimation, and the Slerp below runs until that time passes.
			float gap = mRotationPrevious.eulerAngles.y - rotationFacing.eulerAngles.y;

			if (Mathf.Abs(gap) > rotationGap)
			{
				// A new turn emote starts only when no one-shot emote is still playing, so it is
				// not restarted every frame.
				if (mGreetAnimation == 0 || Time.time > mGreetAnimation)
				{
					if (mEmote != null)
					{
						if (gap > 0)
						{
							PlayAnimation(rotateLeft);
						}
						else
						{
							PlayAnimation(rotateRight);
						}
					}
				}

				if (Time.time <= mGreetAnimation)
				{
					// Moves a fraction deltaTime × 6 of the remaining angle each frame; at 60 fps
					// that is 0.1 of the gap.
					transform.rotation = Quaternion.Slerp(transform.rotation, rotationFacing, Time.deltaTime * mRotationSpeed);
				}
			}
		}
		
		// A running task makes sure the greeting doesn't override the task animations.
		// This prevents npc from generically greating everyframe until the camera is active
		if (!mInSight && Time.time > mGreetAnimation && mCurrentTask == null && CameraManager.Instance.activeCamera != null)
		{
			// mInSight stops this block from firing again until OutsideRadius clears it, so the
			// greeting or task loop starts once per approach.
			mInSight = true;

			// Greets if this NPC never greeted or the last greeting was at least cGreetingDelay
			// seconds ago; otherwise an NPC with a quest goes straight to the task idle loop.
			if (Welcome && (cGreetingTimer == 0 || cGreetingTimer <= Time.time - cGreetingDelay))
			{
				StopAllAnimationCoroutine();
				StartCoroutine("Greeting");
				cGreetingTimer = Time.time;
			}
			else if (mQuest != null)
			{
				StopAllAnimationCoroutine();
				mLoopAnimation = "TaskIdleIdle";
				StartCoroutine(mLoopAnimation);
			}
		}
		
		// Loads the relationship-level dialog once per approach; AudioLoadedCallback plays it on
		// the dialogue channel when it arrives.
		if(SoundManager.Instance != null && !mGreetingDialogInit && NPCManager.Instance.listRelationships.ContainsKey(mCurrentNpc))
		{
			int level = NPCManager.Instance.listRelationships[mCurrentNpc].level;
			string path = mRelationship.GetRelationshipProximityDialog(level);

			if(!string.IsNullOrEmpty(path))
			{
				SoundManager.Instance.LoadAudioClip(path, AudioLoadedCallback, null, false);
				mGreetingDialogInit = true;
			}
		}
	}
	
	/// <summary>
	/// One greeting: it shows the relationship emote or, if the quest set proximity text, the task
	/// bubble, then after the emote's duration restarts the loop animation.
	/// </summary>
	IEnumerator Greeting()
	{ 
		mChatBubble = true;

		float duration = 0f;
		if(!mTriggerTaskEmote)
		{
			// The task-bubble branch leaves duration at 0, so the loop restarts after a
			// zero-second wait.
			duration = mEmote.PlayEmote(GetRelationshipName());
		}
		else
		{
			ShowChatBubbleOnly(mTaskEmote);
		}

		// Blocks turn emotes and a WaitAndIdle restart until the greeting ends.
		mGreetAnimation = Time.time + duration;
		yield return new WaitForSeconds(duration);
		if(mQuest != null) 
		{
			mLoopAnimation = "TaskIdleIdle";
		}
		StartCoroutine(mLoopAnimation);
	}
	
 	/// <summary>
 	/// Reuses an existing NPCEmotes component or adds one, then loads emotes from mEmoteTreeNode,
 	/// which must already be set.
 	/// </summary>
 	private void SetAnimation()
 	{
		mEmote = gameObject.GetComponent<NPCEmotes>();
		if(mEmote == null)
		{
			mEmote = gameObject.AddComponent<NPCEmotes>();
		}
		mEmote.OnInit(gameObject);
		
		mEmote.SerializeFrom(mEmoteTreeNode);
 	}
	
	private string GetRelationshipName()
	{
		// NPCs with no relationship entry use level 0 for the name lookup.
		int tempLevel = 0;
		if( NPCManager.Instance.listRelationships.ContainsKey(mCurrentNpc))
		{
			tempLevel = NPCManager.Instance.listRelationships[mCurrentNpc].level;
		}
		string name = mRelationship.GetRelationshipName(tempLevel);
			
		return name;
	}
	
	public NPCManager.NPCRelationship GetLevelPoints()
	{
		// Returns null when NPCManager holds no relationship for this NPC.
		if( NPCManager.Instance.listRelationships.ContainsKey(mCurrentNpc))
		{
			return NPCManager.Instance.listRelationships[mCurrentNpc];
		}
		return null;
	}
	
	private IEnumerator Idle()
	{
		float duration = 0;
		
		// Repeats idleAnimation for as long as the component stays enabled, waiting out each
		// emote's returned duration.
		while (enabled)
		{
			duration = mEmote.PlayEmote(idleAnimation);
			yield return new WaitForSeconds(duration);
		}
	}

	private IEnumerator TaskIdleIdle()
	{
		
		// With an NPCWalk component this waits only one frame and then runs the loop below.
		if (gameObject.GetComponent<NPCWalk>() != null)
		{
			yield return null;
		}
		
		float duration = 0;
		
		// Each cycle plays mToggleTaskAnimation once and idleAnimation twice. The toggle is read
		// at the start of each cycle, so a change from Update shows up on the next cycle.
		while (enabled)
		{
			duration = mEmote.PlayEmote(mToggleTaskAnimation);
			yield return new WaitForSeconds(duration);
					
			duration = mEmote.PlayEmote(idleAnimation);
			yield return new WaitForSeconds(duration);

			duration = mEmote.PlayEmote(idleAnimation);
			yield return new WaitForSeconds(duration);
		}
	}

	/// <summary>
	/// Started by name from PlayAnimation, PlayAnimationDuration and StopAnimationDuration. After
	/// the wait it restarts the loop only if no later one-shot emote has pushed mGreetAnimation
	/// past now.
	/// </summary>
	private IEnumerator WaitAndIdle(float duration)
	{
		yield return new WaitForSeconds(duration);

		if (Time.time >= mGreetAnimation)
		{
			StartCoroutine(mLoopAnimation);
		}
	}
	
	/// <summary>
	/// Plays a one-shot emote instead of the loop and schedules the loop to resume after it. The
	/// emote's length is returned to the caller.
	/// </summary>
	public float PlayAnimation(string animation)
	{
		StopAllAnimationCoroutine();
		float duration = mEmote.PlayEmote(animation, true);
		mGreetAnimation = Time.time + duration;
		// Unity's StopCoroutine(string) only stops coroutines started by name, which is why every
		// animation coroutine here is started with a string.
		StartCoroutine("WaitAndIdle", duration);
		
		return duration;
	}

	/// <summary>
	/// An NPC with a TriggerNPCTask partner passes the call on to that partner. Otherwise it plays
	/// the emote for a fixed length without moving mGreetAnimation.
	/// </summary>
	public void PlayAnimationDuration(string animation, float length)
	{
		// Was crashing when TriggerNPCTask was disabled
		NPCController otherNPC = null;
		if(GetComponent<TriggerNPCTask>() != null)
		{
			otherNPC = GetComponent<TriggerNPCTask>().GetOtherNPCController();
		}

		if(otherNPC != null)
		{
			otherNPC.PlayAnimationDuration(animation, length);
		}
		else
		{
			StopAllAnimationCoroutine();
			mEmote.PlayEmote(animation, true);
			StartCoroutine("WaitAndIdle", length);
		}
	}

	public void StopAnimationDuration()
	{
		StopAllAnimationCoroutine();
		// With a zero wait, the loop resumes on the next frame unless a one-shot emote is still
		// running.
		StartCoroutine("WaitAndIdle", 0f);
	}
	
	public void StopAllAnimationCoroutine()
	{
		// Stops every coroutine this class starts by name, so a new loop or one-shot never runs
		// alongside an old one.
		StopCoroutine("Idle");
		StopCoroutine("TaskIdleIdle");
		StopCoroutine("Greeting");
		StopCoroutine("WaitAndIdle");
	}
	
	public void PlayLevelUp()
	{
		// Player Level Up Animation
		PlayerController.Instance.gameObject.SendMessage("OnAnimation", "levelUp", SendMessageOptions.DontRequireReceiver);
		
		PlayAnimation("levelUp");
	}
	
	public void Talk()
	{
		// Moves the camera only if this NPC is the object selected in the radial menu.
		if (RadialMenuManager.Instance != null && RadialMenuManager.Instance.selectedObj == gameObject)
		{
			Vector3 camPosition = new Vector3(1.6f, -0.4f, 0.1f);
			if(mNPCSize == NPCSize.Medium)
			{
				camPosition = new Vector3(2.3f, -0.4f, 0.3f);
			}
			RadialMenuManager.Instance.ActivateCamera(camPosition, 0f, true);
		}
	}
	#endregion MonoBehaviour Functions

	#region Public Member Functions
	public Properties properties
	{
		get
		{
			return mProperties;
		}
	}

	public void PropertyClickable(bool click)
	{
		// Has no effect until OnInit has found or added the Properties component.
		if (mProperties != null)
		{
			mProperties.clickable = click;
		}
	}
	#endregion Public Member Functions

	#region Helper Functions
	/// <summary>
	/// Download callback for the icon prefab. param holds the TaskIcon requested by whoever started
	/// the load; it decides which click behaviour is attached and which texture region changeIcon
	/// shows.
	/// </summary>
	public void OnLoadComplete(string path, object gameObj, object param)
	{
		mIcon = Instantiate(gameObj as GameObject) ?? mIcon;

		// One shared parent for all NPC icons, found by name and created on first use.
		GameObject TaskIconParent = GameObject.Find("_TaskIcon_Parent");
		if ( TaskIconParent == null )
		    TaskIconParent = new GameObject("_TaskIcon_Parent");
		mIcon.transform.parent = TaskIconParent.transform;

		mIcon.name = this.npcName + "_" + mIcon.name;
		
		ChangeLayer(mIcon);

		// A kinematic, gravity-free Rigidbody lets the icon's colliders take part in physics
		// queries without the icon falling or being pushed.
		if (mIcon.GetComponent<Rigidbody>() == null)
		{
			mIcon.AddComponent<Rigidbody>();
			mIcon.GetComponent<Rigidbody>().isKinematic = true;
			mIcon.GetComponent<Rigidbody>().useGravity = false;
		}

		if (mIcon.GetComponent<FaceCamera>() == null)
		{
			mIcon.AddComponent<FaceCamera>();
		}
		
		// Adds a 0.6-unit box only when the prefab has no box collider, so the icon can be
		// clicked.
		if (mIcon.GetComponentInChildren<BoxCollider>() == null)
		{
			BoxCollider boxCollider = mIcon.AddComponent<BoxCollider>();
			boxCollider.size = new Vector3(.6f, .6f, .6f);
		}
		
		// MembersOnly icons get a billboard banner click within 5 units, Locked icons get no click
		// handler, and every other type opens this NPC through the camera-owning controller.
		if (mIcon.GetComponentInChildren<TriggerNPCAction>() == null)
		{
			if((int)param == (int)TaskIcon.MembersOnly)
			{
				BillboardEvent billboard = mIcon.AddComponent<BillboardEvent>();
				billboard.Banner = BillboardAdvertizingUIManager.Banner.NPCRelationship.ToString();
				billboard.AllowedClickDistance = 5f;
			}
			else if((int)param != (int)TaskIcon.Locked)
			{
				TriggerNPCAction trigger = mIcon.AddComponent<TriggerNPCAction>();
				trigger.script = this;
				trigger.clickScript = GetCameraController();
			}
		}

		changeIcon((TaskIcon)(int)param);
	}
	
	/// <summary>
	/// Shows one region of the icon texture by changing the material's UV scale and offset. Task
	/// uses scale 0.25 at offset 0.25, the second quarter of the strip; Quest uses one sixth of the
	/// width starting at 0.334. MembersOnly and Locked swap in a whole texture.
	/// </summary>
	public void changeIcon(TaskIcon type)
	{ 
		if (!allowTasks)
		{
			type = TaskIcon.None;
		}
		
		// Enabling comes first so the icon is visible and repositioned before it is retextured.
		if (type != TaskIcon.None)
		{
			EnableIcon();
		}
		
		switch (type)
		{
			case TaskIcon.Reward:
			{
				if (mIcon != null)
				{
					// A quest with quest asset children shows the Reward region at offset 0.75;
					// otherwise it shows the region at offset 0.
					if(mQuest != null && mQuest.questAssets != null && mQuest.questAssets.children != null && mQuest.questAssets.children.Count > 0)
					{
						mIcon.GetComponent<Renderer>().material.mainTextureScale = new Vector2(.25f, 1);
						mIcon.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(.75f, 0);
					}
					else
					{
						mIcon.GetComponent<Renderer>().material.mainTextureScale = new Vector2(.25f, 1);
						mIcon.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0f, 0);
					}
				}
				break;
			}
			
			case TaskIcon.Quest:
			{
				if (mIcon != null)
				{
					mIcon.GetComponent<Renderer>().material.mainTextureScale = new Vector2(.167f, 1);
					mIcon.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(.334f, 0);
				}
				break;
			}
			
			case TaskIcon.Task:
			{
				if (mIcon != null)
				{
					mIcon.GetComponent<Renderer>().material.mainTextureScale = new Vector2(.25f, 1);
					mIcon.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(.25f, 0);
				}
				break;
			}
			
			case TaskIcon.Storythread:
			{
				if (mIcon != null)
				{
					mIcon.GetComponent<Renderer>().material.mainTextureScale = new Vector2(.25f, 1);
					mIcon.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(.5f, 0);
				}
				break;
			}

			case TaskIcon.MembersOnly:
			{
				if (mIcon != null)
				{
					if (mMembersOnly != null)
					{
						mIcon.GetComponent<Renderer>().material.SetTexture("_MainTex", mMembersOnly);
						mIcon.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 1);
						mIcon.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);
					}
					else
						Debug.LogWarning("NPController: mMembersOnly = null, NPC name = " + gameObject.name); 
				}
				break;
			}
			
			case TaskIcon.Locked:
			{
				if (mIcon != null)
				{
					if(mLockedIcon != null)
					{
						mIcon.GetComponent<Renderer>().material.SetTexture("_MainTex", mLockedIcon);
						mIcon.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 1);
						mIcon.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);
					}
					else
						Debug.LogWarning("NPController: mLockedIcon = null, NPC name = " + gameObject.name);
				}
				break;
			}
			
			// Any other type, including None, hides the icon without destroying it.
			default:
			{
				if (mIcon != null)
				{
					DisableIcon();
		        }
				mTaskIcon = TaskIcon.None;
				
				break;
			}
		}
		
		mTaskIcon = type;
	}

	public void DisableIcon()
	{
		if (mIcon != null)
		{
			// Uses the legacy active property on the icon and every child, and also turns off
			// legacy particle renderers.
			mIcon.active = false;

			foreach (Transform t in mIcon.GetComponentsInChildren<Transform>())
			{
				t.gameObject.active = false;
			}

			foreach (ParticleRenderer p in mIcon.GetComponentsInChildren<ParticleRenderer>())
			{
				p.enabled = false;
			}
		}
	}

	public void EnableIcon()
	{
		if (mIcon != null)
		{
			mIcon.active = true;

			// The true argument includes inactive children, so children hidden by DisableIcon are
			// found and turned on again.
			foreach (Transform t in mIcon.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.active = true;
			}

			foreach (ParticleRenderer p in mIcon.GetComponentsInChildren<ParticleRenderer>())
			{
				p.enabled = true;
			}

			// Repositions with the same collider-height rule as Activate, so an icon loaded later
			// still sits at the right height.
			if (transform != null)
			{
				Vector3 iconPosition = transform.position;
				
				if (transform.GetComponentInChildren<CapsuleCollider>() != null &&
					!transform.GetComponentInChildren<CapsuleCollider>().name.Contains("IGNORE"))
				{
					iconPosition.y += (transform.GetComponentInChildren<CapsuleCollider>().height * 1.2f);
				}
				else if (transform.GetComponentInChildren<BoxCollider>() != null)
				{
					iconPosition.y += (transform.GetComponentInChildren<BoxCollider>().bounds.size.y * 1.2f);
				}
				
				mIcon.transform.position = iconPosition;	
			}
		}
	}
	
	private bool IsNPCForMembersOnly()
	{
		// Reads the NPC's own rule property and counts its "Tier" rules.
		GSFNPC npc = NPCManager.Instance.npcMap[currentNpc];
		
		if(npc != null)
		{
			// use NPC rule property and not rule engine here
			GSFRuleProperty npcRuleProperty = npc.ruleProperty;
			LockRulesParser.Counts counts = LockRulesParser.Instance.GetPropertyCountsFromAllRules(npcRuleProperty, false, "Tier");
			if(counts.comparator == ">=" && counts.current < counts.required && counts.required == 4) //tier 4 is members only
				return true;
		}
		return false;
	}
	
	/// @returns: -1 if NPC not locked. >1 if NPC-Level locked
	private int NPCUnlockLevel()
	{
		// Returns -1 when the NPC is not locked or has no rule property; otherwise it returns the
		// required value from its "Level" rules.
		int unlockLevel = -1;
		
		if(locked)
		{
			GSFNPC npc = NPCManager.Instance.npcMap[currentNpc];
			GSFRuleProperty npcRuleProperty = npc.ruleProperty;
			
			if(npcRuleProperty != null)
			{
				LockRulesParser.Counts counts = LockRulesParser.Instance.GetPropertyCountsFromAllRules(npc.ruleProperty, true, "Level");
				unlockLevel = counts.required;
			}
		}
		
		return unlockLevel;
	}
	
	/// <summary>
	/// Used when there is no active quest: it picks the members-only icon (free play only), the
	/// lock icon, or none.
	/// </summary>
	private void SetupIconForFreePlayMode()
	{
		if(GameSettings.isFreePlayMode)
		{
			if(IsNPCForMembersOnly())
				changeIcon(TaskIcon.MembersOnly);
			else
				changeIcon(locked ? TaskIcon.Locked : TaskIcon.None);
		}
		else
		{
			changeIcon(locked ? TaskIcon.Locked : TaskIcon.None);
		}
	}
	
	/// <summary>
	/// With an active quest the icon type is chosen in order: Storythread if the quest has asset
	/// children, then MembersOnly (free play and locked), then Locked, then Task. The prefab is
	/// downloaded the first time and retextured after that.
	/// </summary>
	public void ShowIcon()
	{
		// only show Task Icon for active Quests
		if (mQuest != null && this.isActive)
		{
			TaskIcon type = TaskIcon.Task;
			if(mQuest.questAssets.children != null && mQuest.questAssets.children.Count > 0)
			{
				type= TaskIcon.Storythread;
			}
			else if(GameSettings.isFreePlayMode && locked) 
				type = TaskIcon.MembersOnly;
			else if(locked) //Lock Icon when mission/NPC required level is higher than players level
				type = TaskIcon.Locked;
			
			if (mIcon == null)
			{
				// The chosen type travels through the download as param and reaches changeIcon in
				// OnLoadComplete.
				DownloadManager.LoadAsset(mTaskIconUnity, OnLoadComplete, typeof(GameObject), type, true);
			}
			else
			{
				changeIcon(type);
			}
		}
		else
		{
			SetupIconForFreePlayMode();
		}
	}
	
	public void CloseIcon()
	{
		changeIcon(TaskIcon.None);
	}

	/// <summary>
	/// Clears the quest state and icon before asking for a new quest, so a late reply sees a clean
	/// state.
	/// </summary>
	public void ResetQuest()
	{
		mQuest = null;
		mTaskCompleted = false;
		mCurrentTask = null;
		CloseIcon();
		GetNPCQuest();
	}

	public void GetNPCQuest()
	{
		if(!locked)
		{
			// Unlocked NPCs ask the quest service; the reply goes to GetQuestFromNPCHandler, and
			// failures go to the error handler.
			QuestManager.Instance.GetQuestFromParent(mCurrentNpc, null, GetQuestFromNPCHandler, GetQuestFromNPCErrorHandler);
		}
		else
		{	//get the quest, but since it's locked, make sure they can see the members only icon
			LoadMembersOnlyTextureForNPCQuest();
		}
	}
	
	protected virtual void GetQuestFromNPCErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		if(response.AppCode == 226) //This could mean Quest is locked for NPC (Members Only quest returns (96+130)=226)
		{
			Debugger.Log("Quest Locked for NPC " + ((GSFGetQuestFromParentSvc.GSFRequest)request.Body).parentId);
		}
	}
		
	#region LoadMembersOnlyTexture
	/// <summary>
	/// Free play loads the members-only texture once and ShowIcon runs from its callback; otherwise
	/// this goes straight to the lock-level texture check.
	/// </summary>
	private void LoadMembersOnlyTexture()
	{
		if(GameSettings.isFreePlayMode)
		{
			if (mMembersOnly == null)
			{
				DownloadManager.LoadAsset(mMembersOnlyTextureName, MembersOnlyLoaded, typeof(Texture2D));
			}
			else
			{
				LoadLockedTexture();
			}
		}
		else
		{
			LoadLockedTexture();
		}
	}
	
	private void LoadMembersOnlyTextureForNPCQuest()
	{
		if(GameSettings.isFreePlayMode)
		{
			if(IsNPCForMembersOnly())
			{
				// When the texture is already loaded, nothing further happens on this path.
				if(mMembersOnly == null)
				{
					DownloadManager.LoadAsset(mMembersOnlyTextureName, MembersOnlyLoadedForNPCQuest, typeof(Texture2D));
				}
			}
			else
			{
				LoadLockedTexture();
			}
		}
		else
		{
			LoadLockedTexture();
		}
	}
	
	/// <summary>
	/// For an unlock level inside the configured range, loads the matching level texture once.
	/// Level 7 gives "UI/Skins/Level_Up_XP_007.png" because of the D3 format. All other cases show
	/// the icon at once.
	/// </summary>
	private void LoadLockedTexture()
	{
		int unlockLevel = NPCUnlockLevel();
		if( unlockLevel > 0 && unlockLevel <= (GameConfig.Instance.maxXPLevel) )
		{
			if(mLockedIcon == null)
			{
				string Texture= string.Format("UI/Skins/Level_Up_XP_{0}.png",unlockLevel.ToString("D3"));
				DownloadManager.LoadAsset(Texture,UnlockLevelLoaded,typeof(Texture2D),null);
			}
			else
			{
				ShowIcon();
			}
		}
		else
		{
			ShowIcon();
		}
	}
	#endregion
	
	/// <summary>
	/// A quest object with an oid becomes mQuest and its tree data is fetched. Without one, mQuest
	/// is cleared. The icon textures load only for a quest while no task dialog is hiding the icon.
	/// </summary>
	public void GetQuestFromNPCHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetQuestFromParentSvc.GSFResponse serviceResponse = (GSFGetQuestFromParentSvc.GSFResponse)response.Body;
		
		TaskController.QuestInfo questInfo = new TaskController.QuestInfo();
		
		if (serviceResponse.quest.oid != null)
		{
			questInfo.questAssets = serviceResponse.quest;

			mQuest = questInfo;

			GetJson();
		}
		else
		{
			//rejection case -no active quest found for npc
			mQuest = null;
		}
		
		if (serviceResponse.quest.oid != null && !mTaskIconHide)
		{
			LoadMembersOnlyTexture();
		}
	}

	private void GetJson()
	{
		// Uses only the first "Treenode" asset of the quest; quests without one skip the tree
		// data.
		if (mQuest != null && mQuest.questAssets.assetMap.ContainsKey("Treenode") && mQuest.questAssets.assetMap["Treenode"].Count > 0)
		{
			GSFAsset tNode = mQuest.questAssets.assetMap["Treenode"][0];

			DownloadManager.LoadAsset(tNode, OnJsonLoaded, typeof(TreeNode), null, true);
		}
	}

	/// <summary>
	/// Reads the quest's tree data with case-insensitive tags. "quest_trigger" sets up auto-trigger
	/// and the wall collider; "data" can request the next spawn point and supply the proximity
	/// bubble text and audio.
	/// </summary>
	private void OnJsonLoaded(string path, object pJsonFileContent, object param)
	{
		mTriggerTaskEmote = false;
		string npcProximityText = null;
		string npcProximityAudio = null;

		foreach (TreeNode node in (pJsonFileContent as TreeNode).children)
		{
			string nodeTag = node.tag.ToLower();
			switch (nodeTag)
			{
				case "quest_trigger":
					foreach (TreeNode innerNode in node.children)
					{
						string innerNodeTag = innerNode.tag.ToLower();
						switch (innerNodeTag)
						{
							case "autotrigger" :
								autoTrigger = innerNode.AsBool();
								break;

							case "autotrigger_distance":
								mAutoTriggerDist = float.Parse(innerNode.value.ToString());
								break;

							case "loadcollider":
								LoadCollider(innerNode.value.ToString());
								break;
						}
					}

					break;

				case "data":
					foreach (TreeNode innerNode in node.children)
					{
						string innerNodeTag = innerNode.tag.ToLower();
						switch (innerNodeTag)
						{
							case "task_type":
								if (innerNode.value.ToString().ToLower() == "follow")
								{
									SetNextSpawnLocation();
								}
								break;
							case "task_proximity_text":
								npcProximityText = innerNode.value.ToString();
								break;
							case "task_proximity_audio":
								npcProximityAudio = innerNode.value.ToString();
								break;
						}
					}
					break;
			}

		}

		// Audio is only attached when text is present; text alone still makes Greeting show the
		// task bubble.
		if(npcProximityText != null)
		{
			mTriggerTaskEmote = true;
			AddChatEmote(mTaskEmote, npcProximityText, npcProximityAudio);
		}
	}

	private void LoadCollider(string colName)
	{
		// Loads the first "Prefab_Unity3D" quest asset whose resName equals colName.
		if (mQuest != null && mQuest.questAssets.assetMap.ContainsKey("Prefab_Unity3D"))
		{
			foreach (GSFAsset a in mQuest.questAssets.assetMap["Prefab_Unity3D"])
			{
				if(a.resName == colName)
				{
					DownloadManager.LoadAsset(a, OnColliderLoaded, typeof(GameObject), null, true);
					break;
				}
			}
		}
	}

	private void OnColliderLoaded(string path, object go, object param)
	{
		// Kept in mWallCollider so ResetAutoTriggerTask can destroy it.
		mWallCollider = Instantiate(go as GameObject);
	}
	
	private void SetNextSpawnLocation()
	{
		// Asks the rule service for this NPC's spawn-point counter; GetSpawnCountHandler picks the
		// next point from the reply.
		NPCManager.Instance.GetRuleCount(mCurrentNpc, mCurrentNpc, null, "Counter.NPCSpawnPoint", false, GetSpawnCountHandler);
	}

	public void GetSpawnCountHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRuleCountSvc.GSFResponse serviceResponse = (GSFGetRuleCountSvc.GSFResponse)response.Body;

		// The next point is the counter plus one; a count of 2 looks for SpawnPoint followed by
		// "3" and loads the first asset containing that name.
		int count = (int)serviceResponse.count;
		count++;
		string location = NPCsDownloader.SpawnPoint + count;
		foreach(GSFAsset a in spawnAssets)
		{
			if(a.resName.Contains(location))
			{							
				DownloadManager.LoadAsset(a, UpdateInitLocation, typeof(GameObject), null, false, false);
				break;
			}
		}
	}

	private void UpdateInitLocation(string path, object gameObj, object param)
	{
		// Keeps the replaced location so TaskQuitCallback can put it back.
		origInitialLocation = initialLocation;
		initialLocation = gameObj as GameObject;
	}
	
	public void PlayChatEmote(string text)
	{
		// A single space is treated as no text and shows nothing.
		if(text == " ") return;
		AddChatEmote(mInstantBubble, text, null);
		ShowChatBubbleOnly(mInstantBubble);
	}

	/// <summary>
	/// Marks the bubble as this NPC's so RemoveChatBubble will clear it later.
	/// </summary>
	public void ShowChatBubbleOnly( string emote )
	{
		mChatBubble = true;
		mEmote.DoEmote(emote, false, -1L); 
	}

	/// <summary>
	/// Builds an emote with a speech bubble, plus a dialog audio part when an audio name is given,
	/// and stores it under the given key, replacing any earlier emote with that name.
	/// </summary>
	private void AddChatEmote(string emote, string text, string audioName)
	{
		Emote bubblePopEmote = new Emote();
		bubblePopEmote.name = emote;
		EmoteBubbleComponent bubble = new EmoteBubbleComponent();
		bubble.labelText = text;
		bubble.modelTransform = gameObject.transform;
		bubble.isNPC = true;
		bubblePopEmote.AddComponent(bubble);
		
		if(audioName != null)
		{
			EmoteAudioComponent audio = new EmoteAudioComponent();
			audio.IsDialog = true;
			// The clip is filled into the component asynchronously, after the emote is already
			// registered.
			SoundManager.Instance.LoadAudioClip(audioName, EmoteAudioLoadedCallback, audio, false);
			bubblePopEmote.AddComponent(audio);
		}
		
		if (mEmote.emoteDictionary.ContainsKey(bubblePopEmote.name))
		{
			mEmote.emoteDictionary[bubblePopEmote.name] = bubblePopEmote;
		}
		else
		{
			mEmote.emoteDictionary.Add(bubblePopEmote.name, bubblePopEmote);
		}
	}

	private void EmoteAudioLoadedCallback(string path, object asset, object param)
	{
		(param as EmoteAudioComponent).clip = (UnityEngine.AudioClip)asset;
	}

	/// <summary>
	/// Wait a given time.
	/// </summary>
	/// <param name="go"></param>
	/// <returns></returns>
	private IEnumerator Wait(GameObject go)
	{
		// Unpauses the player after 4 seconds and destroys go one second later.
		yield return new WaitForSeconds(4);

		PlayerController.isPaused = false;
		
		yield return new WaitForSeconds(1);
		Destroy(go);
	}

	/// <summary>
	/// Every NPC runs the reward close and input restore; only the NPC whose quest matches the task
	/// by reference goes on to take the task.
	/// </summary>
	private void TaskAcceptedCallback(Task task)
	{
		RewardSequenceManager.Instance.Close();
		
		PlayerController.ignoreInput = false;
		PlayerController.Instance.GetComponent<Rigidbody>().WakeUp();
		
		if (mQuest == null || mQuest.questAssets != task.quest)
			return;

		currentTask = task;

		if(autoTrigger)
		{
			ResetAutoTriggerTask();
		}

		NPCStoreManager.Instance.CleanUp();
	}
	
	private void TaskAskedCallback(Task task)
	{
		if (mGetNPCStore || USDressingArea.loading)
		{
			// Set this to false here, because otherwise we won't be able to ask again for a task.
			// The store UI gets ready when the player successfully arrives to the store.
			TaskController.Instance.taskRequestDone = false;
			return;
		}
		
		// Every NPC hides its icon when any task is asked; the declined, completed and quit
		// callbacks show it again.
		changeIcon(TaskIcon.None);
		mTaskIconHide = true;
		
		if (mQuest == null || mQuest.questAssets != task.quest)
			return;
		
		UIWidget FriendListWidget = UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Layout");
		if (FriendListWidget != null)
		{
			USFriendListPanelManager FriendListPanelManager = FriendListWidget.GetScript<USFriendListPanelManager>();
			if (FriendListPanelManager != null && FriendListPanelManager.PanelVisibility)
			{
				FriendListPanelManager.PanelVisibility = false;
			}
		}
		
		if (USRelationshipPanel.Instance != null && USRelationshipPanel.Instance.PanelVisible)
		{
			USRelationshipPanel.Instance.Destroy();
			HUDManager.Instance.ToggleRPTrackerHUD(false);
		}
		
		// Marks this NPC, and its TriggerNPCTask partner if one exists, as the owners of the task.
		task.NpcController = this;
		
		if (GetComponent<TriggerNPCTask>() != null)
		{
			task.npcPartner = GetComponent<TriggerNPCTask>().GetOtherNPCController();
		}
		
		// if we've manually triggered an event, bail - it's already been handled.
		if(autoTrigger && mAutoTriggerHandled)
		{
			return;
		}
		
		// Each unmet precondition shows a bubble instead of starting the task. Only True moves the
		// camera, and AngleViewCameraEnd then opens the task description.
		switch (task.CanStartTask)
		{
		case Task.PreConditions.CoolDownTimeIsActive:
			PlayChatEmote("I have no tasks at the moment");
			break;
			
		case Task.PreConditions.NotEnoughEnergy:
			PlayChatEmote("You dont't have enough energy for this task");
			break;

		case Task.PreConditions.NotEnoughRelationshipLevel:
			PlayChatEmote("You dont't have enough relationship level for this task");
			break;
			
		case Task.PreConditions.NotEnoughLevel:
			PlayChatEmote("You dont't have enough level for this task");
			break;
		case Task.PreConditions.True:
			NotificationService<AngleViewCamera>.AddListener("AngleViewCameraEnd", AngleViewCameraEnd);
			
			if (RadialMenuManager.Instance != null)
			{
				if (RadialMenuManager.Instance.activeMenu != null)
				{
					RadialMenuManager.Instance.activeMenu.Close();
				}
			
				Vector3 camPosition = new Vector3(1.6f, -0.4f, 0.1f);
				// A partner NPC may own the camera, and its size chooses the offset.
				NPCController CamController = GetCameraController();
				if(CamController.mNPCSize == NPCSize.Medium)
				{
					camPosition = new Vector3(2.3f, -0.4f, 0.3f);
				}
				RadialMenuManager.Instance.ActivateCamera(camPosition, -15f, false, CamController.gameObject);
			}
			PlayerController.ignoreInput = true;
			
			HUDManager.Instance.ToggleCameraMovementHUD(true);
			
			if(autoTrigger)
			{
				mAutoTriggerHandled = true;
			}
			break;
		}
	}
	
	/// <summary>
	/// Uses the current task or, if there is none, the current mission. It frames the NPC and plays
	/// that task's in-progress audio; the text follows in AngleViewCameraEndInProgress.
	/// </summary>
	public void AlreadyInProgress()
	{
		Task task = TaskController.Instance.currentTask;
		if(task == null)
			task = TaskController.Instance.currentMission;
		
		NotificationService<AngleViewCamera>.AddListener("AngleViewCameraEnd", AngleViewCameraEndInProgress);
		
		if (RadialMenuManager.Instance.activeMenu != null)
		{
			RadialMenuManager.Instance.activeMenu.Close();
		}

		NPCController CamController = GetCameraController();
		RadialMenuManager.Instance.ActivateCamera(new Vector3(1.6f, -0.4f, 0.1f), -15f, false, CamController.gameObject);
		
		PlayerController.ignoreInput = true;

		SoundManager.Instance.LoadAudioClip(task.TaskInProgressAudio, task.AudioLoadedCallback, task.TaskInProgressAudio, false);
	}
	
	/// <summary>
	/// Shows the icon again, clears the auto-trigger handled flag and gives input back on every
	/// NPC; only the quest's own NPC plays the rejection audio.
	/// </summary>
	private void TaskDeclinedCallback(Task task)
	{
		if (mTaskIconHide)
		{
			mTaskIconHide = false;
			ShowIcon();
		}
		
		mAutoTriggerHandled = false;
		PlayerController.ignoreInput = false;
		PlayerController.Instance.GetComponent<Rigidbody>().WakeUp();
		
		if (mQuest == null || mQuest.questAssets != task.quest)
			return;
		
		SoundManager.Instance.LoadAudioClip(task.TaskRejectedAudio, task.AudioLoadedCallback, task.TaskRejectedAudio, false);
	}
	
	private void TaskCompletedCallback(Task task)
	{
		// Subtask completions leave the icon hidden; only a top-level completion shows it again.
		if (mTaskIconHide && task.taskCategory != Task.TaskCategory.Subtask)
		{
			mTaskIconHide = false;
			ShowIcon();
			
			// resetting position in case initial location is object that is removed (sequoia bridge task for dweller NPC)
			origInitialLocation = initialLocation; 
		}
	}
	
	private void TaskQuitCallback(Task task)
	{
		if (mTaskIconHide)
		{
			mTaskIconHide = false;
			ShowIcon();
		}

		// resetting position in case initial location is out of bounds and failing or quitting task
		initialLocation = origInitialLocation;
	}
	
	public void ForceGetReward(Task task)
	{
		// Force the completion of the task, skip Feed The Cat popup.
		// This is for the LC cosume food properly event.
		TaskController.Instance.cancelCompleteNotification = true;

		// Switches reward delivery to immediate and starts the reward sequence directly.
		currentTask = task;
		// Force show Task Complete window.
		currentTask.RewardDeliveryType = GetNewTaskResponse.RewardDeliveryType.Immediate;
		RewardSequenceManager.Instance.Begin();
	}

	/// <summary>
	/// After the task camera move, this shows the task description unless a multiplayer session is
	/// running. If another menu is open it stores the camera and Update calls back later.
	/// </summary>
	private void AngleViewCameraEnd(AngleViewCamera camera)
	{		
		NotificationService<AngleViewCamera>.RemoveListener("AngleViewCameraEnd", AngleViewCameraEnd);

		if(HUDManager.Instance.GetCurrentMenu() != HUDManager.MenuState.MainDefaultHUD &&
		   HUDManager.Instance.GetCurrentMenu() != HUDManager.MenuState.TutorialArrow)
		{
			mWaitForUIToClose = camera;
			return;
		}
		
		HUDManager.Instance.ToggleCameraMovementHUD(false);
		
		TradingManager.Instance.StopTradingSession();
		
		if(QuestManager.Instance.isMultiplayerRunning)
		{
			// Resets the request flag so the task can be asked again after the multiplayer
			// session.
			TaskController.Instance.taskRequestDone = false;
			
			if (ResolutionManager.Instance.playerNames)
			{
				EntityName.ShowAll = true;
			}
			return;
		}
		
		RadialMenuManager.Instance.selectedObj = null;

		if (TaskController.Instance.viewingTask != null)
		{
			// Records which NPC opened the task description window.
			clikedNPC = this;
			TaskWindow.Instance.ShowTaskDescription(TaskController.Instance.viewingTask.Descriptions,
				TaskController.Instance.viewingTask.TaskTitle, 
				TaskController.Instance.viewingTask.TaskObjective,
				TaskController.Instance.viewingTask.TaskNPCAnimation,
				TaskController.Instance.viewingTask.TaskNPCMountPoint, true);
		}
	}

	private void AngleViewCameraEndInProgress(AngleViewCamera camera)
	{		
		NotificationService<AngleViewCamera>.RemoveListener("AngleViewCameraEnd", AngleViewCameraEndInProgress);

		RadialMenuManager.Instance.selectedObj = null;
		
		if (TaskController.Instance.viewingTask != null || TaskController.Instance.currentMission != null)
		{
			// The in-progress text is a localization key built from npcName.
			string taskInProgressText = Localization.Instance.Get("LOC_TaskInProgress_" + npcName);
			TaskWindow.Instance.ShowTaskChatWindow(taskInProgressText);
		}
	}

	/// <summary>
	/// Sets the layer on the object and, recursively, on every descendant.
	/// </summary>
	private void ChangeLayer(GameObject go)
	{
		// Prefab-based objects have these hardcoded values, which will not map to the -20001 tag we expect if we don't set them here.
		// These layers & tags need unifying at some point.
		go.layer = RaycastLayer.NPCSyncPlayer;

		foreach (Transform t in go.transform)
		{
			ChangeLayer(t.gameObject);
		}
	}
	
	/// <summary>
	/// Gets the npc controller than can move the camera.
	/// </summary>
	/// <returns>
	/// An NPCController that actually controls the camera.
	/// </returns>
	private NPCController GetCameraController()
	{
		// Falls back to this NPC when there is no TriggerNPCTask or no partner.
		NPCController CamController = this;
		if(GetComponent<TriggerNPCTask>() != null)
		{
			NPCController otherNPC = GetComponent<TriggerNPCTask>().GetOtherNPCController();
			if(otherNPC != null)
			{
				CamController = otherNPC;
			}
		}
		return CamController;
	}
	#endregion Helper Functions
	
	#region Static Functions
	public static string ReplaceName(string name)
	{
		// Removes every "NPC_" in the name, so "NPC_Guide" becomes "Guide".
		string replaceName = name.Replace("NPC_", string.Empty);
		
		return replaceName;
	}
	
	/// <summary>
	/// Destroy task chat UIWidget when changing shards after recieving a task.
	/// </summary>
	public static void ClearNPCs()
	{
		// Destroys the shared NPC chat layout if one exists, no matter which NPC created it.
		UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget Chat_Layout_NPC");
		
		if (widget != null)
		{
			widget.DestroySelf();
		}
	}
	
	internal void AudioLoadedCallback(string path, object asset, object param)
	{
		// Plays the clip once on the dialogue volume channel; used for the proximity dialog loaded
		// in InsideRadius.
		SoundManager.Instance.Play((UnityEngine.AudioClip)asset, SoundManager.VolumeSource.Dialogue, false);
	}
	#endregion Static Functions

	/// Destroys the Icon at the marker
	public void RemoveMarkerIcon()
	{
		// Only free play mode destroys the icon here.
		if (!GameSettings.isFreePlayMode)
		{
			return;
		}
		
		DestroyImmediate(mIcon);
	}
	/// <summary>
	/// Raises the reward ck event.
	/// </summary>
	/// <param name='success'>
	/// If set to <c>true</c> success.
	/// </param>
	public void RewardCk(bool success)
	{
		// On success it clears the quest and asks for a new one, refreshes zone relationships,
		// then queues an AwardOffered notification whose handler checks for missions and
		// achievements.
		if(!success)
			return;
		
		ResetQuest();
		
		NPCManager.Instance.GetNPCRelationships(NPCManager.Instance.currentZone);
		
		// Notification and watching for the AwardOffered 
		Notification n = new Notification(new GSFOID(ClientManager.Instance.player.oid));
		n.notificationType = NotificationTypes.AwardOffered;
		n.fromPlayerName = GetNameUtil.GetWorldName( ClientManager.Instance.player );
		
		NotificationService<Notification>.AddListener("CheckForNewMissions", CheckForNewMissions);
		NotificationQueue.Instance.AddNotification("CheckForNewMissions", n, NotificationQueue.blockedOtherRequests);
	}
	
	/// <summary>
	/// handles checking for missions once we recieve the notificaitons that the award is done
	/// </summary>
	private void CheckForNewMissions(Notification n)
	{
		// Handles the notification once, then stops listening.
		NotificationService<Notification>.RemoveListener("CheckForNewMissions", CheckForNewMissions);
		MissionController.Instance.CheckForNewMissions();
		
		AchievementsNotificationManager.Instance.CheckForNewAchievements();
	}
	
	/// <summary>
	/// Requests a new quest from the server if this NPC has none.
	/// </summary>
	/// <param name='check'>
	/// If set to <c>true</c> check.
	/// </param>
	public void CheckNewTasks(bool check)
	{
		//new task is not available, request from the server.
		if (mQuest == null)
			GetNPCQuest();
	}
}
