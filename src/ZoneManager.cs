/*
 * Singleton that tracks whether the player is in their home yard or a server zone instance, and
 * drives travel between them. Each travel call ignores a repeat request for the same target id. It
 * then tears down per-location systems and hands TransitionManager an ordered queue: disable
 * gameplay, fade, load scene, land, re-enable. InitLocationHome, InitLocationZone and
 * EnterBuilding send server calls whose handlers fill playerHome, currentZone, playerMazes and
 * isInBuilding and announce results through NotificationService. GetZones fetches the zone list,
 * and per-zone text downloads later index it by ordinal in mZoneDict. CleanUp resets most state
 * but leaves the target ids, mazes and defaultCurrentHomeZone untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZoneManager : BaseCommunicationManager
{
	/// <summary>
	/// Created once at type initialisation. The constructor is private, so this is the only
	/// instance.
	/// </summary>
	public static readonly ZoneManager Instance = new ZoneManager();

	public GSFPlayerHome playerHome;

	public GSFOID yardPlayerId;

	/// <summary>
	/// Last zone id requested by TravelToZone. A call with the same id returns at once, and CleanUp
	/// does not reset it.
	/// </summary>
	public GSFOID currentTargetZoneId;

	/// <summary>
	/// Last yard owner id requested by TravelToHomeYard. A call with the same id does nothing.
	/// </summary>
	public GSFOID currentTargetYardId;

	/// <summary>
	/// Synthetic instance built in GetZonesHandler for the zone matching
	/// NPCManager.HardCodedZoneId. It is returned by GetCurrentZoneForTask when currentZone is
	/// null.
	/// </summary>
	public GSFZoneInstance defaultCurrentHomeZone;

	public GSFZoneInstance currentZone;

	public List<GSFZone> zones = new List<GSFZone>();

	public List<GSFPlayerMaze> playerMazes = new List<GSFPlayerMaze>();

	public string spawnLocationUrl;

	public GSFPlayerMaze homeMaze;

	public GSFPlayerMaze homeYardMaze;

	/// <summary>
	/// Starts true so the first GetZones asks the server. GetZonesHandler clears it and CleanUp
	/// sets it again.
	/// </summary>
	private bool mIsZoneListDirty = true;

	private string mCurrentZoneName = string.Empty;

	/// <summary>
	/// Set by PreTravelToHomeYard when travel starts inside a builder maze. It selects the
	/// full-screen loading screen and house name.
	/// </summary>
	private bool mFromHome;

	/// <summary>
	/// Consumed by the next home-yard trip, which then uses no loading screen and clears it.
	/// </summary>
	private bool mFromIntro;

	/// <summary>
	/// Keyed by zone ordinal and filled asynchronously by GetZoneProperty as each zone's text asset
	/// arrives. An ordinal that arrives again overwrites the earlier entry.
	/// </summary>
	private Dictionary<int, GSFZone> mZoneDict = new Dictionary<int, GSFZone>();

	private string mHouseName;

	private GSFOID mCurrentBuildingId;

	/// <summary>
	/// The ZoneLoader from the last TravelToZone, kept so a home-yard trip can clean it up first.
	/// </summary>
	private ZoneLoader mLoadScript;

	public bool isInBuilding;

	public bool isInZone;

	public bool UseOverride;

	public string currentZoneName
	{
		get
		{
			return mCurrentZoneName;
		}
	}

	public GSFOID CurrentID
	{
		get
		{
			return (currentZone == null) ? null : currentZone.oid;
		}
	}

	public string houseName
	{
		get
		{
			return mHouseName;
		}
		set
		{
			mHouseName = value;
		}
	}

	public Dictionary<int, GSFZone> ZoneDictionary
	{
		get
		{
			return mZoneDict;
		}
	}

	public GSFOID currentBuildingId
	{
		get
		{
			return mCurrentBuildingId;
		}
	}

	public bool fromIntro
	{
		get
		{
			return mFromIntro;
		}
		set
		{
			mFromIntro = value;
		}
	}

	private ZoneManager()
	{
	}

	/// <summary>
	/// Ignores id and always returns currentZone.
	/// </summary>
	public GSFZoneInstance getZoneById(int id)
	{
		return currentZone;
	}

	/// <summary>
	/// Returns the first maze whose parentId matches, or null if none does.
	/// </summary>
	public GSFOID GetMazeOidByParentOid(GSFOID oid)
	{
		foreach (GSFPlayerMaze playerMaze in playerMazes)
		{
			if (playerMaze.parentId == oid)
			{
				return playerMaze.oid;
			}
		}
		return null;
	}

	/// <summary>
	/// If no listed maze has this oid, it checks the home yard maze and returns that maze's own oid
	/// rather than a parent. playerHome must be set when that fallback is reached.
	/// </summary>
	public GSFOID GetParentOidByMazeOid(GSFOID oid)
	{
		foreach (GSFPlayerMaze playerMaze in playerMazes)
		{
			if (playerMaze.oid == oid)
			{
				return playerMaze.parentId;
			}
		}
		if (playerHome.playerMaze.oid == oid)
		{
			return playerHome.playerMaze.oid;
		}
		return null;
	}

	/// <summary>
	/// Mazes whose oid is already listed are skipped. Added mazes have the oid's string form
	/// appended to their name, so GetPlayerMaze(string) must use the suffixed name to find them.
	/// </summary>
	public void AddMazes(List<GSFPlayerMaze> mazes)
	{
		foreach (GSFPlayerMaze maze in mazes)
		{
			if (GetPlayerMaze(maze.oid) == null)
			{
				maze.name += maze.oid;
				playerMazes.Add(maze);
				UnityEngine.Debug.LogWarning("(((((((((((((((Adding maze " + maze.oid + " Parented to " + maze.parentId);
			}
		}
	}

	public void CleanUp()
	{
		playerHome = null;
		yardPlayerId = null;
		currentZone = null;
		spawnLocationUrl = null;
		zones.Clear();
		mIsZoneListDirty = true;
		mFromHome = false;
		mFromIntro = false;
		mCurrentZoneName = string.Empty;
		mZoneDict.Clear();
		isInBuilding = false;
		isInZone = false;
		mCurrentBuildingId = null;
	}

	/// <summary>
	/// The builder flags after the inner call are set even when that call returns early because
	/// this yard is already the target.
	/// </summary>
	public void TravelToHomeYard(bool resetCamera, string portPoint = null)
	{
		MazeManager.Instance.InteriorOverride = string.Empty;
		TravelToHomeYard(ClientManager.Instance.player.oid, resetCamera, portPoint);
		BuilderOptions.Instance.homeSceneMode = BuilderOptions.HomeSceneMode.Yard;
		BuilderOptions.Instance.isInOutdoorMaze = true;
	}

	/// <summary>
	/// Exact name match. Returns the first hit or null.
	/// </summary>
	public GSFPlayerMaze GetPlayerMaze(string name)
	{
		foreach (GSFPlayerMaze playerMaze in playerMazes)
		{
			if (playerMaze.name == name)
			{
				return playerMaze;
			}
		}
		return null;
	}

	public GSFPlayerMaze GetPlayerMaze(GSFOID oid)
	{
		foreach (GSFPlayerMaze playerMaze in playerMazes)
		{
			if (playerMaze.oid == oid)
			{
				return playerMaze;
			}
		}
		return null;
	}

	public GSFZoneInstance GetCurrentZoneForTask()
	{
		if (currentZone == null)
		{
			return defaultCurrentHomeZone;
		}
		return currentZone;
	}

	public GSFOID GetCurrentZoneId()
	{
		return (currentZone == null) ? null : currentZone.oid;
	}

	/// <summary>
	/// Clears tutorial, rewards, map markers, NPCs, area colours and chat bubbles left from the
	/// previous location. It then records the yard owner and whether travel starts inside a builder
	/// maze.
	/// </summary>
	public void PreTravelToHomeYard(GSFOID oid)
	{
		TutorialBase.CleanUp();
		RewardSequenceManager.Instance.Close();
		MapsDestinationMarkersManager.Instance.ClearNPCs();
		NPCController.ClearNPCs();
		ZoneAreasColorConvertor.Instance.CleanUp();
		isInZone = false;
		yardPlayerId = oid;
		if (BuilderOptions.Instance.isInMaze)
		{
			mFromHome = true;
		}
		else
		{
			mFromHome = false;
		}
		if (ChatManager.Instance.chatBubbleFrame != null)
		{
			ChatManager.Instance.chatBubbleFrame.DestroyAllWidgets();
		}
		BuilderOptions.Instance.builderUpdateUI = null;
		BuilderOptions.Instance.isInOutdoorMaze = true;
		BuilderOptions.Instance.homeSceneMode = BuilderOptions.HomeSceneMode.Yard;
	}

	public void TravelToHomeYard(GSFOID oid, bool resetCamera, string portPoint = null)
	{
		Debugger.LogComment("TravelToHome " + Time.time, Color.blue);
		// Returns without any effect when this yard is already the pending target.
		if (!(currentTargetYardId == oid))
		{
			currentTargetYardId = oid;
			TransitionManager.Instance.CleanUp();
			if (mLoadScript != null)
			{
				mLoadScript.CleanUp();
			}
			QuestManager.Instance.EnableEventHandling(QuestType.Mobquest, false);
			NotificationService<GSFOID>.Notify("BeginZoneTransition", oid);
			Mouse.Instance.clickingEnabled = false;
			Aquarium.zoomed = false;
			PreTravelToHomeYard(oid);
			// Detaches a seated or mounted player before the scene changes.
			if (PlayerController.Instance != null && PlayerController.Instance.transform.parent != null)
			{
				LDScriptManager.Instance.PlayerStandUp(PlayerController.Instance.transform.parent.gameObject);
			}
			if (MazeManager.Instance.playerControllerState != null && PlayerController.Instance != null)
			{
				PlayerController.Instance.RemoveControllerState(MazeManager.Instance.playerControllerState);
				MazeManager.Instance.playerControllerState = null;
			}
			List<QueueableObject> list = new List<QueueableObject>();
			AutoFadeTransition autoFadeTransition = new AutoFadeTransition();
			autoFadeTransition.fadeTime = 1.5f;
			TransitionScene transitionScene;
			OutdoorMazeLoader outdoorMazeLoader = new OutdoorMazeLoader(oid, resetCamera);
			// Null, empty and "default" all mean the loader uses no specific port point.
			if (portPoint == null || portPoint == string.Empty || portPoint == "default")
			{
				outdoorMazeLoader.PortPoint = null;
			}
			else
			{
				outdoorMazeLoader.PortPoint = portPoint;
			}
			// Chooses the loading screen: full-screen plus house name when leaving a maze, none
			// after the intro, otherwise the standard screen.
			if (mFromHome)
			{
				transitionScene = new TransitionScene(GameSettings.loadingNewFullScreen, outdoorMazeLoader, false);
				transitionScene.houseName = mHouseName;
			}
			else if (mFromIntro)
			{
				transitionScene = new TransitionScene(null, outdoorMazeLoader, false);
				mFromIntro = false;
			}
			else
			{
				transitionScene = new TransitionScene(GameSettings.loadingScreen, outdoorMazeLoader, false);
			}
			LDScriptManager.Instance.RemoveUsedAnimationPlayerCollider();
			TransitionScript<PlayerLandingAnimation> landingScript = new TransitionScript<PlayerLandingAnimation>(true);
			// Gameplay is disabled first and re-enabled last, so input stays off through fade,
			// load, landing animation and the action-item check.
			list.Add(new EnableGamePlayQueue(false));
			list.Add(autoFadeTransition);
			list.Add(transitionScene);
			list.Add(landingScript);
			list.Add(new CheckActionItem());
			list.Add(new EnableGamePlayQueue(true));
			TransitionManager.Instance.ProcessQueue(list, "HomeTransitionQueue");
		}
	}

	public void TravelToZone(string zoneName, bool resetCamera)
	{
		// Searches mZoneDict, so the zone must already be indexed by GetZoneProperty. Otherwise
		// the lookup returns null and .oid throws.
		TravelToZone(GetZoneByZoneName(zoneName).oid, resetCamera);
	}

	/// <summary>
	/// The overload chain defaults to no spawn URL, no override and no spawn transform.
	/// </summary>
	public void TravelToZone(GSFOID zoneId, bool resetCamera = true)
	{
		TravelToZone(zoneId, resetCamera, null);
	}

	public void TravelToZone(GSFOID zoneId, bool resetCamera, string spawnLocationURL)
	{
		TravelToZone(zoneId, resetCamera, spawnLocationURL, false);
	}

	public void TravelToZone(GSFOID zoneId, bool resetCamera, string spawnLocationURL, bool useOverride)
	{
		TravelToZone(zoneId, resetCamera, spawnLocationURL, useOverride, null, null);
	}

	public void TravelToZone(GSFOID zoneId, bool resetCamera, string spawnLocationURL, bool useOverride, Vector3? spawnLocation, Quaternion? spawnRotation)
	{
		Debugger.LogComment("TravelToZone " + Time.time, Color.blue);
		// currentTargetZoneId is set before the checks below, so even an already-here early return
		// counts as the pending target.
		if (currentTargetZoneId == zoneId)
		{
			return;
		}
		currentTargetZoneId = zoneId;
		// A ZONE id is compared with the template id of the current instance, and a ZONE_INSTANCE
		// id with the instance id itself. Being in a building disables both skips, so leaving a
		// building for the same zone still travels.
		if (zoneId.ObjectType == MelsaVoObjectTypes.ZONE && currentZone != null && currentZone.zone.oid == zoneId && !isInBuilding)
		{
			Debugger.Log("we are already in the zone: " + zoneId);
			return;
		}
		if (zoneId.ObjectType == MelsaVoObjectTypes.ZONE_INSTANCE && currentZone != null && currentZone.oid == zoneId && !isInBuilding)
		{
			Debugger.Log("we are already in the zone");
			return;
		}
		if (PlayerController.Instance != null && PlayerController.Instance.transform.parent != null)
		{
			LDScriptManager.Instance.PlayerStandUp(PlayerController.Instance.transform.parent.gameObject);
		}
		NotificationService<GSFOID>.Notify("BeginZoneTransition", zoneId);
		// The house name only feeds home-yard loading screens, so it is dropped for zone travel.
		mHouseName = null;
		Mouse.Instance.clickingEnabled = false;
		Aquarium.zoomed = false;
		TutorialBase.CleanUp();
		RewardSequenceManager.Instance.Close();
		MapsDestinationMarkersManager.Instance.ClearNPCs();
		spawnLocationUrl = spawnLocationURL;
		UseOverride = useOverride;
		yardPlayerId = null;
		isInZone = true;
		if (BuilderOptions.Instance.isInMaze)
		{
			EventReceiver.TriggerEvent("PlayMode: Click", null);
		}
		if (ChatManager.Instance.chatBubbleFrame != null)
		{
			ChatManager.Instance.chatBubbleFrame.DestroyAllWidgets();
		}
		// PlayerController.Instance must exist whenever a controller state is stored, since it is
		// used here without a null check.
		if (MazeManager.Instance.playerControllerState != null)
		{
			PlayerController.Instance.RemoveControllerState(MazeManager.Instance.playerControllerState);
			MazeManager.Instance.playerControllerState = null;
		}
		List<QueueableObject> list = new List<QueueableObject>();
		SetupBuildMode setupBuildMode = new SetupBuildMode("PlayMode: Click");
		AutoFadeTransition autoFadeTransition = new AutoFadeTransition();
		autoFadeTransition.fadeTime = 1.5f;
		BuilderOptions.Instance.builderUpdateUI = null;
		LDScriptManager.Instance.RemoveUsedAnimationPlayerCollider();
		// Stored in mLoadScript so a later home-yard trip can clean it up.
		mLoadScript = new ZoneLoader(zoneId, resetCamera);
		TransitionScene transitionScene = new TransitionScene(GameSettings.loadingScreen, mLoadScript, false);
		TransitionScript<PlayerLandingAnimation> landingScript = new TransitionScript<PlayerLandingAnimation>(true);
		list.Add(new EnableGamePlayQueue(false));
		list.Add(setupBuildMode);
		list.Add(autoFadeTransition);
		list.Add(transitionScene);
		// A teleport is queued only when both position and rotation are given. It runs after the
		// scene loads and before the landing animation.
		if (spawnLocation.HasValue && spawnRotation.HasValue)
		{
			list.Add(new TeleportToTransform(spawnLocation.Value, spawnRotation.Value));
		}
		list.Add(landingScript);
		list.Add(new EnableGamePlayQueue(true));
		TransitionManager.Instance.ProcessQueue(list, "ZoneTransitionQueue");
		// Set right after the queue is handed over, not when it finishes.
		BuilderOptions.Instance.homeSceneMode = BuilderOptions.HomeSceneMode.None;
	}

	public void InitLocationHome(GSFOID playerID)
	{
		BuildingManager.Instance.Reset();
		Debugger.Log("InitLocation: player id: " + playerID + " " + playerID.ToLong(), Color.green);
		UserServiceCall(27, new GSFInitLocationSvc.GSFRequest(playerID), InitLocationHomeResponseHandler, InitLocationErrorHandler);
	}

	/// <summary>
	/// When currentZone is already known, it skips the server and re-announces InitLocationEvent
	/// with a refreshed zone name.
	/// </summary>
	public void InitLocationZone(GSFOID locationID)
	{
		BuildingManager.Instance.Reset();
		if (currentZone != null)
		{
			NotificationService<GSFZoneInstance>.Notify("InitLocationEvent", currentZone);
			mCurrentZoneName = GetZoneName(currentZone.zone.oid);
		}
		else
		{
			Debugger.Log("InitLocation: Zone id: " + locationID + " " + locationID.ToLong(), Color.green);
			UserServiceCall(27, new GSFInitLocationSvc.GSFRequest(locationID), InitLocationZoneResponseHandler, InitLocationErrorHandler);
		}
	}

	/// <summary>
	/// Subscribers get currentZone, which may be null if no zone was loaded.
	/// </summary>
	private void InitLocationErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, response, request);
		NotificationService<GSFZoneInstance>.Notify("InitLocationFailed", currentZone);
	}

	/// <summary>
	/// On the cached path both events fire at once. On the server path GetZonesEvent fires from the
	/// handler, and GetZonesDictionaryEvent fires later once GetZoneProperty has indexed every
	/// zone.
	/// </summary>
	public void GetZones(bool isDirty)
	{
		if (mIsZoneListDirty || isDirty)
		{
			UserServiceCall(154, new GSFGetZonesSvc.GSFRequest(), GetZonesHandler, ErrorHandler);
		}
		else
		{
			NotificationService<List<GSFZone>>.Notify("GetZonesDictionaryEvent", zones);
			NotificationService<List<GSFZone>>.Notify("GetZonesEvent", zones);
		}
	}

	/// <summary>
	/// Substring match on Scene_Unity3D resource names, so a short name can match any longer scene
	/// name containing it. The first zone in list order wins.
	/// </summary>
	public GSFZone GetZoneByName(string zoneName)
	{
		foreach (GSFZone zone in zones)
		{
			if (!zone.assetMap.ContainsKey("Scene_Unity3D"))
			{
				continue;
			}
			foreach (GSFAsset asset in zone.assetMap["Scene_Unity3D"])
			{
				if (asset.resName.Contains(zoneName))
				{
					return zone;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// isInBuilding stays false until EnterBuildingHandler confirms. Negative coordinates are only
	/// logged and still sent.
	/// </summary>
	public void EnterBuilding(GSFOID zoneID, GSFOID buildingID, Vector3 spawnLoc, Quaternion spawnRot)
	{
		LDScriptManager.Instance.playerMounted = false;
		Debugger.Log("EnterBuilding: zone id " + zoneID + " building: " + buildingID);
		isInBuilding = false;
		if (spawnLoc.x < 0f)
		{
			Debugger.LogError("X VALUE OF ENTERBUILDING POSITION MUST BE POSITIVE, GOT " + spawnLoc.x);
		}
		if (spawnLoc.y < 0f)
		{
			Debugger.LogError("Y VALUE OF ENTERBUILDING POSITION MUST BE POSITIVE, GOT " + spawnLoc.y);
		}
		if (spawnLoc.z < 0f)
		{
			Debugger.LogError("Z VALUE OF ENTERBUILDING POSITION MUST BE POSITIVE, GOT " + spawnLoc.z);
		}
		GSFPosition position = AffinityConversion.ToAffinityPosition(spawnLoc);
		GSFQth rotation = AffinityConversion.ToAffinityQth(spawnRot);
		Debugger.Log(spawnLoc.ToString() + " " + spawnRot.ToString());
		UserServiceCall(29, new GSFEnterBuildingSvc.GSFRequest(zoneID, buildingID, position, rotation), EnterBuildingHandler, EnterBuildingErrorHandler);
	}

	public void GetZoneRuleCount(GSFOID zoneID, string expression)
	{
		// No error handler is passed, so failures get no callback here.
		UserServiceCall(436, new GSFGetRuleCountSvc.GSFRequest(zoneID, zoneID, null, expression, null, false), GetZoneRuleCountCallback, null);
	}

	private void GetZoneRuleCountCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetRuleCountSvc.GSFResponse result = (GSFGetRuleCountSvc.GSFResponse)response.Body;
		Debugger.Log(((int)result.count).ToString());
	}

	/// <summary>
	/// Sync-server settings are stored whatever the response holds. A home result switches to yard
	/// state, and a zone result switches to zone state.
	/// </summary>
	private void InitLocationHomeResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFInitLocationSvc.GSFResponse result = (GSFInitLocationSvc.GSFResponse)response.Body;
		GameSettings.syncServerIP = result.syncServerIP;
		GameSettings.syncServerToken = result.syncServerToken;
		GameSettings.syncServerPort = result.syncServerPort;
		if (result.home != null)
		{
			playerHome = result.home;
			currentZone = null;
			yardPlayerId = result.home.playerID;
			playerMazes = result.home.playerMazes;
			homeYardMaze = result.home.playerMaze;
			// Prefers the interior maze by that exact name in the new list, and falls back to the
			// yard maze.
			homeMaze = GetPlayerMaze("maze.interior.home");
			if (homeMaze == null)
			{
				homeMaze = result.home.playerMaze;
			}
			NotificationService<GSFPlayerHome>.Notify("InitLocationHomeEvent", playerHome);
		}
		else if (result.zoneInstance != null)
		{
			yardPlayerId = null;
			UnityEngine.Debug.LogWarning("Got zone instead of home");
			currentZone = result.zoneInstance;
			playerHome = null;
			NotificationService<GSFZoneInstance>.Notify("InitLocationEvent", currentZone);
		}
		else
		{
			UnityEngine.Debug.LogWarning("InitLocationHomeResponseHandler home was null");
		}
		// The name comes from the zones list, so it is empty if the list is not loaded or lacks
		// this zone.
		if (currentZone != null)
		{
			mCurrentZoneName = GetZoneName(currentZone.zone.oid);
		}
		else
		{
			mCurrentZoneName = string.Empty;
		}
	}

	private void InitLocationZoneResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFInitLocationSvc.GSFResponse result = (GSFInitLocationSvc.GSFResponse)response.Body;
		GameSettings.syncServerIP = result.syncServerIP;
		GameSettings.syncServerToken = result.syncServerToken;
		GameSettings.syncServerPort = result.syncServerPort;
		if (result.zoneInstance != null)
		{
			currentZone = result.zoneInstance;
			playerHome = null;
			yardPlayerId = null;
			NotificationService<GSFZoneInstance>.Notify("InitLocationEvent", currentZone);
		}
		else
		{
			UnityEngine.Debug.LogWarning("InitLocationZoneResponseHandler zone was null");
		}
		if (currentZone != null)
		{
			mCurrentZoneName = GetZoneName(currentZone.zone.oid);
		}
		else
		{
			mCurrentZoneName = string.Empty;
		}
	}

	private void GetZonesHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetZonesSvc.GSFResponse result = (GSFGetZonesSvc.GSFResponse)response.Body;
		// Replaces the list wholesale. mZoneDict is not cleared here, so entries keyed by ordinal
		// carry over until overwritten.
		zones = result.zones;
		mIsZoneListDirty = false;
		foreach (GSFZone zone in zones)
		{
			SiteContentFactory.Instance.AddAsset("ZoneContent", zone.assetMap, true, string.Empty);
			if (zone.assetMap.ContainsKey("Text"))
			{
				// Only the first Text asset is loaded. Its callback fills zone properties such as
				// ordinal and name asynchronously.
				DownloadManager.LoadAsset(zone.assetMap["Text"][0], GetZoneProperty, typeof(TreeNode), zone, true, false);
			}
			if (zone.assetMap.ContainsKey("Treenode"))
			{
				foreach (GSFAsset asset in zone.assetMap["Treenode"])
				{
					// Only the asset named Areas.txt is loaded, and GetZoneAreas merges it into
					// the same zone object.
					if (asset.resName == "Areas.txt")
					{
						DownloadManager.LoadAsset(asset, GetZoneAreas, typeof(TreeNode), zone, true, false);
					}
				}
			}
			if (NPCManager.HardCodedZoneId == zone.oid)
			{
				defaultCurrentHomeZone = new GSFZoneInstance();
				defaultCurrentHomeZone.zone = zone;
				defaultCurrentHomeZone.oid = zone.oid;
			}
		}
		NotificationService<List<GSFZone>>.Notify("GetZonesEvent", zones);
	}

	private void GetZoneProperty(string path, object treenode, object param)
	{
		GSFZone zone = param as GSFZone;
		if (zone != null)
		{
			zone.SerializeFrom(treenode as TreeNode);
			// Zones with a negative ordinal are never indexed, so the count check below needs
			// every zone to have a distinct non-negative ordinal. For example, with three zones of
			// ordinals 0, 1 and 2, the third callback brings Count to 3 and fires the event.
			if (zone.ordinal >= 0)
			{
				if (mZoneDict.ContainsKey(zone.ordinal))
				{
					mZoneDict[zone.ordinal] = zone;
				}
				else
				{
					mZoneDict.Add(zone.ordinal, zone);
				}
			}
		}
		else
		{
			UnityEngine.Debug.LogError("Zone is null");
		}
		if (mZoneDict.Count == zones.Count)
		{
			NotificationService<List<GSFZone>>.Notify("GetZonesDictionaryEvent", zones);
			if (USHUDInterface.Instance != null)
			{
				USHUDInterface.Instance.CheckSpringZoneLocked();
			}
		}
	}

	/// <summary>
	/// Sets isInBuilding, which TravelToZone checks to allow travel back into the same zone.
	/// </summary>
	private void EnterBuildingHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFEnterBuildingSvc.GSFResponse result = (GSFEnterBuildingSvc.GSFResponse)response.Body;
		UnityEngine.Debug.LogError("ENTERED BUILDING: " + result.buildingID);
		isInBuilding = true;
		mCurrentBuildingId = result.buildingID;
		// The payload is the current zone instance id, not the building id.
		NotificationService<GSFOID>.Notify("EnteredBuildingEvent", CurrentID);
	}

	private void EnterBuildingErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(response));
		NotificationService<GSFErrorMessage>.Notify("EnterBuildingFailed", response);
	}

	public void GetZoneAreas(string path, object treenode, object param)
	{
		GSFZone zone = param as GSFZone;
		if (zone != null)
		{
			zone.SerializeFrom(treenode as TreeNode);
		}
	}

	public void GetZoneNPCConfig(string path, object treenode, object param)
	{
		NotificationService<TreeNode>.Notify("ZoneNPCConfigLoaded", treenode as TreeNode);
	}

	/// <summary>
	/// Returns empty for a null list, null id or no match, never null.
	/// </summary>
	public string GetZoneName(GSFOID pZoneId)
	{
		if (zones == null || pZoneId == null)
		{
			return string.Empty;
		}
		foreach (GSFZone zone in zones)
		{
			if (zone.oid == pZoneId)
			{
				return zone.name;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Exact match on name over zones already indexed by ordinal, unlike GetZoneByName's scene
	/// substring search.
	/// </summary>
	public GSFZone GetZoneByZoneName(string zoneName)
	{
		foreach (GSFZone value in Instance.ZoneDictionary.Values)
		{
			if (value.name == zoneName)
			{
				return value;
			}
		}
		return null;
	}
}
