/*
 * Builds a reward from quest award elements and loads its assets through DownloadManager. The
 * constructor takes the first asset of each kind from every award and sorts it into icon, prefab
 * and text lists, and it also collects player items. LoadFirstIconAsset loads one icon.
 * LoadFirstAsset loads the first prefab and the first text tree as two separate downloads, and the
 * callback that arrives second hands both to the stored delegate. RewardQueueableBase turns a tree
 * node's tagged children into sequence steps and runs them through TransitionManager, using its
 * name as the notification key. When the finish notification arrives it ends itself, and if it is
 * last in the queue it also finishes a reward manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskReward
{
	private int mExperience;
	private List<GSFAsset> mItemAssets;
	private List<GSFAsset> mItemTextAssets;
	private List<GSFAsset> mIconAssets;
	private List<GSFPlayerItem> mPlayerItems;
	private int mAccorns;
	public Texture2D icon;
	/// <summary>
	/// Kept so OnFirstIconLoaded can report the result; each LoadFirstIconAsset call replaces it.
	/// </summary>
	private CallbackDelegate<Texture2D> mFirstIconDelegate;
	private CallbackDelegate<GameObject, TreeNode> mFirstAssetDelegates;
	/// <summary>
	/// firstGO and firstTree hold partial results between the two download callbacks, so whichever
	/// callback runs second can deliver both.
	/// </summary>
	public GameObject firstGO;
	public TreeNode firstTree;

	public string firstItemName
	{
		get
		{
			// Returns an empty string, not null, when there is no prefab asset.
			return (mItemAssets==null || mItemAssets.Count==0) ? string.Empty : mItemAssets[0].resName;
		}
	}

	public GSFPlayerItem firstPlayerItem
	{
		get
		{
			return (mPlayerItems==null || mPlayerItems.Count==0) ? null : mPlayerItems[0];
		}
	}

	public int experience
	{
		get
		{
			return(mExperience);
		}
	}

	public IEnumerable<GSFAsset> items
	{
		get
		{
			return(mItemAssets);
		}
	}

	public int Accorns
	{
		get
		{
			return mAccorns;
		}
	}

	/// <summary>
	/// pAwards must not be null, because foreach over null throws. Each award adds at most one
	/// asset of each kind: the first one in its list.
	/// </summary>
	public TaskReward(IEnumerable<GSFQuestAwardElement> pAwards)
	{
		mItemAssets = new List<GSFAsset>();
		mItemTextAssets = new List<GSFAsset>();
		mIconAssets = new List<GSFAsset>();
		mPlayerItems = new List<GSFPlayerItem>();

		foreach(GSFQuestAwardElement award in pAwards)
		{
			// An icon is taken only if the map has "Images" and at least one other key. A map
			// holding only "Images" gives no icon.
			if(award.asset!=null && award.asset.assetMap.ContainsKey("Images") && award.asset.assetMap.Count > 1 && award.asset.assetMap["Images"].Count > 0)
			{
				mIconAssets.Add(award.asset.assetMap["Images"][0]);
			}
			
			if(award.asset!=null && award.asset.assetMap.ContainsKey("Prefab_Unity3D") && award.asset.assetMap["Prefab_Unity3D"].Count > 0)
			{
				mItemAssets.Add(award.asset.assetMap["Prefab_Unity3D"][0]);
			}

			if(award.asset!=null && award.asset.assetMap.ContainsKey("Text") && award.asset.assetMap["Text"].Count > 0)
			{
				mItemTextAssets.Add(award.asset.assetMap["Text"][0]);
			}

			// Player items are collected whether or not the award has an asset.
			if(award.playerItem!=null)
			{
				mPlayerItems.Add(award.playerItem);
			}
		}
	}

	#region Textures

	public void LoadFirstIconAsset(CallbackDelegate<Texture2D> pOnAssetLoad)
	{
		mFirstIconDelegate = pOnAssetLoad;

		bool loadingAsset = false;
		// The loop stops once one load has started, so at most one icon is requested.
		for(int i = 0; i < mIconAssets.Count && !loadingAsset; i++)
		{
			// Icons in the "Inventory Icon" or "Wheel Icon" groups are skipped.
			if(mIconAssets[i].groupName != "Inventory Icon" && mIconAssets[i].groupName != "Wheel Icon")
			{
				DownloadManager.LoadAsset(mIconAssets[i], OnFirstIconLoaded, typeof(Texture2D), null, true);
				loadingAsset = true;
			}
		}

		if(!loadingAsset)
		{
			// If no icon qualifies, the callback runs at once with null.
			mFirstIconDelegate.Invoke(null);
		}
	}

	#endregion

	public void LoadFirstAsset(CallbackDelegate<GameObject, TreeNode> pOnAssetLoad, CallbackDelegate<string, object> errorCallback)
	{
		// These are reset so that results from an earlier call cannot satisfy the pairing checks
		// in the callbacks.
		firstGO = null;
		firstTree = null;
		mFirstAssetDelegates = pOnAssetLoad;

		if(mItemTextAssets.Count > 0)
		{
			DownloadManager.LoadAsset(mItemTextAssets[0],OnFirstTreeNodeLoaded, typeof(TreeNode),null,true,false,CorruptedAsset);
		}
		else
		{
			Debugger.LogError("TASKS - Theres no Reward Item name");
			// This placeholder tree, with Name set to "Reward", lets the firstTree check in
			// OnFirstGameObjectLoaded pass.
			firstTree = new TreeNode();
			firstTree.AddChild("Name", "Reward");
			if(mFirstAssetDelegates != null)
			{
				mFirstAssetDelegates.Invoke(null, null);
				// Clearing the delegate here means the prefab branch below will not call it again.
				mFirstAssetDelegates = null;
			}

		}
		if(mItemAssets.Count > 0)
		{
			DownloadManager.LoadAsset(mItemAssets[0],OnFirstGameObjectLoaded, typeof(GameObject),null,true,false,CorruptedAsset);
		}
		else
		{
			Debugger.LogError("TASKS - Theres no Reward Item asset ");
			if(mFirstAssetDelegates != null)
			{
				mFirstAssetDelegates.Invoke(null, null);
			}
		}
	}

	/// <summary>
	/// Both loads pass this as their error callback. It reports nulls to the asset delegate.
	/// </summary>
	private void CorruptedAsset (string path, object asset, object param)
	{
		mFirstAssetDelegates.Invoke(null, null);
		Debugger.LogError ("TASKS - Theres a corrupted asset in the reward with path : "+path);
	}

	//// Icon Texture Callbacks

	private void OnFirstIconLoaded(string path, object texture, object param)
	{
		// The as cast gives null if the loaded object is not a Texture2D.
		mFirstIconDelegate.Invoke(texture as Texture2D);
	}


	// Item callbacks
	private void OnFirstGameObjectLoaded(string path, object gameObject, object param)
	{
		firstGO = gameObject as GameObject;

		// Delivers only once the tree is also present. Otherwise OnFirstTreeNodeLoaded delivers
		// the pair later.
		if(firstTree != null)
		{
			if(mFirstAssetDelegates != null)
			{
				mFirstAssetDelegates.Invoke(firstGO, firstTree);
			}
		}
	}
	private void OnFirstTreeNodeLoaded(string path, object pNode, object param)
	{
		firstTree = pNode as TreeNode;

		// Mirrors OnFirstGameObjectLoaded: this delivers only if the game object arrived first.
		if(firstGO != null)
		{
			mFirstAssetDelegates.Invoke(firstGO, firstTree);
		}
	}
}

//Base queueable class for all reward sequences
public class RewardQueueableBase : QueueableObject
{
	public List<QueueableObject> mListObjects = new List<QueueableObject>();
	/// <summary>
	/// The node's string serves as the notification key and as the queue name passed to
	/// TransitionManager.
	/// </summary>
	public string name;
	private bool mFinished;
	/// <summary>
	/// Begin sets mStarted. The queue runs only once mFinished shows that parsing is done.
	/// </summary>
	private bool mStarted;

	public RewardQueueableBase(TreeNode treeNode)
	{
		name = treeNode.AsString();
		if(treeNode.hasChildren)
		{
			// Children keep their order, and children with unrecognised tags are skipped.
			foreach(TreeNode child in treeNode.children)
			{
				//parse out the queueable objects start by tag
				if(child.TagIs("SceneCamera"))
				{
					//this is the camera
					mListObjects.Add(new RewardSequenceObjectCamera(child, name));
				}
				else if(child.TagIs("SceneObject"))
				{
					//this is the object
					mListObjects.Add(new RewardSequenceObjectPrefab(child, name));
				}
				else if(child.TagIs("SceneUI"))
				{
					//this is the ui
					mListObjects.Add(new RewardSequenceObjectUI(child, name));
				}
				else if(child.TagIs("ProgressMeter"))
				{
					//this is the progress meter
					mListObjects.Add(new RewardSequenceObjectProgressMeter(child, name));
				}else if(child.TagIs("UIFreePlayerBannerUI"))
				{
					mListObjects.Add(new RewardSequenceBillboardUI(child, name));
				}else if (child.TagIs("SetVariable"))
				{
					mListObjects.Add(new RewardSequenceObjectSetVariable(child, name));
				}
				else if (child.TagIs("SceneTweenUI"))
				{
					mListObjects.Add(new RewardSequenceObjectTimedUI(child, name));
				}
				else if (child.TagIs("SceneAnimUI"))
				{
					mListObjects.Add(new RewardSequenceObjectAnimateUI(child, name));
				}
				else if (child.TagIs("EnableWidget"))
				{
					mListObjects.Add(new RewardSequenceEnableWidget(child, name));
				}
				else if (child.TagIs("NPCChat"))
				{
					mListObjects.Add(new RewardSequenceNPCChat(child, name));
				}
				else if (child.TagIs("ToggleRewardHUD"))
				{
					mListObjects.Add(new RewardSequenceToggleHud(child, name));
				}
				else if (child.TagIs("PausePlayer"))
				{
					mListObjects.Add(new RewardSequencePausePlayer(child, name));
				}
			}
			// Set once parsing is done, so Begin may process the queue.
			mFinished = true;
			if(mStarted)
			{
				ProcessQueue();
			}
		}
		else
		{
			mFinished = true;
		}
	}

	//called when the queue is started
	public override void Begin()
	{
		mStarted = true;
		if(!mFinished)
		{
			return;
		}

		ProcessQueue();
	}

	private void ProcessQueue()
	{
		// The listener is registered before the queue runs, so the finish notification is caught.
		NotificationService<bool>.AddListener(name, FinishedQueue);

		// A node without steps ends at once, as a step without a Finsihed tag would end it.
		if(mListObjects.Count == 0)
		{
			// Passing false means that, if this node is last in the queue, RewardSequenceManager
			// is finished rather than the async manager.
			FinishedQueue(false);
		}
		else if(mFinished)
		{
			TransitionManager.Instance.ProcessQueue(mListObjects,name);
		}
	}

	private void FinishedQueue(bool finished)
	{
		// Removing the listener means later notifications under the same name do not reach this
		// object.
		NotificationService<bool>.RemoveListener(name, FinishedQueue);

		//last in queue
		if(lastInQueue)
		{
			// true finishes RewardSequenceAsyncManager, and false finishes RewardSequenceManager.
			if(finished)
			{
				RewardSequenceAsyncManager.Instance.Finish();

				// The level-up billboard appears only when XP is above zero, the reward state is
				// NoXPPointsAndBillboard, no fishing menu or UI is showing and no mission
				// completions are pending.
				if (RewardSequenceAsyncManager.Instance.AwardXP > 0 && FreePlayModeManager.Instance.GetRewardState(RewardSequenceAsyncManager.Instance.AwardXP) == FreePlayModeManager.RewardState.NoXPPointsAndBillboard && 
					!HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Fishing) && !FishingGameState.fishingUIActive && !MissionController.Instance.PendingCompletions())
				{
					BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.LevelUp, "level_limit");
				}
			}
			else
			{
				RewardSequenceManager.Instance.Finish();
			}
		}
		// End runs whether or not this node is last in the queue.
		End();
	}
}
