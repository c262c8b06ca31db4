using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world (objects, time, input) per process, as the engine does:
// tests that drive it must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The core the jobs rest on, through its own classes on the engine stand-in: a zone's text and a
/// language file downloaded and read, the asset map's downloads cached, and the load queue's
/// steps. Each test starts and ends on an empty world.
/// </summary>
public class CoreTests : IDisposable
{
	public CoreTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// The readers test the tag of the file's top node: a zone's Text file and a language file,
	// downloaded as their assets are (the zone's from the game's folder, named as the intro names
	// its files).
	[Fact]
	public void ZoneTextGivesTheZoneItsNameAndOrderAndALanguageFileItsTexts()
	{
		string savedRoot = Resources.RootPath;
		Dictionary<string, string> savedTexts = new Dictionary<string, string>(Localization.Instance.Table);
		string dir = Path.Combine(Path.GetTempPath(), "coretests-" + Guid.NewGuid().ToString("N"));
		string resources = Path.Combine(dir, "Assets", "Resources");
		Directory.CreateDirectory(resources);
		File.WriteAllText(Path.Combine(resources, "Zone_Text.txt"), "Property\n{\n\tName = Spring Bay\n\tOrdinal = 2\n\tIsLocked = false\n}\n");
		File.WriteAllText(Path.Combine(dir, "English.txt"), "Root\n{\n\tLanguage = English\n\t{\n\t\tWelcome = Hello\\nthere\n\t}\n}\n");
		Resources.RootPath = dir;
		string zoneText = "%LocalPath%/Assets/Resources/Zone_Text.txt";
		string language = new Uri(Path.Combine(dir, "English.txt")).AbsoluteUri;
		try
		{
			GSFZone zone = new GSFZone();
			DownloadManager.LoadAsset(zoneText, (path, node, param) => zone.SerializeFrom(node as TreeNode), typeof(TreeNode));
			Localization.Instance.Load(language, -1);
			Assert.True(GameTestSupport.RunUntil(() => zone.ordinal >= 0 && Localization.Instance.Get("Welcome") != "Welcome", 200));

			Assert.Equal("Spring Bay", zone.name);
			Assert.Equal(2, zone.ordinal);
			Assert.False(zone.isLocked);
			Assert.Equal("Hello\nthere", Localization.Instance.Get("Welcome"));
		}
		finally
		{
			DownloadManager.Instance.Unload(zoneText, false, true);
			DownloadManager.Instance.Unload(language, false, true);
			Resources.RootPath = savedRoot;
			Localization.Instance.Table.Clear();
			foreach (KeyValuePair<string, string> text in savedTexts) Localization.Instance.Table[text.Key] = text.Value;
			Directory.Delete(dir, true);
		}
	}

	// Asset downloads and caching: the asset map calls back once every counted asset is downloaded
	// and cached.
	[Fact]
	public void AssetMapCallsBackOnceEveryCountedAssetIsDownloadedAndCached()
	{
		string dir = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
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

	// The layout core: a widget adjusted at its edges, as a window resized by its corner is, moves
	// each edge by its own amount, so it grows at its right and bottom and keeps its left and top.
	[Fact]
	public void AWidgetAdjustedAtItsRightAndBottomGrowsThereAndKeepsItsLeftAndTop()
	{
		UIWidget page = new UIWidget();
		page.region.Update(new Vector2(400f, 300f), true);
		UIWidget window = page.AddWidget<UIWidget>("Window");
		window.region.SetRect(10f, 20f, 100f, 50f);
		window.region.Update(page.region);

		window.Adjust(0f, 0f, 30f, 40f);

		Assert.Equal(10f, window.region.calculatedLeft);
		Assert.Equal(20f, window.region.calculatedTop);
		Assert.Equal(130f, window.region.calculatedWidth);
		Assert.Equal(90f, window.region.calculatedHeight);
	}

	private static GSFAsset Asset(string name, string cdnId, string group)
	{
		GSFAsset asset = new GSFAsset();
		asset.resName = name;
		asset.cdnId = cdnId;
		asset.groupName = group;
		return asset;
	}

	private class Step : QueueableObject
	{
		public readonly List<string> log;
		public readonly string name;
		public readonly bool fails;

		public Step(List<string> log, string name, bool fails)
		{
			this.log = log;
			this.name = name;
			this.fails = fails;
		}

		public override void Begin()
		{
			log.Add(name);
			if (fails) Failed(); else End();
		}
	}

	// The load queue runs its steps in order and stops at a failed one.
	[Fact]
	public void LoadQueueRunsItsStepsInOrderAndStopsAtAFailedOne()
	{
		// The queue starts its next step on the frame events AWSUpdater sends.
		new GameObject("_Config").AddComponent<AWSUpdater>();
		List<string> log = new List<string>();
		bool? cancelled = null;
		object handed = null;
		LoadQueue done = new LoadQueue("CoreTests.Done");
		done.mCallback = (q, wasCancelled, p) => { cancelled = wasCancelled; handed = p; };
		done.mCallbackParam = "zone";
		done.AddLoadCommand(new Step(log, "a", false));
		done.AddLoadCommand(new Step(log, "b", false), true);
		GameTestSupport.RunUntil(() => false, 20);
		Assert.Equal(new[] { "a", "b" }, log);
		Assert.False(cancelled);
		Assert.Equal("zone", handed);

		log.Clear();
		cancelled = null;
		LoadQueue failing = new LoadQueue("CoreTests.Failing");
		failing.mCallback = (q, wasCancelled, p) => cancelled = wasCancelled;
		failing.AddLoadCommand(new Step(log, "a", true));
		failing.AddLoadCommand(new Step(log, "b", false), true);
		GameTestSupport.RunUntil(() => false, 20);
		Assert.Equal(new[] { "a" }, log);
		Assert.True(cancelled);
	}
}
