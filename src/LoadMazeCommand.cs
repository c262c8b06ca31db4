/*
 * Loads a player's maze scene: it picks the maze and a home theme, caches or restores the theme's
 * asset map, and loads the main scene and then the remaining assets. The theme's optional Treenode
 * config is loaded alongside and turned into player controller settings. Once the asset map has
 * loaded, the command ends and then instantiates the asset-package prefabs tagged for this maze.
 * It also clears the cached player home and selects a starter room. MazeManager is given the
 * loading maze, maze id and player id, which later steps read, and a maze that cannot be found
 * falls back to the player's home maze.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// This command is used to load a maze into a scene.
/// You must be logged in to use this command.
/// </summary>
public class LoadMazeCommand : QueueableObject
{
    /// <summary>
    /// The home theme's asset map, kept so MainZoneLoaded can load the rest of it after the main
    /// scene.
    /// </summary>
    Dictionary<string, List<GSFAsset>> assetMap;
    GSFOID mMazeId = null;
    GSFPlayerMaze maze;
    GSFHomeTheme homeTheme;
    /// <summary>
    /// Set when Begin restarts itself with the home maze, so the second pass keeps that maze
    /// instead of looking up mMazeId again.
    /// </summary>
    bool mazeFail = false;

    /// <summary>
    /// Resets spawn locations and sets MazeManager's player id when the command is constructed.
    /// </summary>
    public LoadMazeCommand(GSFOID playerId)
    {
        if (SpawnLocationManager.Instance != null)
        {
            SpawnLocationManager.Instance.Reset();
        }

		// Only set player id for the selected player.
        MazeManager.Instance.playerId = playerId;
    }

    public LoadMazeCommand(GSFOID playerId, GSFOID mazeId, bool isInterior)
    {
        if (SpawnLocationManager.Instance != null)
        {
            SpawnLocationManager.Instance.Reset();
        }

        MazeManager.Instance.playerId = playerId;
        mMazeId = mazeId;
    }

    public override void Begin()
    {
		// Only load the maze with the oid specified.
		if (ZoneManager.Instance.homeYardMaze!=null && mMazeId==null)
		{
			// With no explicit id, the home yard maze is used, and MazeManager gets the same id.
			mMazeId = ZoneManager.Instance.homeYardMaze.oid;
			MazeManager.Instance.mazeId = mMazeId;

		}

		// On the recursive pass mazeFail is true and maze already holds the home maze, so the
		// lookup is skipped; mazeFail is then cleared.
		if(!mazeFail || maze==null)
		{
        maze = ZoneManager.Instance.GetPlayerMaze(mMazeId);
		}
        mazeFail = false;

        if (maze == null)
        {
            Debug.LogError(mMazeId + "Maze NOT FOUND, defaulting to user home");
            if (ZoneManager.Instance.playerHome != null && ZoneManager.Instance.playerHome.playerMaze != null)
            {   
                // Falls back to the home maze and restarts Begin; the return below stops this
                // outer pass from continuing.
                maze = ZoneManager.Instance.playerHome.playerMaze;
                mazeFail = true;
                Begin();
            }
            else
            {
                // With no fallback maze, a warning dialog is shown, and both of its buttons raise
                // "LoginError".
                WarningMessage msg = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Server Error", "Could not find maze") as WarningMessage;
                msg.SetOnOKCallback(onClickCallback);
                msg.SetOnCloseCallback(onCloseCallback);
            }
            return;
        }

        if (ZoneManager.Instance.playerHome != null && maze.oid == ZoneManager.Instance.playerHome.playerMaze.oid)
        {
            //This is the user's home, so it is safe to assume it has a theme.
            maze = ZoneManager.Instance.playerHome.playerMaze;
        }

        // The theme is taken from the first source that has one: the maze, then the player home,
        // then the first player maze, then the last player maze in the list with a theme.
        homeTheme = maze.homeTheme;
        if (homeTheme == null && ZoneManager.Instance.playerHome != null)
        {
            homeTheme = ZoneManager.Instance.playerHome.homeTheme;
        }
        if (homeTheme == null)
        {
            homeTheme = ZoneManager.Instance.playerMazes[0].homeTheme;
        }
        if (homeTheme == null)
        {
            foreach (GSFPlayerMaze mazeinst in ZoneManager.Instance.playerMazes)
            {
                if (mazeinst.homeTheme != null)
                {
                    homeTheme = mazeinst.homeTheme;
                }
            }
        }

        if (homeTheme == null)
        {
            Debug.LogError("Maze " + maze.name + " has no home theme");
            mMazeId = null;
            End();
            return;
        }
        // A non-empty asset map is stored in AssetCache under the theme oid; an empty or missing
        // one is restored from that cache.
        if (homeTheme.assetMap != null && homeTheme.assetMap.Count > 0)
        {
            AssetCache.Instance.Add(homeTheme.oid, homeTheme.assetMap);
        }
        else
        {
            homeTheme.assetMap = AssetCache.Instance.Find(homeTheme.oid);
        }
        assetMap = homeTheme.assetMap;
        // The current scene id and its cache id are set to the maze before any of its assets are
        // requested.
        DownloadManager.currentSceneId = maze.oid;
		DownloadManager.currentSceneIdForCache = maze.oid;

        // only load the text if it has one

        if (assetMap.ContainsKey("Treenode") && assetMap["Treenode"].Count > 0)
        {
            // The config text loads in parallel with the scene, and its callback can add an
            // AdjustPlayerController command.
            DownloadManager.LoadAsset(assetMap["Treenode"][0], ConfigTextCallback, typeof(TreeNode), null, false);
        }

        // before we load the Main_Scene, lets check if the URL matches our MazeInterior (indoor or outdoor maze)
        // and prime the downloader with that content, this will ensure the correct Main_Scene gets loaded
        if (MazeManager.Instance.InteriorOverride != string.Empty)
        {
            // we need to find the groupname Main_Scene and override the groupName
            foreach (KeyValuePair<string, List<GSFAsset>> pair in assetMap)
            {
                // Among Scene_Unity3D assets grouped Main_Scene or Locked, the one whose resName
                // matches InteriorOverride becomes Main_Scene and the rest become Locked. For
                // example, A (Main_Scene) and B (Locked) with override "B" end as A Locked and B
                // Main_Scene.
                if (pair.Key == "Scene_Unity3D")
                {
                    bool OverrideFound = false;
                    foreach (GSFAsset asset in pair.Value)
                    {
                        if (asset.groupName == "Main_Scene" || asset.groupName == "Locked")
                        {
							if (asset.resName == MazeManager.Instance.InteriorOverride)
							{
								asset.groupName = "Main_Scene";
								OverrideFound = true;
							}
							else
							{
								asset.groupName = "Locked";
							}
                        }
                    }
					// If no asset matched the override, the first Locked asset is promoted to
					// Main_Scene.
					if (!OverrideFound)
					{
						foreach ( GSFAsset LockedAsset in pair.Value )
						{
							if(LockedAsset.groupName == "Locked")
							{
								UnityEngine.Debug.LogError("There is no enablable thing!!!");
								LockedAsset.groupName = "Main_Scene";
								break;
							}
						}

					}
                }
            }
        }


        // MainZoneLoaded runs after the main scene and then loads the rest of the asset map.
        LoadMainScene(assetMap, MainZoneLoaded, false);

        MazeManager.Instance.loadingPlayerMaze = maze;
        MazeManager.Instance.mazeId = mMazeId;
        MazeManager.Instance.playerId = maze.playerId;
    }

    private void MainZoneLoaded()
    {
        LoadAssetMap(assetMap, AssetMapLoaded);
    }

    public void ConfigTextCallback(string path, object asset, object param)
    {
        TreeNode root = asset as TreeNode;

        if (root != null)
        {
            Serialize(root);
        }
    }

    /// <summary>
    /// For each Player_Controller child, only the settings present are filled in. An
    /// AdjustPlayerController command is added to the parent queue, and the state is stored in
    /// MazeManager.
    /// </summary>
    private void Serialize(TreeNode treeNode)
    {
        if (treeNode.hasChildren)
        {
            foreach (TreeNode node in treeNode.children)
            {
                if (node.TagIs("Player_Controller"))
                {
                    PlayerControllerState state = new PlayerControllerState();

                    if (node.GetChild("Jump_Constant") != null)
                    {
                        state.jumpConstant = node.GetChild("Jump_Constant").AsFloat();
                    }
                    if (node.GetChild("Gravity") != null)
                    {
                        state.gravity = node.GetChild("Gravity").AsVector3();
                    }
                    if (node.GetChild("Player_Mass") != null)
                    {
                        state.playerMass = node.GetChild("Player_Mass").AsFloat();
                    }
                    if (node.GetChild("Jump_Forward_Speed") != null)
                    {
                        state.jumpForwardSpeed = node.GetChild("Jump_Forward_Speed").AsFloat();
                    }
                    if (node.GetChild("Run_Speed") != null)
                    {
                        state.runSpeed = node.GetChild("Run_Speed").AsFloat();
                    }
                    AdjustPlayerController adjustP = new AdjustPlayerController(state);
                    parent.AddLoadCommand(adjustP, true);
                    // The mass is added to the shared total rather than assigned; an unset mass
                    // adds 0.
                    SyncMoveController.playerMass += state.playerMass.GetValueOrDefault();
                    MazeManager.Instance.playerControllerState = state;
                }
            }
        }
    }

    /// <summary>
    /// Static download callback for asset-package prefabs: it instantiates the prefab, names it
    /// with the package prefix and the asset oid, and parents it under a "_ASSETPACKAGES" object,
    /// which is created on first use.
    /// </summary>
    public static void ContainerMapLoaded(string path, object prefab, object param)
    {
        GameObject actualPrefab = prefab as GameObject;
        GameObject obj = UnityEngine.Object.Instantiate(actualPrefab);
        GSFAsset asset = param as GSFAsset;

        obj.name = AssetPackages.Instance.prefix + asset.oid.ToLong();

        if (asset == null)
        {
            Debug.LogError("ASSET is null");
        }

        GameObject l = GameObject.Find("_ASSETPACKAGES");
        if (l == null)
        {
            l = new GameObject("_ASSETPACKAGES");
        }
        obj.transform.parent = l.transform;
    }

    void AssetMapLoaded()
    {
        // End runs before the package prefabs are requested, so they finish downloading after the
        // command has completed.
        End();
        if (homeTheme != null && homeTheme.assetPackages != null)
        {
            if (mMazeId != null)
            {
                // AssetPackages gets the theme's own list, even when the loop below falls back to
                // the player home's packages because that list is empty.
                AssetPackages.Instance.packages = homeTheme.assetPackages;
                List<GSFAssetPackage> packages = homeTheme.assetPackages;
                if (packages.Count == 0 && ZoneManager.Instance.playerHome != null && ZoneManager.Instance.playerHome.homeTheme != null)
                {
                    packages = ZoneManager.Instance.playerHome.homeTheme.assetPackages;
                }
                foreach (GSFAssetPackage package in packages)
                {
                    // Only packages tagged with this maze's name or left untagged are loaded.
                    if (package.pTag == maze.name || package.pTag == string.Empty)
                    {
                        if (package.assetMap != null && package.assetMap.Count > 0)
                        {
                            AssetCache.Instance.Add(package.oid, package.assetMap);
                        }
                        else
                        {
                            package.assetMap = AssetCache.Instance.Find(package.oid);
                        }
                        if (package.assetMap.ContainsKey("Prefab_Unity3D"))
                        {
                            List<GSFAsset> assets = package.assetMap["Prefab_Unity3D"];
                            foreach (GSFAsset asset in assets)
                            {
                                DownloadManager.LoadAsset(asset, ContainerMapLoaded, typeof(GameObject), asset, true, false);
                            }
                        }
                    }
                }
            }
        }
        // The cached player home is cleared after every load, so the next load fetches it again.
        ZoneManager.Instance.playerHome = null;
        if (BuilderOptions.Instance != null && BuilderOptions.Instance.isInOutdoorMaze)
        {
        }
        else
        {
            // Outside an outdoor maze, the last BuilderPiece not identified as maze yard becomes
            // the starter room and the selected piece.
            BuilderPiece[] builderPieces = FindObjectsOfType(typeof(BuilderPiece)) as BuilderPiece[];
            foreach (BuilderPiece builderPiece in builderPieces)
            {
                if (!ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.mazeYard, builderPiece.gameObject))
                {
                    BuilderOptions.starterRoom = builderPiece.gameObject;
                }
            }
            BuilderOptions.selectedMazePiece = BuilderOptions.starterRoom;
        }
    }

    public void onCloseCallback()
    {
        NotificationService<System.Object>.Notify("LoginError");
    }
    public void onClickCallback()
    {
        NotificationService<System.Object>.Notify("LoginError");
    }

}
