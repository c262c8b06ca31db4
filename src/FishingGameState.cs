/*
 * Runs a fishing activity as a game state, from equipping the rod to the reward window. Enable
 * starts loading the bobber, game layout, rod config and sounds, counts each finished load toward
 * five, and listens for a trigger notification. A trigger locks the player and camera and spawns a
 * bite script. A successful bobber click then chains server calls: fetch the mission, snapshot
 * skill points, create and start a player mission, read the fish rule data, and download the
 * per-fish assets. Once CheckAssets passes, StartMicroGame builds the UI; a win completes the
 * quest and shows a keep, release or view reward window, while a loss abandons the quest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//----------------------------------------------------------------------------
public class FishingGameState : ActionGameState  {

	/// <summary>
	/// Name of the root GameObject that fishingObjectRoot creates on demand; CleanUpFishingObjects
	/// destroys it at the end of every round.
	/// </summary>
	private const string mFishingRootName = "Fishing Objects";
	/// <summary>
	/// NPC name used twice: to find the NPC whose relationship points measure the skill reward, and
	/// to find the store that prices and buys back the caught fish.
	/// </summary>
	private const string mNpcStoreName = "NPC_BobbinAndSinker";
	private const string mFishingLayoutName = "UI/Layouts/FishingGame_Layout.txt";
	private const string mRewardLayoutName = "UI/Layouts/RewardWindow_Layout.txt";
	private const string mBobberAssetName = "Bobber.unity3d";
	/// <summary>
	/// Sentinel collection name; OnFishConfigLoaded resets to it before parsing, and RewardUILoaded
	/// disables the View button while the name still equals it.
	/// </summary>
	private const string mNoCollection = "None";
	
	/// <summary>
	/// FishingLoadingCountLeft reports this minus mCurrentLoadingCount, e.g. right after an Enable
	/// with nothing cached it reports 5 - 1 = 4.
	/// </summary>
	private static int MAX_LOADING_COUNT = 5;

	// Services
	private FishingServices mFishingServices = null;
		
	// Fishing Game Data
	private FishGameConfig						mGameConfig = null;
	private WaitingForBite						mBiteScript = null;
	private GameObject						mFishingObjectRoot = null;
	private GameObject						mMicroGameObject = null;
	private GameObject						mBobberAsset = null;
	private TreeNode						mGameLayout = null;
	private TreeNode						mRodConfig = null;
	private TreeNode						mFishConfig = null;
	private TreeNode						mQuestConfig = null;
	private UIFrame						mRootFrame = null;
	private UIFrame						mRewardFrame = null;
	private UIButton						mCloseButton = null;
	private Texture2D						mBackground = null;
	private Texture2D						mForeground = null;
	private Texture2D						mFishIcon = null;
	/// <summary>
	/// Relationship points read before the mission starts; after the win they are subtracted from
	/// the new total, e.g. 120 before and 135 after shows 15 awarded.
	/// </summary>
	private int 							mOrigSkillPoints = 0;
	private GSFOID							mMissionId = null;
	private string 							mFishGroup = null;
	private string 							mFishInstanceId = null;
	private string 							mFishRarity = null;
	private string 							mFishName = null;
	private string 							mCollectionName = "None";
	/// <summary>
	/// -1 means no count yet; GetFishCountHandler stores the server count, and SetFirstFishStatus
	/// falls back to the inventory only while it is still negative.
	/// </summary>
	private long 							mFishCount = -1;
	private bool							mEnabled = false;
	private GSFOID							mFishId = null;
	private GSFOID							mActivePlayerQuestId = null;
	private GSFOID							mStoreId = null;
	private GSFOID							mNpcOid = null;
	private GSFQuest						mActiveQuest = null;
	private GSFPlayerItem					mAwardItem = null;
	private GSFStoreItem					mSellItem = null;
	/// <summary>
	/// Download paths of per-round textures (background, foreground, icon), released by
	/// ConditionalUnload and cleared in CleanUpFishingObjects.
	/// </summary>
	private List<string>					mPaths = new List<string>();

	public int mCurrentLoadingCount = 0;

	/// <summary>
	/// Static so the sound bundle is loaded once across instances; only the static CleanUp clears
	/// it, which makes the next Enable load the sounds again.
	/// </summary>
	private static bool mSoundsLoaded = false;
	/// <summary>
	/// Records a Disable that arrived while loads were still pending; each load callback calls
	/// Disable again when the count reaches MAX_LOADING_COUNT.
	/// </summary>
	private bool						mWantsToDisable = false;
	/// <summary>
	/// Set when a successful bobber click starts the mission fetch and cleared in FinishSequence;
	/// Cancel treats it like a visible fishing menu.
	/// </summary>
	public  static bool					fishingUIActive = false;

	/// <summary>
	/// Each new instance replaces the static mPrivateInstance, so the static queries below always
	/// refer to the most recently constructed state.
	/// </summary>
	public FishingGameState() 
	{
		mPrivateInstance = this;
		mFishingServices = new FishingServices();
		mFishingObjectRoot = null;
	}
	
	/// <summary>
	/// Creates the root lazily; after CleanUpFishingObjects destroys it, Unity's overloaded
	/// equality reports the destroyed object as null, so the next access builds a fresh root.
	/// </summary>
	public GameObject fishingObjectRoot
	{
		get
		{
			if(mFishingObjectRoot == null)
			{
				mFishingObjectRoot = new GameObject(mFishingRootName);
			}
			return mFishingObjectRoot;
		}
	}
	
	/// <summary>
	/// Lazily created and dropped again in CleanUpFishingObjects, so each round fills a fresh
	/// config from its own fish and rod data.
	/// </summary>
	public FishGameConfig gameConfig
	{
		get 
		{
			if (mGameConfig == null)
			{
				mGameConfig = new FishGameConfig();
			}
			return mGameConfig;
		}
	}	

	//---------------------------------------------------------------------------
	public static int FishingLoadingCountLeft()
	{
		// With no instance there is nothing loading, so the remaining count is 0.
		if ( IsFishingGOActive() )
		{		
			return MAX_LOADING_COUNT - mPrivateInstance.mCurrentLoadingCount;		
		}
		return 0;
	}

	//---------------------------------------------------------------------------
	public static void CleanUp()
	{		
		// Resets the static flags; the next Enable reloads the sound bundle because mSoundsLoaded
		// is false.
		mSoundsLoaded = false;
		fishingUIActive = false;
	}
	
	public bool IsEnabled()
	{
		return mEnabled;
	}

	//---------------------------------------------------------------------------
	public static bool IsFishingGOActive()
	{
		return mPrivateInstance != null;
	}

	//---------------------------------------------------------------------------
	public static bool IsFishingGOEnabled()
	{
		if ( IsFishingGOActive() )
		{	
			return mPrivateInstance.IsEnabled();
		}

		return false;
	}
	
	public override void Enable()
	{	
		// A nonzero count means Enable already ran and Disable has not yet reset it, so a repeat
		// call neither registers the trigger twice nor restarts the loads.
		if (mCurrentLoadingCount > 0)
			return;
		
		NotificationService<FishingWaterSetup.Params>.AddListener("TriggerFishingGame", FishingGameTriggered);
		
		// This increment counts Enable itself as one of the MAX_LOADING_COUNT (5) steps; the other
		// four are the bobber, layout, rod config and sound loads, counted here when already loaded
		// or in their callbacks, and Disable only proceeds once the count reaches 5.
		mCurrentLoadingCount++;
		// Items cached from an earlier Enable count immediately; with all four cached the count
		// goes 1 + 4 = 5 at once, so a later Disable completes right away.
		if (mBobberAsset == null)
		{
			DownloadManager.LoadAsset(mBobberAssetName, HandleBobberLoaded, typeof(GameObject));
		}
		else
			++mCurrentLoadingCount;
		
		if(mGameLayout == null)
		{
			DownloadManager.LoadAsset(mFishingLayoutName, UILoaded, typeof(TreeNode));
		}
		else
			++mCurrentLoadingCount;
		
		if(mRodConfig == null)
		{
			GSFPlayerItem item = ActionItemManager.Instance.GetActionPlayerItem();
			// The rod config is the first "Text" asset of the currently equipped action item.
			DownloadManager.LoadAsset(item.item.assetMap["Text"][0], HandleRodConfig, typeof(TreeNode));
		}
		else
			++mCurrentLoadingCount;
		
		if(mSoundsLoaded == false)
		{
			DownloadManager.LoadAsset("PreloadedFishingSounds.unity3d", OnAudioLoaded, typeof(GameObject));
		}
		else
			++mCurrentLoadingCount;
		
		// Disable clears mEnabled again, and FinishSequence checks this flag before it re-arms the
		// trigger listener.
		FishingWaterSetup.SetRodEquipped(true);
		mEnabled = true;
	}
	
	public override void Disable()
	{	
		// Set first so that a Disable refused for pending loads still runs from the load
		// callbacks.
		mWantsToDisable = true;
		if (mCurrentLoadingCount != MAX_LOADING_COUNT)
			return;
		
		// Resetting to 0 is what lets the next Enable pass its guard.
		mCurrentLoadingCount = 0;
		NotificationService<FishingWaterSetup.Params>.RemoveListener("TriggerFishingGame", FishingGameTriggered);

		FishingWaterSetup.SetRodEquipped(false);
		mEnabled = false;
		mWantsToDisable = false;
	}
	
	public void Cancel()
	{
		// Acts only during a round; outside one Cancel does nothing.
		if(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Fishing) || fishingUIActive == true)
		{
			NotificationService<bool>.RemoveListener("FishingBobberClicked", HandleBobberClick);
			NotificationService<GameObject>.RemoveListener("FishingBobberTimeout", HandleFishEscape);
			SoundManager.Instance.Stop("SFX_underwater_fx");
			// LoseGame cleans up, abandons any started quest and restores player control; the
			// reward window is then closed separately if it is open.
			LoseGame(string.Empty);
			if(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.FishingReward))
			{
				HUDManager.Instance.ToggleFishingReward(false);
				mRewardFrame.DestroySelf();
				mRewardFrame = null;
			}
		}
	}
	
	//---------------------------------------------------------------------------
	// Called when teh player clicks the bobber or triggers the bobber, this is where the fishing
	// sequence actually starts
	//
	private void FishingGameTriggered(FishingWaterSetup.Params parameters)
	{
		// Unregistered so a second trigger cannot start an overlapping round; FinishSequence
		// registers it again while the state is still enabled.
		NotificationService<FishingWaterSetup.Params>.RemoveListener("TriggerFishingGame", FishingGameTriggered);
	
		//Stop the user from moving around while fishing
		PlayerController.isPaused = true;
		
		//Lock the camera rotation
		GameObject playerCamObjectHolder = GameObject.Find("PlayerCamera(Clone)");
		if(playerCamObjectHolder != null)
		{
			PlayerControllerCamera playerCamera = playerCamObjectHolder.GetComponent<PlayerControllerCamera>();
			playerCamera.lockPlayerRotation = true;
		}
		
		//Rotate the player so both arms are straight
		Animation animator = PlayerController.Instance.gameObject.GetComponentInChildren<Animation>();
		// Zeroes the local rotation of the animated child, leaving its facing to the LookAt below.
		animator.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
		
		//Rotate the player so his rod faces the bobber
		AvatarManager.Instance.activeAvatarObject.transform.LookAt(parameters.bobberPosition);
		
		//Store off the fishing group for reward stats later
		mFishGroup = parameters.group;
		
		//Disable all hud elements except for fishing specific
		HUDManager.Instance.ToggleFishing(true);
		
		SoundManager.Instance.SwitchBGM(SoundManager.Instance.GetClip("BGM_Fishing_Game"), true);
		
		// The bite script lives on the fishing root and must get the bobber asset before Begin.
		mBiteScript = fishingObjectRoot.AddComponent<WaitingForBite>();
		mBiteScript.bobberAsset = mBobberAsset;
		mBiteScript.Begin(parameters);
		
		// Exactly one of these two ends the waiting phase; each handler removes both listeners, so
		// the other can no longer fire for this round.
		NotificationService<bool>.AddListener("FishingBobberClicked", HandleBobberClick);
		NotificationService<GameObject>.AddListener("FishingBobberTimeout", HandleFishEscape);
	}
	
	//---------------------------------------------------------------------------
	// A General cleanup method, destroys lingering objects
	//
	private void CleanUpFishingObjects(bool includeUI)
	{
		if(includeUI && mRootFrame != null)
		{
			mRootFrame.DestroySelf();
			mRootFrame = null;
		}
		
		HUDManager.Instance.ToggleFishing(false);
		
		if (mBiteScript != null)
		{
			// The bite script's own CleanUp runs before the component and root are destroyed.
			mBiteScript.CleanUp();
		}
		
		GameObject.Destroy(mBiteScript);
		GameObject.Destroy(mMicroGameObject);
		GameObject.Destroy(mFishingObjectRoot);
		
		// The render texture is destroyed here because it is released before mGameConfig, which
		// holds the only reference, is dropped below.
		if (gameConfig.fishTexture != null && gameConfig.fishTexture.texture != null)
		{
			GameObject.Destroy(gameConfig.fishTexture.texture);
			gameConfig.fishTexture.texture = null;
		}
		
		UIManager.Instance.RemoveSkin("UI/Skins/Fishing_Texture.txt");
		
		foreach(var path in mPaths)
		{
			DownloadManager.Instance.ConditionalUnload(path);
		}
		
		mPaths.Clear();
		
		SyncManager.Instance.SyncActionNotify(null, null, null, "FishingCastAction", string.Empty, null, null, false, true);
		
		// Clearing the per-round assets makes CheckAssets fail until the next round reloads them;
		// the bobber, layout and rod config stay cached.
		mQuestConfig = null;
		mFishConfig = null;
		gameConfig.fishAsset = null;
		mBackground = null;
		mForeground = null;
		mGameConfig = null;
	}
	
	/// <summary>
	/// Coroutine run on PlayerController: blocks movement for the given seconds (the end
	/// animation's length), then restores it and syncs a stop of the item action.
	/// </summary>
	private IEnumerator<WaitForSeconds> PausePlayerMovement(float length)
	{
		PlayerController.Instance.enableMovement = false;
		yield return new WaitForSeconds(length);
		PlayerController.Instance.enableMovement = true;
		SyncManager.Instance.SyncActionNotify(null, null, null, "StopItemAction", string.Empty, null, null, false, false);
	}
	
	//---------------------------------------------------------------------------
	// Wait a small amount of time before reactivating structures and play a victory/lose animation
	//
	private void FinishSequence(bool wonGame)
	{
		CharacterAnimations animator = AvatarManager.Instance.activeAvatarObject.GetComponent<CharacterAnimations>();
		fishingUIActive = false;
		
		float timeDelay = 0;
		if (wonGame)
		{
			// PlayAnimation's return value is the delay, so movement stays blocked exactly as long
			// as the clip, e.g. a 2.5 second clip blocks for 2.5 seconds.
			timeDelay = animator.PlayAnimation("celebration001");
			SyncManager.Instance.SyncActionNotify(null, null, null, "ItemAction", "celebration001");
		}
		else
		{
			timeDelay = animator.PlayAnimation("frustration");
			SyncManager.Instance.SyncActionNotify(null, null, null, "ItemAction", "frustration");
		}
				
		PlayerController.Instance.StartCoroutine(PausePlayerMovement(timeDelay));
		
		SoundManager.Instance.Stop("SFX_underwater_fx");
		SoundManager.Instance.SwitchBGM(SoundManager.Instance.GetClip("BGM_Fishing_Game"), false);
	
		// isPaused is cleared at once while enableMovement stays false until the coroutine ends.
		PlayerController.isPaused = false;
		
		//Unlock the player camera
		GameObject playerCamObjectHolder = GameObject.Find("PlayerCamera(Clone)");
		if(playerCamObjectHolder != null)
		{
			PlayerControllerCamera playerCamera = playerCamObjectHolder.GetComponent<PlayerControllerCamera>();
			playerCamera.lockPlayerRotation = false;
		}
				
		if (wonGame == false)
		{
			//Tell them their fish got away
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Fishing Lost", "The Fish Got Away, Try Again.", true);
		}
		
		// Re-arms the trigger only if no Disable ran during the round; otherwise fishing stays off
		// until the next Enable.
		if(mEnabled)
		{
			NotificationService<FishingWaterSetup.Params>.AddListener("TriggerFishingGame", FishingGameTriggered);
		}
	}
	
	/// <summary>
	/// Registered by WinGame; it unregisters on the first QuestCompleted notification it sees, and
	/// only a notification for the active player quest goes on to CompleteQuest.
	/// </summary>
	private void HandleQuestCompleted(Notification notification)
	{
		NotificationService<Notification>.RemoveListener(NotificationTypes.QuestCompleted.ToString(), HandleQuestCompleted);
		
		if (notification.objectId == mActivePlayerQuestId)
		{
			// Success continues in QuestFinished; failure goes to FishingErrorHandler, which
			// cancels the round.
			QuestManager.Instance.CompleteQuest(notification.objectId, mMissionId, null, QuestFinished, FishingErrorHandler);
		}
	}
	
	private void GotNPCStoreId(GSFStore store)
	{
		NotificationService<GSFStore>.RemoveListener("GetStoreIdByNPCName", GotNPCStoreId);
		mStoreId = store.oid;
		
		mFishingServices.GetStoreItem(mStoreId, mAwardItem.item.oid, HandleStoreItems);
	}
	
	/// <summary>
	/// Called twice per win: before the mission, when mRewardFrame is null, to snapshot points, and
	/// from RewardUILoaded to display the difference.
	/// </summary>
	private void GetSkillPoints()
	{
		// Registered in both branches because GotNPCId always removes it, including when called
		// directly with the cached oid.
		NotificationService<GSFOID>.AddListener("FindNPCByName", GotNPCId);
		if (mNpcOid == null)
		{
			NPCManager.Instance.FindNPCsByName(mNpcStoreName);
		}
		else
		{
			GotNPCId(mNpcOid);
		}
	}
	
	private void GotNPCId(GSFOID npcOid)
	{
		NotificationService<GSFOID>.RemoveListener("FindNPCByName", GotNPCId);
		NotificationService<List<GSFNpcRelationship>>.AddListener("NPCRelationshipsEvent", GotNPCRelationships);
		
		mNpcOid = npcOid;
		// The relationship list passed to the callback is ignored; GotNPCRelationships reads
		// NPCManager.listRelationships instead.
		NPCManager.Instance.GetNPCRelationships(null);
	}
	
	private void GotNPCRelationships(List<GSFNpcRelationship> dummy)
	{
		NotificationService<List<GSFNpcRelationship>>.RemoveListener("NPCRelationshipsEvent", GotNPCRelationships);
		
		NPCManager.NPCRelationship rel = null;
		// With no relationship entry for the NPC, neither branch runs: no points are shown and no
		// mission is started.
		if (NPCManager.Instance.listRelationships.TryGetValue(mNpcOid, out rel))
		{
			// The reward window's existence selects the branch: present means show the award,
			// absent means take the snapshot and start the mission.
			if (mRewardFrame != null)
			{
				var spawarded = mRewardFrame.FindWidget("SPAwarded Dynamic") as UIBitmapFont;
				if (spawarded != null)
				{
					spawarded.SetChars((rel.points - mOrigSkillPoints).ToString());
					
					RewardSequenceAsyncManager.Instance.AwardRP = (rel.points - mOrigSkillPoints);
					RewardSequenceAsyncManager.Instance.AwardXP = 0;
					RewardSequenceAsyncManager.Instance.AwardID = mActivePlayerQuestId;
				}
			}
			else
			{
				mOrigSkillPoints = rel.points;
				StartPlayerMission();
			}
		}
	}

	/// <summary>
	/// Inventory callback with items grouped in lists; the group whose first item matches the award
	/// supplies the count, one less than its size.
	/// </summary>
	private void SetFirstFishStatus(List<List<ItemBase>> items)
	{			
		// If the player closed the reward window before the inventory arrived, nothing is updated.
		if (mRewardFrame != null)
		{
			if (mFishCount < 0)
			{
				var ownedFish = items.Find((List<ItemBase> itemList) => itemList[0].playerItem.item.oid == mAwardItem.item.oid);
				// Example: a matching group of 3 gives 2, showing the Another Fish notice; a group
				// of 1 or none gives 0, showing the First Fish notice.
				mFishCount = ownedFish != null ? Math.Max(ownedFish.Count - 1, 0) : 0;
			}
			
			var anotherFishNotice = mRewardFrame.FindWidget("Another Fish Notice");
			if (anotherFishNotice != null)
			{
				anotherFishNotice.visible = mFishCount > 0;
			}
			
			var firstFishNotice = mRewardFrame.FindWidget("First Fish Notice");
			if (firstFishNotice != null)
			{
				firstFishNotice.visible = mFishCount <= 0;
			}
		}
	}
	
	private void HandleBobberClick(bool wasAnimating)
	{
		Debug.LogError("HandleBobberClick");
		
		NotificationService<bool>.RemoveListener("FishingBobberClicked", HandleBobberClick);
		NotificationService<GameObject>.RemoveListener("FishingBobberTimeout", HandleFishEscape);
		
		// True continues to the mission fetch; false ends the round as a loss, without UI to
		// remove and without a quest to abandon.
		if(wasAnimating)
		{
			//Start the microgame
			List<string> hierarchyList = new List<string>();
			// The hierarchy key is built from the group stored by FishingGameTriggered, e.g. group
			// "Lake" queries "Activity.Fishing.Lake".
			hierarchyList.Add("Activity.Fishing." + mFishGroup);
			QuestManager.Instance.GetQuestsByHierarchy(hierarchyList, false, GetMissionResponseHandler);
			fishingUIActive = true;
		}
		else
		{
			CleanUpFishingObjects(false);
			FinishSequence(false);
		}
	}
	
	/// <summary>
	/// Timeout path: the same loss handling as a missed click.
	/// </summary>
	private void HandleFishEscape(GameObject bobber)
	{
		Debug.LogError("HandleFishEscape");
		
		NotificationService<bool>.RemoveListener("FishingBobberClicked", HandleBobberClick);
		NotificationService<GameObject>.RemoveListener("FishingBobberTimeout", HandleFishEscape);
		
		//The bobber faded, the fish got away
		CleanUpFishingObjects(false);
		FinishSequence(false);
	}
	
	private void WinGame(string param)
	{
		// Both outcome listeners are removed so only the first of win or lose is handled.
		NotificationService<string>.RemoveListener("WinFishingGame", WinGame);
		NotificationService<string>.RemoveListener("LoseFishingGame", LoseGame);
		
		CleanUpFishingObjects(true);
		
		GSFObjectPosition position = new GSFObjectPosition();
		position.x = 0;
		position.y = 0;
		position.z = 0;
		
		GSFOID zoneId = ZoneManager.Instance.GetCurrentZoneId();
		
		// Listener added before AddQuestItem so the completion notification it triggers is not
		// missed.
		NotificationService<Notification>.AddListener(NotificationTypes.QuestCompleted.ToString(), HandleQuestCompleted);
		
		// Reports one caught fish, using the instance and template ids from GetRuleDataHandler, at
		// a zero position in the current zone.
		QuestManager.Instance.AddQuestItem(mActivePlayerQuestId, mActiveQuest.oid, 
			mFishInstanceId, mFishId, 1, string.Empty, zoneId, position, null, zoneId, string.Empty);
	}
	
	private void LoseGame(string param)
	{
		NotificationService<string>.RemoveListener("WinFishingGame", WinGame);
		NotificationService<string>.RemoveListener("LoseFishingGame", LoseGame);
		
		CleanUpFishingObjects(true);
		
		// Null until StartQuestResponseHandler runs, so an early loss has no quest to abandon.
		if (mActivePlayerQuestId != null)
		{
			QuestManager.Instance.AbandonQuest(mActivePlayerQuestId, null, null);
		}
		
		FinishSequence(false);
	}
	
	/// <summary>
	/// Every per-fish asset callback calls this; whichever load completes the set starts the
	/// microgame, and the earlier ones return quietly.
	/// </summary>
	private bool CheckAssets()
	{
		if (mBobberAsset == null ||
			mGameLayout == null ||
			mRodConfig == null ||
			mQuestConfig == null ||
			mFishConfig == null ||
			gameConfig.fishAsset == null ||
			mBackground == null ||
			mForeground == null)
		{
			return false;
		}
		
		return true;
	}

	private void StartMicroGame()
	{
		// Outcome listeners go in before the UI is built and are removed by whichever of WinGame
		// or LoseGame runs first.
		NotificationService<string>.AddListener("LoseFishingGame", LoseGame);
		NotificationService<string>.AddListener("WinFishingGame", WinGame);
		
		SoundManager.Instance.Play("SFX_cut_to_underwater_view", SoundManager.VolumeSource.Sounds);
	
		// The layout is deserialized into the UI root and then located by its root widget name.
		UIManager.Instance.SerializeFrom(mGameLayout);
		UIWidget gameWidget = UIManager.Instance.root.FindWidget("root uiwidget FishingGame_Layout");
		mRootFrame = gameWidget as UIFrame;
		
		// These widget references ride in gameConfig, which is handed to the FishingGame component
		// below.
		gameConfig.fishTexture = gameWidget.FindWidget("Fish", true) as UIRenderTexture;
		gameConfig.backgroundWidget = gameWidget.FindWidget("GameBG", true) as UISubPicture;
		gameConfig.foregroundWidget = gameWidget.FindWidget("GameFG", true) as UISubPicture;
		
		gameConfig.reelWaitWidget = gameWidget.FindWidget("ReelBtn", true);
		gameConfig.reelClickButton = gameWidget.FindWidget("ReelBtnGreen", true) as UIButton;
		gameConfig.reelWaitButton = gameWidget.FindWidget("WaitBtnRed", true) as UIButton;
		gameConfig.catchButton = gameWidget.FindWidget("GrabBtnGreen", true) as UIButton;
		gameConfig.catchWidget = gameWidget.FindWidget("GrabBTNHolder", true);

		gameConfig.reelText = gameWidget.FindWidget("ReelText", true) as UITextArea;
		gameConfig.waitText = gameWidget.FindWidget("WaitText", true) as UITextArea;
		
		// Cleared first so the list holds exactly three entries in reel, wait, catch order.
		gameConfig.instructionText.Clear();
		gameConfig.instructionText.Add(gameWidget.FindWidget("ComandTextReel", true) as UIBitmapFont);
		gameConfig.instructionText.Add(gameWidget.FindWidget("ComandTextWait", true) as UIBitmapFont);
		gameConfig.instructionText.Add(gameWidget.FindWidget("ComandTextCatch", true) as UIBitmapFont);
		
		gameConfig.catchTimerLabel = gameWidget.FindWidget("GrabCounterText", true) as UIBitmapFont;
		gameConfig.escapeTimerLabel = gameWidget.FindWidget("ReelCounterText", true) as UIBitmapFont;
		
		gameConfig.fishingLine = gameWidget.FindWidget("FishLine", true) as UISubPicture;
		gameConfig.lineHighlight = gameWidget.FindWidget("ErrorLine", true) as UISubPicture;
		gameConfig.reelGraphic = gameWidget.FindWidget("ReelGraphicc", true) as UISubPictureRotated;
		gameConfig.reelWheel = gameWidget.FindWidget("WheelGraphic", true) as UISubPictureRotated;
		
		mCloseButton = gameWidget.FindWidget("CloseBtn", true) as UIButton;
		USEventListener closeEvent = mCloseButton.AddScript<USEventListener>();
		closeEvent.onMouseClick = OnClose;

		//Set the background to the texture downloaded
		UISkin backgroundSkin = new UISkin();
		backgroundSkin.name = "backgroundSkin";
        backgroundSkin.texture = mBackground;		
		
		UIFace backgroundFace = new UIFace();
		backgroundFace.name = "bg";
        backgroundFace.position = new Vector2(0, 0);
        backgroundFace.size = new Vector2(mBackground.width,mBackground.height);
        backgroundSkin.faces = new List<UIFace>();
        backgroundSkin.faces.Add(backgroundFace);
		
		gameConfig.backgroundWidget.Set(backgroundSkin, "bg");
		gameConfig.backgroundWidget.SetDirty();
		
		//Same for foreground
		UISkin foregroundSkin = new UISkin();
		foregroundSkin.name = "foregroundSkin";
        foregroundSkin.texture = mForeground;		
		
		UIFace foregroundFace = new UIFace();
		foregroundFace.name = "fg";
        foregroundFace.position = new Vector2(0, 0);
        foregroundFace.size = new Vector2(mForeground.width,mForeground.height);
        foregroundSkin.faces = new List<UIFace>();
        foregroundSkin.faces.Add(foregroundFace);
		
		gameConfig.foregroundWidget.Set(foregroundSkin, "fg");
		gameConfig.foregroundWidget.SetDirty();
		
		//Zoom in real quick and then start the game up
		GameObject playerCamObjectHolder = GameObject.Find("PlayerCamera(Clone)");

		if(playerCamObjectHolder != null)
		{
			PlayerControllerCamera playerCamera = playerCamObjectHolder.GetComponent<PlayerControllerCamera>();
			// The negative scroll amount zooms the player camera in before the microgame begins.
			playerCamera.OnMouseScroll(-10.0f);
		}
		
		mMicroGameObject = new GameObject("MicroGame");
		// Parented under the fishing root so destroying the root at cleanup also removes the
		// microgame.
		mMicroGameObject.transform.parent = fishingObjectRoot.transform;
		var MicroGame = mMicroGameObject.AddComponent<FishingGame>();
		// The config must be assigned before Init.
		MicroGame.config = gameConfig;
		MicroGame.Init();
		
		SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_underwater_fx"), SoundManager.VolumeSource.Sounds, true);
	}
	
	/// <summary>
	/// Reward button handler: closes the window, detaches the click script, highlights the award in
	/// the decoration inventory, and ends the round as a win.
	/// </summary>
	private void KeepFish(UIWidget widget, KeyCode key, Vector2 pos)
	{
		HUDManager.Instance.ToggleFishingReward(false);
		widget.RemoveScript<USEventListener>();
		mRewardFrame.DestroySelf();
		mRewardFrame = null;
		
		if (mAwardItem != null)
		{
			//Force an inventory update to display this item
			USPopulateInventoryGrid.Instance.HighlightedBoughtItem = mAwardItem.item.oid;
			USPopulateInventoryGrid.Instance.HighlightedSoldItem = null;
			
			InventoryManager.Instance.BuildGSFItem(mAwardItem, true);
			
			InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded, ItemFilterType.Decoration, false);
		}
		
		FinishSequence(true);
		
		// The multiplayer reward sequence only starts when no player task is current.
		if (TaskController.Instance.currentPlayerTask == null)
		{
			RewardSequenceAsyncManager.Instance.InitializeMultiplayerRewardSequence(mActivePlayerQuestId);
			RewardSequenceAsyncManager.Instance.Begin(false);
		}
	}
	
	/// <summary>
	/// Sells by sending the store item with requestedQuantity -1 to PurchaseItems at the store
	/// found in QuestFinished or GotNPCStoreId.
	/// </summary>
	private void ReleaseFish(UIWidget widget, KeyCode key, Vector2 pos)
	{
		HUDManager.Instance.ToggleFishingReward(false);
		widget.RemoveScript<USEventListener>();
		mRewardFrame.DestroySelf();
		mRewardFrame = null;
		
		//Sell the fish using their selling price "mSellItem.price"
		List<GSFStoreItem> soldList = new List<GSFStoreItem>();
		mSellItem.requestedQuantity = -1;
		soldList.Add(mSellItem);
		mFishingServices.PurchaseItems(mStoreId, soldList);
		
		SoundManager.Instance.Play("SFX_reward_collect_coin", SoundManager.VolumeSource.Sounds);
		
		FinishSequence(true);
		
		if (TaskController.Instance.currentPlayerTask == null)
		{
			RewardSequenceAsyncManager.Instance.InitializeMultiplayerRewardSequence(mActivePlayerQuestId);
			RewardSequenceAsyncManager.Instance.Begin(false);
		}
	}
	
	private void ViewCollection(UIWidget widget, KeyCode key, Vector2 pos)
	{
		// Keeping runs first, so the fish is kept and the round ended before the journal opens.
		KeepFish(widget, key, pos);
		//open journal to collection here
		
	 	JournalManager.Instance.collectionId = CollectionsManager.Instance.FindCollectionByName(mCollectionName);

		JournalManager.Instance.Toggle(true, Journal.Tabs.Collections);
	}
	
	/// <summary>
	/// The microgame's close button; it stops the reel loop sound and counts as a loss.
	/// </summary>
	private void OnClose(UIWidget widget, KeyCode key, Vector2 pos)
	{
		SoundManager.Instance.Stop("SFX_reel_in_loop");
		LoseGame(string.Empty);
	}

	private void GetMissionResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		Debug.LogError("GetMissionResponseHandler");
		GSFGetCmsMissionsSvc.GSFResponse res = (GSFGetCmsMissionsSvc.GSFResponse)response.Body;
		
		// A missing or empty mission list only logs; no mission starts and the round stays open
		// until cancelled.
		if (res.missions == null)
		{
			Debug.LogError("res.missions is null");
			return;
		}
		
		if (res.missions.Count == 0 || res.missions[0] == null)
		{
			Debug.LogError("no mission or res.missions[0] is null");
			return;
		}
		
		mActiveQuest = res.missions[0];
		mMissionId = res.missions[0].oid;
		
		GetSkillPoints();
	}
	
	/// <summary>
	/// Quest config and image downloads start alongside the player mission request; the images are
	/// classified by substring of their resource name.
	/// </summary>
	private void StartPlayerMission()
	{	
		List<GSFAsset> treenodes = null;
		mActiveQuest.assetMap.TryGetValue("Treenode", out treenodes);
		if (treenodes != null)
		{
			DownloadManager.LoadAsset(treenodes[0], OnQuestConfigLoaded, typeof(TreeNode));
		}
		
		List<GSFAsset> assetList = null;
		mActiveQuest.assetMap.TryGetValue("Images", out assetList);
		// A missing "Images" entry iterates an empty list, so no background or foreground is
		// requested.
		foreach (GSFAsset asset in assetList ?? new List<GSFAsset>())
		{
			if (asset.resName.Contains("background"))
			{
				DownloadManager.LoadAsset(asset, OnBackgroundLoaded, typeof(Texture2D), "background");
			}
			else if (asset.resName.Contains("foreground"))
			{
				DownloadManager.LoadAsset(asset, OnBackgroundLoaded, typeof(Texture2D), "foreground");
			}
		}
					
		QuestManager.Instance.CreatePlayerMission(mMissionId, CreateMissionResponseHandler);
	}
	
	private void CreateMissionResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFCreatePlayerMissionSvc.GSFResponse res = (GSFCreatePlayerMissionSvc.GSFResponse)response.Body;
		GSFOID playerQuestId = res.playerMissionID;
		
		if (playerQuestId != null)
		{
			// The reward sequence is prepared with the new player quest id before the quest is
			// started.
			RewardSequenceAsyncManager.Instance.InitWithoutSyncedRewardSequence(playerQuestId, "Bobbin", "Fishing");
			QuestManager.Instance.StartQuest(playerQuestId, null, null, null, StartQuestResponseHandler);
		}
		else
		{
			Debug.LogError("playerQuestId is null");
		}
	}
	
	private void StartQuestResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFStartQuestSvc.GSFRequest req = (GSFStartQuestSvc.GSFRequest)request.Body;
		// The player quest id is read from the request body, not from the response.
		mActivePlayerQuestId = req.playerQuestId;
		
        QuestManager.Instance.GetRuleInstanceData(req.playerQuestId, null, null, "Item.Fish", true, ClientManager.Instance.player.oid, GetRuleDataHandler,null);
	}
	
	/// <summary>
	/// Reads the fish picked by the quest rules; each group overwrites the fish fields, so with
	/// several groups the last one wins.
	/// </summary>
	private void GetRuleDataHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRuleInstanceDataSvc.GSFResponse res = (GSFGetRuleInstanceDataSvc.GSFResponse)response.Body;
		
		mFishId = new GSFOID();
		
		foreach (var entry in res.property.childrenGroup)
		{
			string src_templateID = entry.Value[0].properties["TemplateID"];
			mFishInstanceId = entry.Value[0].properties["Source_ID"];
			
			mFishRarity = entry.Value[0].components[2];
			mFishName = entry.Value[0].components[3];
			
			// Joins the first four components with dots, e.g. "a", "b", "c", "d" gives "a.b.c.d";
			// components 2 and 3 also supply rarity and name.
			string fishQueryString = entry.Value[0].components[0] + "." + entry.Value[0].components[1] + "." + entry.Value[0].components[2] + "." + entry.Value[0].components[3];
			// Reset before the request so SetFirstFishStatus can tell whether the server count has
			// arrived.
			mFishCount = -1;
			QuestManager.Instance.GetRuleCount(ClientManager.Instance.player.oid, null, null, fishQueryString, null, false, GetFishCountHandler, null);
		
			// The template ID is parsed as hexadecimal, e.g. "1F" becomes 31.
			Int64 templateIDInt = System.Convert.ToInt64(src_templateID, 16);
			mFishId.Set(templateIDInt);
		}
		
		List<GSFOID> oidList = new List<GSFOID>();
		oidList.Add(mFishId);
		QuestManager.Instance.GetAssetsByOIDs(oidList, GetAssetsByOIDsHandler, null);
	}

	private void GetFishCountHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRuleCountSvc.GSFResponse res = (GSFGetRuleCountSvc.GSFResponse)response.Body;
		mFishCount = res.count;
	}
	
	/// <summary>
	/// Picks the first award with a player item and positive delta and copies the award asset map
	/// onto the item for later inventory display.
	/// </summary>
	private void QuestFinished(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFCompleteQuestSvc.GSFResponse res = (GSFCompleteQuestSvc.GSFResponse)response.Body;
		mAwardItem = null;
		
		foreach (GSFQuestAwardElement award in res.awardSet)
		{
			if (award.playerItem != null && award.delta > 0)
			{
				award.playerItem.item.assetMap = award.asset.assetMap;
				mAwardItem = award.playerItem;
				break;
			}
		}
		
		// With no fish award, the reward layout still loads and the store lookup below, which
		// needs mAwardItem, is skipped.
		if (mAwardItem == null)
		{
			Debug.LogError("Fish not found in awards list");
			DownloadManager.LoadAsset(mRewardLayoutName, RewardUILoaded, typeof(TreeNode));
			return;
		}
		
		// Looks for the store NPC's script among known relationships; with several matches the
		// last store id wins.
		foreach (KeyValuePair<GSFOID, NPCManager.NPCRelationship> entry in NPCManager.Instance.listRelationships)
		{
			if (entry.Value.script != null && entry.Value.script.npcName == mNpcStoreName)
			{
				mStoreId = entry.Value.script.storeId;
			}
		}
		
		// If no store id is known yet, it is requested by NPC name and GotNPCStoreId continues the
		// same lookup.
		if (mStoreId == null)
		{
			NotificationService<GSFStore>.AddListener("GetStoreIdByNPCName", GotNPCStoreId);
			NPCManager.Instance.GetStoreIdByNPCName(mNpcStoreName);
		}
		else
		{
			mFishingServices.GetStoreItem(mStoreId, mAwardItem.item.oid, HandleStoreItems);
		}
	}
	
	private void FishingErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(response));
		// Any completion error ends the round through Cancel.
		Cancel();
	}

	private void GetAssetsByOIDsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetAssetsByOIDsSvc.GSFResponse res = (GSFGetAssetsByOIDsSvc.GSFResponse)response.Body;

		List<GSFAsset> treenodes = null;
		// The first returned asset's "Text" entry holds the fish config.
		if (res.assets[0].assetMap.TryGetValue("Text", out treenodes))
		{
			DownloadManager.LoadAsset(treenodes[0], OnFishConfigLoaded, typeof(TreeNode));
		}
		
		// Every preload asset whose name contains "fish" is loaded as the fish prefab.
		foreach (GSFAsset asset in ClientManager.Instance.preloadList)
		{
			if (asset.resName.Contains("fish"))
			{
				DownloadManager.LoadAsset(asset, OnFishPrefabLoaded, typeof(GameObject));
			}			
		}	
	}
	
	private void HandleStoreItems(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{	
		//Grab the description from the fish's store instead of from the fish's
		//asset, display information about the rarity, and cost.  Sell the fish
		//if the player wants and award the coins to them
		GSFSellItemInfoSvc.GSFResponse res = (GSFSellItemInfoSvc.GSFResponse)response.Body;
		// The store item supplies the price shown and the item sold when the player releases the
		// fish.
		mSellItem = res.storeItem;
		
		List<GSFAsset> images = null;
		if (mSellItem.item.assetMap.TryGetValue("Images", out images))
		{
			DownloadManager.LoadAsset(images[0], HandleIcon, typeof(Texture2D));
		}
		else
		{
			Debug.LogError("COULDN'T FIND FISH ICON");
			// Outside multiplayer the reward window still opens, without an icon.
			if (QuestManager.Instance.isMultiplayerRunning == false)
				DownloadManager.LoadAsset(mRewardLayoutName, RewardUILoaded, typeof(TreeNode));
		}
	}

	//Finish grabbing all of the assets needed for the microgame
	private void OnQuestConfigLoaded(string path, object treenode, object param)
	{
		// A failed load only logs; mQuestConfig stays null, so CheckAssets cannot pass this round.
		if(treenode == null)
		{
			Debug.LogError("Quest config was null!");
			return;
		}
		
		// This callback does not call CheckAssets, so the microgame starts from one of the other
		// asset callbacks.
		mQuestConfig = treenode as TreeNode;
		
		foreach(TreeNode node in (treenode as TreeNode).children)
		{
			string configTag = node.tag;
			configTag = configTag.ToLower();		
			
			switch(configTag)
			{
			case "tint":
				Vector4 tint = node.AsVector4();
				// Tint channels in 0–255 are scaled to 0–1, e.g. (255, 128, 0, 255) becomes (1,
				// 0.502, 0, 1).
				gameConfig.fishTint = new Color(tint.x / 255.0f, tint.y / 255.0f, tint.z / 255.0f, tint.w / 255.0f);
				break;			
			}
		}
	}	

	//Finish grabbing all of the assets needed for the microgame
	private void OnBackgroundLoaded(string path, object texture, object param)
	{			
		// The subtype string passed by StartPlayerMission tells background from foreground.
		string subtype = (string)param;		
		if(texture == null)
		{
			Debug.LogError(subtype + " was null!");
			return;
		}
		
		// Recorded so CleanUpFishingObjects can unload the texture.
		mPaths.Add(path);
		
		if(subtype == "background")
		{
			mBackground = texture as Texture2D;
		}
		else if (subtype == "foreground")
		{
			mForeground = texture as Texture2D;
		}
		
		if(CheckAssets())
		{
			StartMicroGame();
		}
	}
	
	
	//Finish grabbing all of the assets needed for the microgame
	private void OnFishConfigLoaded(string path, object treenode, object param)
	{
		if(treenode == null)
		{
			Debug.LogError("Fish config was null!");
			return;
		}
		
		mFishConfig = treenode as TreeNode;
		// Reset so a fish config without collection_name shows no collection and disables View.
		mCollectionName = mNoCollection;
		
		foreach(TreeNode node in (treenode as TreeNode).children)
		{
			string configTag = node.tag;
			configTag = configTag.ToLower();		
			
			switch(configTag)
			{			
			case "name":
				mFishName = node.AsString();
				break;

			case "collection_name":
				mCollectionName = node.AsString();
				break;

			case "type":
				gameConfig.fishType = node.AsString();
				break;
			
			case "tug_chance":
				gameConfig.tugChance = node.AsFloat();
				break;
			
			case "tug_interval":
				gameConfig.tugInterval = node.AsFloat();
				break;
			
			case "tug_strength":
				// The config tag tug_strength fills the tugDistance field.
				gameConfig.tugDistance = node.AsFloat();
				break;
			
			case "escape_time":
				gameConfig.escapeTime = node.AsFloat();
				break;
			
			case "catch_time":
				gameConfig.catchTime = node.AsFloat();
				break;
			
			case "start_distance":
				gameConfig.fishStartDistance = node.AsFloat();
				break;
			
			case "constant_resistance":
				gameConfig.fishConstantPullback = node.AsFloat();
				break;

			case "wait_chance":
				gameConfig.waitChance = node.AsFloat();
				break;

			case "wait_interval":
				gameConfig.waitInterval = node.AsFloat();				
				break;

			case "wait_min":
				gameConfig.minWaitTime = node.AsFloat();
				break;

			case "wait_max":
				gameConfig.maxWaitTime = node.AsFloat();
				break;
			}
		}
		
		// The rod values are read here, after the fish values, from the rod config that Enable
		// loaded.
		foreach(TreeNode node in mRodConfig.children)
		{
			string configTag = node.tag;
			configTag = configTag.ToLower();		
			
			switch(configTag)
			{
			case "linestrength":
				gameConfig.clicksUntilSnap = node.AsInt();
				break;
			
			case "reelstrength":
				gameConfig.reelStrength = node.AsFloat();
				break;			
			}
		}
		
		if(CheckAssets())
		{
			StartMicroGame();
		}
	}
	
	//Finish grabbing all of the assets needed for the microgame
	private void OnFishPrefabLoaded(string path, object gameObj, object param)
	{
		// No null check: a failed load leaves fishAsset null, so CheckAssets keeps failing.
		gameConfig.fishAsset = gameObj as GameObject;
		
		if(CheckAssets())
		{
			StartMicroGame();
		}
	}
	
	//Make sure we only disable when all of the assets finish loading
	private void HandleBobberLoaded(string path, object gameObj, object param)
	{
		// Counted even when the load returned null, unlike UILoaded and HandleRodConfig; then
		// mBobberAsset stays null and the next Enable requests it again.
		mBobberAsset = gameObj as GameObject;
		++mCurrentLoadingCount;
		
		if (mWantsToDisable && mCurrentLoadingCount == MAX_LOADING_COUNT)
		{
			Disable();
		}
	}
	
	private void RewardUILoaded(string path, object treeNode, object param)
	{
		if(treeNode == null)
		{
			Debug.LogError("Reward UI Loading Failed!");
			return;
		}
		
		// In multiplayer the window is not built, and the reward frame and its handlers stay
		// unset.
		if (QuestManager.Instance.isMultiplayerRunning)
			return;
		
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		
		HUDManager.Instance.ToggleFishingReward(true);
		
		mRewardFrame = UIManager.Instance.root.FindWidget("root uiwidget RewardWindow_Layout") as UIFrame;
		UIButton keepButton = mRewardFrame.FindWidget("KeepBtn") as UIButton;
		UIButton sellButton = mRewardFrame.FindWidget("ReleaseBtn") as UIButton;
		UIButton viewButton = mRewardFrame.FindWidget("ViewBtn") as UIButton;
		UISubPicture fishImage = mRewardFrame.FindWidget("FishGraphicTemp") as UISubPicture;
		UIBitmapFont	fishNameText = mRewardFrame.FindWidget("Name of Fish Dynamic") as UIBitmapFont;
		UIBitmapFont	fishTypeText = mRewardFrame.FindWidget("Name of Type Dynamic") as UIBitmapFont;
		UIBitmapFont	fishScoreText = mRewardFrame.FindWidget("CoinsAwarded Dynamic") as UIBitmapFont;
		UIBitmapFont	collectionText = mRewardFrame.FindWidget("Name of Collection Dynamic") as UIBitmapFont;

		//Set the fish icon to the downloaded icon
		UISkin iconSkin = new UISkin();
		iconSkin.name = "fishIconSkin";
        iconSkin.texture = mFishIcon;		
		
		UIFace iconFace = new UIFace();
		iconFace.name = "fishIconDynamic";
        iconFace.position = new Vector2(0, 0);
        // mFishIcon is set when the icon loaded; when the store item has no Images entry the
        // window is requested without it and the face gets no size.
        iconFace.size = mFishIcon != null ? new Vector2(mFishIcon.width,mFishIcon.height) : Vector2.zero;
        iconSkin.faces = new List<UIFace>();
        iconSkin.faces.Add(iconFace);
		
		fishImage.Set(iconSkin, "fishIconDynamic");
		fishImage.SetDirty();
		
		fishNameText.SetChars(mFishName);
		// Shows the store sell price as the coins awarded.
		fishScoreText.SetChars(mSellItem.price.ToString());
		fishTypeText.SetChars(mFishRarity);
		
		// With mRewardFrame now set, GetSkillPoints takes its display branch and writes the
		// awarded points.
		GetSkillPoints();
		
		// SetFirstFishStatus picks the first-fish or another-fish notice from this inventory.
		InventoryManager.Instance.GetInventory(SetFirstFishStatus, ItemFilterType.Decoration, false);
		
		USEventListener keepEvent = keepButton.AddScript<USEventListener>();
		keepEvent.onMouseClick = KeepFish;

		USEventListener sellEvent = sellButton.AddScript<USEventListener>();
		sellEvent.onMouseClick = ReleaseFish;

		if (collectionText != null)
		{
			collectionText.SetChars(mCollectionName);
		}

		if (viewButton != null)
		{
			// The View button works only when the fish config named a collection.
			if (mCollectionName != mNoCollection)
			{
				USEventListener viewEvent = viewButton.AddScript<USEventListener>();
				viewEvent.onMouseClick = ViewCollection;
				viewButton.SetState(UIButton.State.Enabled, true);
			}
			else
			{
				viewButton.SetState(UIButton.State.Enabled, false);
			}
		}

		SoundManager.Instance.Play("SFX_caught_tada", SoundManager.VolumeSource.Sounds);
	}
	
	/// <summary>
	/// A null icon only logs, and the reward window is not requested.
	/// </summary>
	private void HandleIcon(string path, object texture, object param)
	{
		if(texture == null)
		{
			Debug.LogError("FISH ICON WAS NULL!");
		}
		else
		{
			mPaths.Add(path);
			mFishIcon = texture as Texture2D;
			
			if (QuestManager.Instance.isMultiplayerRunning == false)
				DownloadManager.LoadAsset(mRewardLayoutName, RewardUILoaded, typeof(TreeNode));
		}
	}
		
	//Make sure we only disable when all of the assets finish loading
	private void UILoaded(string path, object treeNode, object param)
	{
		// A failed load returns before counting, so the count stays short of MAX_LOADING_COUNT.
		if(treeNode == null)
		{
			Debug.LogError("Fishing UI Loading Failed!");
			return;
		}
		
		mGameLayout = treeNode as TreeNode;
		
		++mCurrentLoadingCount;
		if (mWantsToDisable && mCurrentLoadingCount == MAX_LOADING_COUNT)
		{
			Disable();
		}
	}
	
	//Make sure we only disable when all of the assets finish loading
	private void HandleRodConfig(string path, object treeNode, object param)
	{
		if(treeNode == null)
		{
			Debug.LogError("Fishing rod config was null!");
			return;
		}
		
		mRodConfig = treeNode as TreeNode;
		
		++mCurrentLoadingCount;
		if (mWantsToDisable && mCurrentLoadingCount == MAX_LOADING_COUNT)
		{
			Disable();
		}
	}
	
	//Register the preloaded fishing sounds with the sound manager
	private void OnAudioLoaded(string path, object obj, object param)
	{
		if(obj != null && obj is GameObject)
		{
			GameObject container = obj as GameObject;

			for(int i=0; i<container.transform.childCount; ++i)
			{
				GameObject sound = container.transform.GetChild(i).gameObject;
				SoundManager.Instance.AddClip(sound.name, sound.GetComponent<AudioSource>().clip, sound.name);
			}
		}
		
		//We only need the clips added to the sound manager, we don't want the sounds
		DownloadManager.Instance.Unload(path, false);
		
		//Make sure to only call sound loaded once
		mSoundsLoaded = true;
		
		// Counted whether or not the bundle loaded, so this step always completes.
		++mCurrentLoadingCount;
		if (mWantsToDisable && mCurrentLoadingCount == MAX_LOADING_COUNT)
		{
			Disable();
		}
	}
	
	/// <summary>
	/// Static handle set by the constructor and read by the static query methods.
	/// </summary>
	private static FishingGameState mPrivateInstance;
}
