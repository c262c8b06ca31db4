using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the start, the login, the downloads, the zones, the minimap, the other players and
/// the cameras, each through the job's own entry class on the engine stand-in, with its services
/// answered by the stand-in server.
/// </summary>
public class Jobs01to12Tests : IDisposable
{
	public Jobs01to12Tests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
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
		int local = GameSettings.clientLocalVersion;
		GameSettings.clientLocalVersion = 1;
		try
		{
			GameTestSupport.WithServerAnswering("GET_CLIENT_VERSION_INFO", "{ \"clientVersionInfo\": \"2.true\" }", () =>
			{
				AkamaiServerCheck check = new GameObject("_Config").AddComponent<AkamaiServerCheck>();
				check.enabled = false;	// only the version check: no status page, no dialogs
				typeof(AkamaiServerCheck).GetMethod("CheckClientVersion", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(check, null);
				Assert.True(GameTestSupport.RunUntil(() => GameSettings.needsUpdate != UpdateType.None && ClientManager.Instance.session == null));
			});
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
		Assert.True(GameTestSupport.RunUntil(() => (under = GameObject.Find("minimapSnapShotFollowUpObj")) != null, 5));
		Assert.Equal(40f, snapshot.orthographicSize);
		Assert.Null(snapshot.transform.parent);				// stays where the picture was taken
		Assert.Equal(new Vector3(30f, 45f, 20f), under.transform.position);
		Assert.Equal(10, under.layer);							// the layer only the minimap draws
		Assert.NotNull(under.GetComponent<Renderer>().material.mainTexture);
	}

	// Job 11: Other players: presence & movement sync
	[Fact]
	public void PlayerDetailsAreAskedOnceForWaitingCallersThenServedFromTheCache()
	{
		GSFOID other = new GSFOID(4, 1, 1, 77);
		List<string> answers = new List<string>();
		GameTestSupport.WithServerAnswering("GET_OTHER_PLAYER_DETAILS", "{ \"otherPlayerDetails\": { \"playerName\": \"friend\", \"level\": 3 } }", () =>
		{
			PlayerInfoCache.Instance.GetPlayerDetails(other, (id, details, p) => answers.Add("first " + details.playerName));
			PlayerInfoCache.Instance.GetPlayerDetails(other, (id, details, p) => answers.Add("second " + details.playerName + " " + p[0]), "x");
			Assert.True(GameTestSupport.RunUntil(() => answers.Count == 2));
		});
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
