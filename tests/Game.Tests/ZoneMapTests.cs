using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The zone map, as a user opens it from the HUD in Spring Bay, and an NPC's card on it.
/// </summary>
public class ZoneMapTests : IClassFixture<WorldBoot>
{
	[Fact]
	public void MiniMapButtonOpensTheMapOverSpringBaysMinimapWithThePlayersMarkerAndAnNpcsCardAndDoneClosesIt()
	{
		WorldBoot.ToSpringBay();

		GameHost.Click("MiniMapBtn");
		Assert.True(WorldBoot.RunUntil(() => ZoneMap.Instance.enabled, 300));
		string screen = GameHost.ScreenText();
		Assert.Contains("[GreenDoneBTN]", screen);
		Assert.DoesNotContain("[HomeBtn]", screen);
		// The zone's minimap, loaded under the zone's holder as the map the camera lays its view
		// out by, and the player's marker on it.
		Assert.Equal("minimap_springtime", GameObject.Find("map_home001").transform.parent.name);
		Assert.True(UnityEngine.Object.FindObjectOfType<ZoneMapCam>().InitLocation());
		Assert.True(UIManager.Instance.root.FindWidget("Zone Marker User Marker Icon").visible);

		// A click on the map over an NPC shows her card.
		GameHost.TypeLine("click-object NPC_Sandy");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("Sandy\nFishing\n2"), 300), GameHost.ScreenText());
		// Close's press, on the pointer's jump from Sandy, reaches no NPC behind it on the map.
		GameHost.Click("root uiwidget ZoneMapNPCCard_Layout/Close");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget ZoneMapNPCCard_Layout") == null, 300));

		GameHost.Click("GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => !ZoneMap.Instance.enabled && GameHost.ScreenText().Contains("[HomeBtn]"), 300));
		Assert.Null(GameObject.Find("map_home001"));
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget ZoneMapNPCCard_Layout"));
	}
}

/// <summary>
/// Visit on an NPC's card, from a boot of its own: the map above leaves the player in Spring Bay.
/// </summary>
public class ZoneMapVisitTests : IClassFixture<WorldBoot>
{
	[Fact]
	public void VisitOnAnNpcsCardClosesTheMapAndTakesThePlayerToHer()
	{
		WorldBoot.ToSpringBay();
		WorldBoot.Type("stick left 0 -1 2");
		Transform sandy = GameObject.Find("NPC_Sandy(Clone)").transform;
		Assert.True(Vector3.Distance(PlayerController.Instance.transform.position, sandy.position) > 4f);

		GameHost.Click("MiniMapBtn");
		Assert.True(WorldBoot.RunUntil(() => ZoneMap.Instance.enabled, 300));
		GameHost.TypeLine("click-object NPC_Sandy");
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[Visit]"), 300));
		GameHost.Click("root uiwidget ZoneMapNPCCard_Layout/Visit");
		Assert.True(WorldBoot.RunUntil(() => !ZoneMap.Instance.enabled && Vector3.Distance(PlayerController.Instance.transform.position, sandy.position) < 4f, 600));
		Assert.Contains("[HomeBtn]", GameHost.ScreenText());
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget ZoneMapNPCCard_Layout"));
	}
}

/// <summary>
/// The minimap's rule, through its camera's script on the engine stand-in; the test starts and
/// ends on an empty world.
/// </summary>
public class ZoneMapMinimapTests : IDisposable
{
	public ZoneMapMinimapTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// The minimap takes its snapshot from four times its view and lays it under the map.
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
}
