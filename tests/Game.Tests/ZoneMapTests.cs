using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The zone map, as a user opens it from the HUD in Spring Bay.
/// </summary>
public class ZoneMapTests : IDisposable
{
	private readonly WorldBoot mBoot = new WorldBoot();

	public void Dispose()
	{
		mBoot.Dispose();
	}

	[Fact]
	public void MiniMapButtonOpensTheMapOverSpringBaysMinimapWithThePlayersMarkerAndDoneClosesIt()
	{
		GameHost.Click("ZoneBtn");
		Assert.True(mBoot.RunUntil(() => ZoneManager.Instance.currentZone != null && ZonesPeopleTests.Landed(), 1500));

		GameHost.Click("MiniMapBtn");
		Assert.True(mBoot.RunUntil(() => ZoneMap.Instance.enabled, 300));
		string screen = GameHost.ScreenText();
		Assert.Contains("[GreenDoneBTN]", screen);
		Assert.DoesNotContain("[HomeBtn]", screen);
		// The zone's minimap, loaded under the zone's holder as the map the camera lays its view
		// out by, and the player's marker on it.
		Assert.Equal("minimap_springtime", GameObject.Find("map_home001").transform.parent.name);
		Assert.True(UnityEngine.Object.FindObjectOfType<ZoneMapCam>().InitLocation());
		Assert.True(UIManager.Instance.root.FindWidget("Zone Marker User Marker Icon").visible);

		GameHost.Click("GreenDoneBTN");
		Assert.True(mBoot.RunUntil(() => !ZoneMap.Instance.enabled && GameHost.ScreenText().Contains("[HomeBtn]"), 300));
		Assert.Null(GameObject.Find("map_home001"));
	}
}
