using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This class controls how maze content is loaded.
/// </summary>
public class OutdoorMazeLoader : BaseLoadScript
{
	public const string queueName = "OutdoorMazeLoaderQueue";
	
	/// <summary>
	/// Null in the constructors without a maze id; that null is also written to MazeManager.
	/// </summary>
	private GSFOID mPlayerId = null;
	private GSFOID mMazeId = null;
	
	/// <summary>
	/// False when an existing queue is reused, because the caller adds its own loading screen as
	/// the last command.
	/// </summary>
	private bool mAddLoadingCommand = true;
	private bool mInterior = false;
	
	public string PortPoint = null;
	
	private string mTasksLayout = "UI/Layouts/JobFrame_Layout.txt";
	private string mWorldShopLayout = "UI/Layouts/WorldShop_Layout.txt";
	private string mGameConfigFile = "UI/Layouts/GameConfig.txt";
	private string mLoginAnnouncementLayout = "UI/Layouts/LoginAnnouncement_Layout.txt";
    private string mEStoreFreePlayLayout = "UI/Layouts/E_Store_FreePlay_Layout.txt";

	/// <summary>
	/// Create the list of load commands to load the specific maze
	/// </summary>
	/// <param name="playerId">The user id.</param>
	/// <param name="mazeId">The maze id.</param>
	/// <param name="resetCamera">User Camera maze or fixed camera maze. True if user camera</param>
	/// <param name="interior">True if load the interior of the maze</param>
	public OutdoorMazeLoader (GSFOID playerId, GSFOID mazeId, bool resetCamera, bool interior)
	{
		mMazeId = mazeId;
		mPlayerId = playerId;
		mLoadQueue = new LoadQueue(queueName);
		mResetPlayerCamera = resetCamera;
		MazeManager.Instance.mazeId = mMazeId;
		mLoadQueue.mCallback = Callback;
		mInterior = interior;
	}
	
	/// <summary>
	/// Create the list of load commands to load the specific maze
	/// </summary>
	/// <param name="playerId">The user id.</param>
	/// <param name="resetCamera">User Camera maze or fixed camera maze. True if user camera</param>
	/// <param name="loadQueue">Load queue to use for the maze loading</param>
	public OutdoorMazeLoader (GSFOID playerId, bool resetCamera, LoadQueue loadQueue)
	{
		mMazeId = null;
		mPlayerId = playerId;
		mLoadQueue = loadQueue;
		mResetPlayerCamera = resetCamera;
		MazeManager.Instance.mazeId = mMazeId;
		mAddLoadingCommand = false;
		mLoadQueue.mCallback = Callback;
	}
	
	/// <summary>
	/// Create the list of load commands to load the specific maze
	/// </summary>
	/// <param name="playerId">The user id.</param>
	/// <param name="resetCamera">User Camera maze or fixed camera maze. True if user camera</param>
	public OutdoorMazeLoader (GSFOID playerId, bool resetCamera)
	{
		mMazeId = null;
		mPlayerId = playerId;
		mLoadQueue = new LoadQueue(queueName);
		mResetPlayerCamera = resetCamera;
		MazeManager.Instance.mazeId = mMazeId;
		mLoadQueue.mCallback = Callback;
	}
	
	/// <summary>
	/// Enqueue and begin the list of load commands
	/// </summary>
	public override void StartLoadQueue()
	{
        // Restarts the shared load timer used by LoadQueue's timing logs.
        LoadQueue.timeTotal = 0;
        
        AddCommand(new LoadAvatarSlotsCommand());
		AddCommand(new LoadCurrentOutfitCommand());
		if (ClientManager.Instance.firstLoading)
		{
			AddCommand(new LoadUILayoutCommand(mGameConfigFile, OnGameConfigLoaded));
		}
        AddCommand(new LoadPreloadAssetsCommand());
		AddCommand (new LoadPreloadTexturesCommand());
		if(GameSettings.isFreePlayMode)
        {
            AddCommand(new LoadUILayoutCommand(mEStoreFreePlayLayout));
        }
		AddCommand(new LoadAvatarsCommand());
        AddCommand (new LoadZonesCommand());
		// The home zone loads only on first entry; the flag is cleared while enqueueing, before
		// the command runs.
		if (MazeManager.Instance.firstEntry)
        {
        	AddCommand (new LoadHomeZoneCommand (mPlayerId));
			MazeManager.Instance.firstEntry = false;
        }
        AddCommand (new LoadMazeCommand (mPlayerId, mMazeId, false));
		AddCommand (new LoadItemCategoryCommand());
		AddCommand(new LoadInventoryCommand());
		AddCommand(new LoadMazeItemsCommand(mPlayerId, true));
		AddCommand(new LoadGlobalEmotes());
		if(PortPoint!= null)
			AddCommand(new LoadAvatarCommand(PortPoint));
		else
			AddCommand(new LoadAvatarCommand());
		AddCommand(new LoadSharedPrefabsCommand());
		// Must stay ahead of any step that builds the chat GUI.
		AddCommand(new LoadChatChannelTypesCommand()); //Has to be prior to chat GUI creation
        AddCommand(new LoadGlobalAnnouncementsCommand());
        AddCommand(new LoadUserAnnouncementsCommand());
		AddCommand(new LoadReceivedGiftsCommand());
		AddCommand(new LoadEnterBuildingMazeCommand(mInterior));
		
		// Hide the loading skin until the user logs in again.
		AddCommand(new UnloadSkinCommand("UI/Skins/Log_In_Texture.txt", false));
		AddCommand (new LoadUILayoutCommand (mWorldShopLayout, OnWorldShopLoaded));
		AddCommand(new InitFriendMangerNotificationManagerCommand());

 		// This is for the preview mode from editing mode, but there's a preceding load screen for the maze to be loaded up.
 		// We need to keep the NPC in the scene.
		if(BuilderOptions.Instance != null && BuilderOptions.Instance.isInOutdoorMaze)
		{
			AddCommand(new LoadNPCsCommand(mPlayerId, null));
		}
		AddCommand(new InitYardCommand());
		
		if(!mInterior)
		{
			AddCommand(new LoadNixCommand(null));
		}
		
		// firstLoading is cleared here, after the earlier check above, so both first-load blocks
		// enqueue on the same pass.
		if (ClientManager.Instance.firstLoading)
		{
			AddCommand(new LoadUILayoutCommand (mTasksLayout, OnTasksHUDLoaded));
			AddCommand(new LoadUILayoutCommand (mLoginAnnouncementLayout, true));
			AddCommand (new LoadFacebookFriendsCommand());
			USLoginAnnouncementInterface.firstTime = true;
			ClientManager.Instance.firstLoading = false;
		}
		
		// This allows other loaders to not add a loading command.
		if (mAddLoadingCommand)
			AddCommand(new LoadingScreenCommand(this), true);
	}
	
	/// <summary>
	/// Serializes the layout only when it is absent, so repeat loads do not build a second copy of
	/// the shop UI.
	/// </summary>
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
	// If the load failed, it can be because the maze id is not correct, or because of other issues.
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
			DownloadManager.Instance.UnloadResourceByID(DownloadManager.currentSceneId, true);
			
			DownloadManager.currentSceneId = null;
			DownloadManager.currentSceneIdForCache = null;
			
			// All static objects are reset.
			BuilderOptions.Instance.homeSceneMode = BuilderOptions.HomeSceneMode.Yard;
			BuilderOptions.Instance.isInOutdoorMaze = true;
			
			ZoneManager.Instance.PreTravelToHomeYard( ClientManager.Instance.player.oid );
			
			// Reset the queue.
			mLoadQueue.RenameQueue(queueName);
			
			// Restart the queue with the main yard.
			OutdoorMazeLoader loader = new OutdoorMazeLoader(ClientManager.Instance.player.oid, true, mLoadQueue);
			
			loader.StartLoadQueue();
			
			// Show a loading indication
			AddCommand(new LoadingScreenCommand(this), true);
		}
		else
		{
			Debugger.LogComment("ZoneLoading finished and trigger callback");
		}
	}
}
