using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This class controls how the fixed camera zones are loaded.
/// </summary>
public class ZoneLoader : BaseLoadScript
{
	const string mQueueName = "ZoneLoaderQueue";
		
	private GSFOID mZoneId;
	
	private string mTasksLayout = "UI/Layouts/JobFrame_Layout.txt";
	private string mWorldShopLayout = "UI/Layouts/WorldShop_Layout.txt";
	private string mGameConfigFile = "UI/Layouts/GameConfig.txt";
	private string mLoginAnnouncementLayout = "UI/Layouts/LoginAnnouncement_Layout.txt";
	
	/// <summary>
	/// Create the list of load commands to load a fixed camera zone
	/// </summary>
	/// <param name="zoneId">Zone ID of the selected zone to be loaded.</param>
	/// <param name="resetCamera">True if reset the user camera when entered. Should be false</param>
	public ZoneLoader (GSFOID zoneId, bool resetCamera)
	{
		mZoneId = zoneId;
		mLoadQueue = new LoadQueue(mQueueName);
		mResetPlayerCamera = resetCamera;
				
		mLoadQueue.mCallback = Callback;
	}
	
	/// <summary>
	/// Enqueue and begin the list of load commands.
	/// </summary>
	public override void StartLoadQueue()
	{	
		//reset time counter for load time debug
		LoadQueue.timeTotal = 0;
	
		// Load the model
		AddCommand(new LoadAvatarSlotsCommand());
		AddCommand(new LoadCurrentOutfitCommand());
		if (ClientManager.Instance.firstLoading)
		{
			AddCommand(new LoadUILayoutCommand(mGameConfigFile, OnGameConfigLoaded));
		}
        // AddCommand with addToFront or topPriority arguments is ordered by BaseLoadScript, so the
        // order below may differ from the order of these calls.
        AddCommand (new LoadZoneCommand(mZoneId));
		AddCommand(new LoadSharedPrefabsCommand());
		AddCommand(new LoadUILayoutCommand(mWorldShopLayout, OnWorldShopLoaded));
		AddCommand(new LoadCloudsCommand());
		AddCommand(new LoadAvatarCommand());
		if (ClientManager.Instance.firstLoading)
		{
			AddCommand(new LoadUILayoutCommand (mTasksLayout, OnTasksHUDLoaded));
			AddCommand(new LoadUILayoutCommand (mLoginAnnouncementLayout, true));
			USLoginAnnouncementInterface.firstTime = true;
			ClientManager.Instance.firstLoading = false;
		}
		AddCommand(new LoadNPCsCommand(ClientManager.Instance.player.oid, mZoneId));
		AddCommand(new LoadSpawnLocationCommand());
        Debug.Log("Call LoadEnterBuildingCommand");
		AddCommand(new LoadEnterBuildingCommand(ZoneManager.Instance.CurrentID));
        AddCommand(new LoadBuildingsCommand(), lastInQueue: false, doNotCount: true);
        AddCommand(new LoadingScreenCommand(this));
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            AddCommand(new LoadNixCommand(nixScnFile: "NixSpawnpoints.unity3d"), lastInQueue: false, doNotCount: true);
        }
        AddCommand(new TriggerMobquestEvents(), lastInQueue: true, doNotCount: true);
		// Set at enqueue time so the next outdoor maze load also loads the home zone.
		MazeManager.Instance.firstEntry = true;
    }

	private void OnWorldShopLoaded(string path, System.Object treeNode, System.Object param)
	{
		if (UIManager.Instance.root.FindWidget("root uiwidget WorldShop_Layout") == null && treeNode != null)
			UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		
		USWorldShopManager.Instance.Init();
	}
	
	private void OnTasksHUDLoaded(string path, System.Object treeNode, System.Object param)
	{
		if (treeNode == null)
			return;

		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		TaskGUI.Instance.Init();
		GeneralTaskConfiguration.Instance.Init();
	}
	
	private void OnGameConfigLoaded(string path, System.Object treeNode, System.Object param)
	{
		GameConfig.Instance.Serialize(treeNode as TreeNode);
		if(GameSettings.isFreePlayMode)
		{
			FreePlayModeManager.Instance.GetExperienceRange();
		}
	}
	
	// Callback function for handling when the load is finished
	// If the load failed, it can be because the zone id is not correct, or because of other issues.
	// The action is to attempt to load the home yard.
	// If the home yard is not fixed camera since it's user controlled, we have to set the position
	// of the user to be inside the collider, etc.
	private void Callback(LoadQueue queue, bool failed, System.Object param)
	{
		// If failed, retry loading the default maze.
		if (failed)
		{
			// Cancels the download of the asset.
			AssetDownloadManager.assetToDownload.Clear();
			
			// Clean up the current Maze loaded/editing, since we're going to load the home yard again.
			AssetDownloadManager.UnloadSceneAssetBundles();
			Resources.UnloadUnusedAssets();
			GC.Collect();
			
			// Unload all assets under this resource
			if (DownloadManager.currentSceneId!=null)
			{
				DownloadManager.Instance.UnloadResourceByID(DownloadManager.currentSceneId, true);
				
				DownloadManager.currentSceneId = null;
				DownloadManager.currentSceneIdForCache = null;
			}

			// All static objects are reset.
			BuilderOptions.Instance.homeSceneMode = BuilderOptions.HomeSceneMode.Yard;
            BuilderOptions.Instance.isInOutdoorMaze = true;
			
			ZoneManager.Instance.PreTravelToHomeYard( ClientManager.Instance.player.oid );
			
			// Reset the queue.
			mLoadQueue.RenameQueue(OutdoorMazeLoader.queueName);
			
			// Restart the queue with the main yard.
			OutdoorMazeLoader loader = new OutdoorMazeLoader(ClientManager.Instance.player.oid, true, mLoadQueue);
			
			loader.StartLoadQueue(); 
			
			// Show a loading indication
			AddCommand(new LoadingScreenCommand(this), true);
		}
		else
        {
			Debugger.Log("Loading scene finalized");
            
		}
	}
}
