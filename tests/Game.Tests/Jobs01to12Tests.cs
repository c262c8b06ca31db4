using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// One test per job 1-12 of JOBS.md (startup to cameras), each through the job's own entry class
/// on the engine stand-in, with its services answered by the stand-in server.
/// </summary>
public class Jobs01to12Tests : IDisposable
{
	private GameServer mOwnServer;

	public Jobs01to12Tests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		if (mOwnServer != null)
		{
			ClientManager.Instance.CloseSession();
			mOwnServer.Stop();
		}
		PlayerLoop.Reset();
	}

	/// <summary>
	/// Points ClientManager's session at a server of this test's own whose answer to one service
	/// is given here (the shared server answers it otherwise).
	/// </summary>
	private void UseServerAnswering(string messageType, string json)
	{
		ServerData data = ServerData.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
		data.responses[messageType] = JsonDocument.Parse(json).RootElement.Clone();
		mOwnServer = new GameServer(data);
		mOwnServer.Start(0);
		ClientManager.Instance.CloseSession();
		Assert.True(ClientManager.Instance.CreateSession("127.0.0.1", mOwnServer.Port, true));
	}

	// Job 1: Startup, configuration & version gate
	[Fact]
	public void ConfigurationFileSetsTheServerAndOptionsThenWakesTheManagers()
	{
		string dir = Path.Combine(Path.GetTempPath(), "jobs01-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "ServerConfig.xml"),
			"<ServerConfig ServerIP=\"127.0.0.1;127.0.0.2\" ServerPort=\"9100\" ClientLocalVersion=\"7\" EventsFlag=\"3\" MaxDownloads=\"1\" MaxCallbacks=\"2\" LogDays=\"0\" Version=\"2.7\" StatusFlag=\"10.20\" />");
		string cwd = Directory.GetCurrentDirectory();
		string ip = GameSettings.serverIP;
		int port = GameSettings.serverPort, version = GameSettings.clientLocalVersion, downloads = GameSettings.maxDownloads;
		int paid = GameSettings.maxPaidFriends, free = GameSettings.maxFreeFriends;
		try
		{
			Directory.SetCurrentDirectory(dir);
			GameObject config = new GameObject("_Config");
			config.SetActive(false);
			// Built inactive, as a scene is: Awake runs once configGO is set.
			GameObject reader = new GameObject("GetConfigurationFile");
			reader.SetActive(false);
			reader.AddComponent<GetConfigurationFile>().configGO = config;
			reader.SetActive(true);

			Assert.True(config.activeSelf);
			Assert.Equal("127.0.0.1", GameSettings.serverIP);
			Assert.Equal(9100, GameSettings.GetServerPortFromURL());
			Assert.Equal(7, GameSettings.clientLocalVersion);
			Assert.Equal(3u, GameSettings.eventsFlag);
			Assert.Equal(downloads, GameSettings.maxDownloads);	// fewer than 2 keeps the old count
			Assert.Equal(2, GameSettings.maxCallbacks);
			Assert.True(GameSettings.skipIntro);				// options code 27: bit 2
			Assert.False(GameSettings.debuggingEnabled);
			Assert.Equal(10, GameSettings.maxPaidFriends);
			Assert.Equal(20, GameSettings.maxFreeFriends);
		}
		finally
		{
			Directory.SetCurrentDirectory(cwd);
			GameSettings.serverIP = ip;
			GameSettings.serverPort = port;
			GameSettings.clientLocalVersion = version;
			GameSettings.skipIntro = false;
			GameSettings.maxPaidFriends = paid;
			GameSettings.maxFreeFriends = free;
			Directory.Delete(dir, true);
		}
	}

	// Job 1: Startup, configuration & version gate (the version check's answer)
	[Fact]
	public void NewerServerVersionMarkedTrueForcesTheClientUpdate()
	{
		UseServerAnswering("GET_CLIENT_VERSION_INFO", "{ \"clientVersionInfo\": \"2.true\" }");
		int local = GameSettings.clientLocalVersion;
		GameSettings.clientLocalVersion = 1;
		try
		{
			AkamaiServerCheck check = new GameObject("_Config").AddComponent<AkamaiServerCheck>();
			check.enabled = false;	// only the version check: no status page, no dialogs
			typeof(AkamaiServerCheck).GetMethod("CheckClientVersion", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(check, null);
			Assert.True(GameTestSupport.RunUntil(() => GameSettings.needsUpdate != UpdateType.None && ClientManager.Instance.session == null));
			Assert.Equal(2, GameSettings.serverVersion);
			Assert.Equal(UpdateType.ForceUpdate, GameSettings.needsUpdate);
		}
		finally
		{
			GameSettings.clientLocalVersion = local;
			GameSettings.serverVersion = 0;
			GameSettings.needsUpdate = UpdateType.None;
		}
	}

	// Job 2: Login, account & registration
	[Fact]
	public void LoginTrimsTheNameAndStartsTheSessionOnTheFreeTier()
	{
		GameTestSupport.Connect();
		new GameObject("_Config");
		ClientManager.Instance.Login("player  ", "player", null);
		try
		{
			Assert.True(GameTestSupport.RunUntil(() => ClientManager.Instance.tier != null));
			Assert.Equal("player", GameSettings.username);
			Assert.True(GameSettings.isLoggedIn);
			Assert.Equal(new GSFOID(4, 1, 1, 1), ClientManager.Instance.player.oid);
			Assert.Equal("Player", ClientManager.Instance.player.playerName);	// the world name wins
			Assert.Equal(new GSFOID(4, 38, 0, 1), ClientManager.Instance.tier.oid);
			Assert.True(GameSettings.isFreePlayMode);
		}
		finally
		{
			ClientManager.Instance.CloseSession();
		}
	}

	// Job 3: Intro / new-player onboarding
	[Fact]
	public void IntroOpensItsOwnSessionAsThePlaceholderPlayerThenStartsLoading()
	{
		ClientManager.Instance.CloseSession();
		string ip = GameSettings.serverIP;
		int port = GameSettings.serverPort;
		BuilderOptions.HomeSceneMode mode = BuilderOptions.Instance.homeSceneMode;
		float volume = AudioListener.volume;
		GameSettings.serverIP = "127.0.0.1";
		GameSettings.serverPort = GameTestSupport.Server.Port;
		try
		{
			IntroManager.destroyed = false;
			IntroManager intro = IntroManager.Instance;
			intro.LoadIntro("guest", "secret");
			Assert.True(GameSettings.isIntro);
			Assert.NotNull(ClientManager.Instance.session);
			Assert.Equal(new GSFOID(4, 1, 1, 1), ZoneManager.Instance.yardPlayerId);

			// Once the session is open the intro goes on: the intro's home mode, sound muted.
			Assert.True(GameTestSupport.RunUntil(() => BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Intro));
			Assert.False(intro.creatSessionForIntro);
			Assert.Equal(0f, AudioListener.volume);
			Assert.Equal("guest", GameSettings.username);
		}
		finally
		{
			if (IntroManager.Instance != null) IntroManager.Instance.DestroyIntroObjects();
			ClientManager.Instance.CloseSession();
			ZoneManager.Instance.yardPlayerId = null;
			BuilderOptions.Instance.homeSceneMode = mode;
			AudioListener.volume = volume;
			GameSettings.serverIP = ip;
			GameSettings.serverPort = port;
		}
		Assert.False(GameSettings.isIntro);
	}

	// Job 4: In-world tutorials
	[Fact]
	public void SpringZoneTutorialPointsItsArrowAtTheZoneButtonUntilItIsClicked()
	{
		GameObject ui = new GameObject("_UI");
		UIManager manager = ui.AddComponent<UIManager>();
		PlayerLoop.Frame();
		UIWidget button = manager.root.AddWidget<UIButton>("ZoneBtn");
		button.relativeRect = new Rect(100, 200, 40, 20);
		manager.root.AddWidget<UIFrame>("ZoneBtnDummy");
		try
		{
			new SpringZoneTutorial().Start(null);
			Assert.NotNull(TutorialBase.arrow);
			Assert.Same(TutorialBase.arrow, manager.root.FindWidget("ZoneBtnDummy").FindWidget("Tutorial Arrow"));
		}
		finally
		{
			TutorialBase.CleanUp();
		}
		Assert.Null(TutorialBase.arrow);
		Assert.Null(manager.root.FindWidget("Tutorial Arrow"));
	}

	// Job 5: Loading screens, load queue & scene transitions
	[Fact]
	public void LoadQueueRunsItsCommandsInTurnAndReportsTheLastOne()
	{
		GameTestSupport.Connect();
		new GameObject("_Updater").AddComponent<AWSUpdater>();
		bool enabled = GamePlayQueue.Instance.queueEnabled;
		List<string> log = new List<string>();
		CallbackDelegate<List<GSFZone>> zones = z => log.Add("zones " + z.Count);
		NotificationService<List<GSFZone>>.AddListener("GetZonesEvent", zones);
		try
		{
			LoadQueue queue = new LoadQueue("Jobs05Loader");
			queue.mCallback = (q, cancelled, param) => log.Add("done " + cancelled + " " + param + " queueEnabled " + GamePlayQueue.Instance.queueEnabled);
			queue.mCallbackParam = "zone";
			queue.AddLoadCommand(new EnableGamePlayQueue(false));
			queue.AddLoadCommand(new LoadZonesCommand(true), true);
			Assert.Equal(2, queue.activeCommands);

			Assert.True(GameTestSupport.RunUntil(() => log.Count == 2));
			Assert.Equal(new[] { "zones 1", "done False zone queueEnabled False" }, log);
		}
		finally
		{
			NotificationService<List<GSFZone>>.RemoveListener("GetZonesEvent", zones);
			GamePlayQueue.Instance.queueEnabled = enabled;
		}
	}

	// Job 6: Asset download, caching & CMS content
	[Fact]
	public void AssetMapCallsBackOnceEveryCountedAssetIsDownloadedAndCached()
	{
		string dir = Path.Combine(Path.GetTempPath(), "jobs06-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "cdn"));
		File.WriteAllText(Path.Combine(dir, "cdn", "a1.txt"), "Name = Spring\n");
		File.WriteAllText(Path.Combine(dir, "cdn", "a2.txt"), "Name = Summer\n");
		string delivery = GameSettings.assetDeliveryURL;
		try
		{
			GameSettings.assetDeliveryURL = "file://" + dir.Replace('\\', '/') + "/";
			Dictionary<string, List<GSFAsset>> map = new Dictionary<string, List<GSFAsset>>();
			map["Treenode"] = new List<GSFAsset>() { Asset("Areas.txt", "cdn/a1.txt", null), Asset("Npcs.txt", "cdn/a2.txt", null) };
			map["Scene_Unity3D"] = new List<GSFAsset>() { Asset("zone_a.unity3d", "cdn/zone_a.unity3d", "Main_Scene") };
			int done = 0;
			AssetDownloadManager.LoadAssetMap(map, () => done++);
			Assert.Equal(0, done);

			Assert.True(GameTestSupport.RunUntil(() => done > 0));
			PlayerLoop.Frame();
			Assert.Equal(1, done);
			Assert.True(DownloadManager.resourceCache.ContainsKey(GameSettings.assetDeliveryURL + "cdn/a1.txt"));
			Assert.True(DownloadManager.resourceCache.ContainsKey(GameSettings.assetDeliveryURL + "cdn/a2.txt"));
			Assert.False(DownloadManager.resourceCache.ContainsKey(GameSettings.assetDeliveryURL + "cdn/zone_a.unity3d"));
		}
		finally
		{
			GameSettings.assetDeliveryURL = delivery;
			Directory.Delete(dir, true);
		}
	}

	private static GSFAsset Asset(string name, string cdnId, string group)
	{
		GSFAsset asset = new GSFAsset();
		asset.resName = name;
		asset.cdnId = cdnId;
		asset.groupName = group;
		return asset;
	}

	// Job 8: Zones, travel & world map
	[Fact]
	public void InitLocationEntersTheServersZoneAndThenReusesIt()
	{
		GameTestSupport.Connect();
		bool loggedIn = false;
		ClientManager.Instance.session.SendMessage(ServiceClass.UserServer, GSFUserService.Login, new GSFLoginSvc.GSFRequest("player", "player", 0, null, null, null, null, 0, null), (s, m, r, c) => loggedIn = true, null);
		Assert.True(GameTestSupport.RunUntil(() => loggedIn));
		List<GSFZoneInstance> entered = new List<GSFZoneInstance>();
		CallbackDelegate<GSFZoneInstance> onEnter = z => entered.Add(z);
		NotificationService<GSFZoneInstance>.AddListener("InitLocationEvent", onEnter);
		ZoneManager.Instance.currentZone = null;
		try
		{
			GSFOID spring = new GSFOID(4, 16, 0, 2421515);
			ZoneManager.Instance.InitLocationZone(spring);
			Assert.True(GameTestSupport.RunUntil(() => entered.Count == 1));
			Assert.Equal(spring, ZoneManager.Instance.currentZone.zone.oid);
			Assert.Null(ZoneManager.Instance.yardPlayerId);
			Assert.Equal(GameTestSupport.Server.SyncPort, GameSettings.syncServerPort);

			// Known now: announced at once, with no second call to the server.
			ZoneManager.Instance.InitLocationZone(spring);
			Assert.Equal(2, entered.Count);
			Assert.Same(entered[0], entered[1]);
		}
		finally
		{
			NotificationService<GSFZoneInstance>.RemoveListener("InitLocationEvent", onEnter);
			ZoneManager.Instance.currentZone = null;
		}
	}

	// Job 9: Zone map & minimap navigation
	[Fact]
	public void MinimapTakesItsSnapshotFromFourTimesItsViewAndLaysItUnderTheMap()
	{
		GameObject go = new GameObject("MiniMapCamera");
		go.SetActive(false);
		Camera minimap = go.AddComponent<Camera>();
		minimap.orthographic = true;
		minimap.orthographicSize = 10f;
		go.transform.position = new Vector3(30f, 50f, 20f);
		go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		go.AddComponent<MiniMapCameraScript>();
		go.SetActive(true);
		Assert.Equal((1 << 9) | (1 << 10), minimap.cullingMask);
		Camera snapshot = GameObject.Find("MiniMapSnapShotObject").GetComponent<Camera>();
		Assert.False(snapshot.enabled);
		Assert.Equal(~(1 << 10), snapshot.cullingMask);

		GameObject under = null;
		for (int i = 0; i < 5 && under == null; i++)
		{
			PlayerLoop.Frame();
			under = GameObject.Find("minimapSnapShotFollowUpObj");
		}
		Assert.NotNull(under);
		Assert.Equal(40f, snapshot.orthographicSize);
		Assert.Null(snapshot.transform.parent);				// stays where the picture was taken
		Assert.Equal(new Vector3(30f, 45f, 20f), under.transform.position);
		Assert.Equal(10, under.layer);							// the layer only the minimap draws
		Assert.NotNull(under.GetComponent<Renderer>().material.mainTexture);
	}

	// Job 10: Player avatar movement & control
	[Fact]
	public void PushingTheMoveStickForwardDrivesThePetAlongItsFacing()
	{
		Joystick move = Stick("LeftJoystick");
		Stick("RightJoystick");
		GameObject pet = new GameObject("Player");
		pet.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Rigidbody body = pet.AddComponent<Rigidbody>();
		pet.AddComponent<BoxCollider>();
		new GameObject("Model").AddComponent<Animation>().transform.parent = pet.transform;
		pet.AddComponent<PlayerController>();
		PlayerLoop.Frame();

		move.position = new Vector2(0f, 1f);
		for (int i = 0; i < 10; i++) PlayerLoop.Frame();
		Assert.True(body.velocity.x > 0.1f, "velocity " + body.velocity);
		Assert.True(Mathf.Abs(body.velocity.z) < 0.01f, "velocity " + body.velocity);
		Assert.NotEqual(PlayerController.PlayerState.Idle, PlayerController.Instance.playerState);
	}

	/// <summary>A touch stick as the mobile controller finds it; the test moves it, not touches.</summary>
	private static Joystick Stick(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<GUITexture>();
		Joystick stick = go.AddComponent<Joystick>();
		stick.enabled = false;
		return stick;
	}

	// Job 11: Other players: presence & movement sync
	[Fact]
	public void PlayerDetailsAreAskedOnceForWaitingCallersThenServedFromTheCache()
	{
		UseServerAnswering("GET_OTHER_PLAYER_DETAILS", "{ \"otherPlayerDetails\": { \"playerName\": \"friend\", \"level\": 3 } }");
		GSFOID other = new GSFOID(4, 1, 1, 77);
		List<string> answers = new List<string>();
		PlayerInfoCache.Instance.GetPlayerDetails(other, (id, details, p) => answers.Add("first " + details.playerName));
		PlayerInfoCache.Instance.GetPlayerDetails(other, (id, details, p) => answers.Add("second " + details.playerName + " " + p[0]), "x");
		Assert.True(GameTestSupport.RunUntil(() => answers.Count == 2));
		Assert.Equal(new[] { "first friend", "second friend x" }, answers);

		// Cached: answered at once, with no call.
		PlayerInfoCache.Instance.GetPlayerDetails(other, (id, details, p) => answers.Add("cached " + details.level));
		Assert.Equal("cached 3", answers[2]);
	}

	// Job 12: Cameras
	[Fact]
	public void CameraRegistryKeepsOneCameraAndItsSceneLightOn()
	{
		CameraManager cameras = CameraManager.Instance;
		cameras.CleanUp();
		Camera zone = Scene("Zone", out Light zoneLight);
		Camera map = Scene("Map", out Light mapLight);
		try
		{
			Assert.True(cameras.RegisterCamera("zone", zone));
			Assert.True(cameras.RegisterCamera("map", map));
			Assert.False(cameras.RegisterCamera("map", zone));
			Assert.True(zone.enabled);
			Assert.False(map.enabled);
			Assert.False(mapLight.enabled);

			cameras.ActivateCamera("zone");
			Assert.True(zoneLight.enabled);
			cameras.ActivateCamera("map");
			Assert.False(zone.enabled);
			Assert.False(zoneLight.enabled);
			Assert.True(map.enabled);
			Assert.True(mapLight.enabled);
			Assert.Same(map, cameras.activeCamera);
			Assert.Same(map, Mouse.Instance.projectionCam);

			cameras.UnregisterCamera("map");
			Assert.Null(Mouse.Instance.projectionCam);
			Assert.False(cameras.cameraDict.ContainsKey("map"));
		}
		finally
		{
			cameras.CleanUp();
		}
	}

	private static Camera Scene(string name, out Light light)
	{
		GameObject root = new GameObject(name);
		light = new GameObject(name + " Light").AddComponent<Light>();
		light.transform.parent = root.transform;
		GameObject cam = new GameObject(name + " Camera");
		cam.transform.parent = root.transform;
		return cam.AddComponent<Camera>();
	}
}
