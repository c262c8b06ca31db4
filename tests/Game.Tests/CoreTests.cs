using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world (objects, time, input) per process, as the engine does:
// tests that drive it must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CoreTests
{
	private const string Layout =
		"// login screen\n" +
		"UI\n" +
		"{\n" +
		"\tDefault Skin = Login_Texture\n" +
		"\tLayout\n" +
		"\t{\n" +
		"\t\tUIWidget = root\n" +
		"\t\t{\n" +
		"\t\t\tLeft = 0, 120.5\n" +
		"\t\t\tLayer = 3\n" +
		"\t\t\tSkipAdjust = true\n" +
		"\t\t\tTooltip = \"Say \\\"hi\\\"\\nthen go\"\n" +
		"\t\t\tItem = a\n" +
		"\t\t\tItem = b\n" +
		"\t\t}\n" +
		"\t}\n" +
		"}\n";

	[Fact]
	public void TreeNodeReadsTextAndWritesItBack()
	{
		TreeNode root = TreeNode.FromBytes(Encoding.UTF8.GetBytes(Layout));

		// A file of one top node is read as that node; only several top nodes get an untagged one.
		Assert.True(root.TagIs("UI"));
		Assert.Equal("Login_Texture", root.GetChild("Default Skin").AsString());
		Assert.Null(root.GetChild("UIWidget"));
		Assert.Null(TreeNode.FromBytes(Encoding.UTF8.GetBytes("A = 1\nB = 2\n")).tag);
		TreeNode widget = root.FindChild("UIWidget");
		Assert.Equal("root", widget.AsString());
		Assert.Equal(120.5f, widget.GetChild("Left").AsVector2().y);
		Assert.Equal(3, (int)widget.GetChild("Layer").value);
		Assert.True((bool)widget.GetChild("SkipAdjust").value);
		Assert.Equal("Say \"hi\"\nthen go", widget.GetChild("Tooltip").AsString());
		Assert.Equal(2, root.FindChildGroup("Item").Count);

		// Values set in code come back as the same values, a numeric-looking string as a string
		widget.AddChild("Name", "0042");
		widget.AddChild("Visible", false);
		TreeNode again = TreeNode.FromBytes(Encoding.UTF8.GetBytes(root.ToString()));
		Assert.Equal(root.ToString(), again.ToString());
		TreeNode widget2 = again.FindChild("UIWidget");
		Assert.Equal("0042", widget2.GetChild("Name").value);
		Assert.False(widget2.GetChild("Visible").AsBool());
		Assert.Equal("Say \"hi\"\nthen go", widget2.GetChild("Tooltip").AsString());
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

	[Fact]
	public void NotificationReachesItsListenersAndNotARemovedOne()
	{
		string got1 = null, got2 = null, got3 = null;
		CallbackDelegate<string> first = s => got1 = s;
		CallbackDelegate<string> second = s => got2 = s;
		CallbackDelegate<string> removed = s => got3 = s;
		NotificationService<string>.AddListener("CoreTests.Event", first);
		NotificationService<string>.AddListener("CoreTests.Event", second);
		NotificationService<string>.AddListener("CoreTests.Event", removed);
		NotificationService<string>.RemoveListener("CoreTests.Event", removed);

		NotificationService<string>.Notify("CoreTests.Event", "hello");
		NotificationService<int>.Notify("CoreTests.Event", 5);

		Assert.Equal("hello", got1);
		Assert.Equal("hello", got2);
		Assert.Null(got3);
		NotificationService<string>.RemoveListener("CoreTests.Event", first);
		NotificationService<string>.RemoveListener("CoreTests.Event", second);
	}

	private class Step : QueueableObject
	{
		public readonly System.Collections.Generic.List<string> log;
		public readonly string name;
		public readonly bool fails;

		public Step(System.Collections.Generic.List<string> log, string name, bool fails)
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

	[Fact]
	public void LoadQueueRunsItsStepsInOrderAndStopsAtAFailedOne()
	{
		System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
		bool? cancelled = null;
		object handed = null;
		LoadQueue done = new LoadQueue("CoreTests.Done");
		done.mCallback = (q, wasCancelled, p) => { cancelled = wasCancelled; handed = p; };
		done.mCallbackParam = "zone";
		done.AddLoadCommand(new Step(log, "a", false));
		done.AddLoadCommand(new Step(log, "b", false), true);
		FrameUpdates();
		Assert.Equal(new[] { "a", "b" }, log);
		Assert.False(cancelled);
		Assert.Equal("zone", handed);

		log.Clear();
		cancelled = null;
		LoadQueue failing = new LoadQueue("CoreTests.Failing");
		failing.mCallback = (q, wasCancelled, p) => cancelled = wasCancelled;
		failing.AddLoadCommand(new Step(log, "a", true));
		failing.AddLoadCommand(new Step(log, "b", false), true);
		FrameUpdates();
		Assert.Equal(new[] { "a" }, log);
		Assert.True(cancelled);
	}

	// The frame events AWSUpdater sends, on which the queue starts its next step.
	private static void FrameUpdates()
	{
		for (int i = 0; i < 20; i++) NotificationService<float>.Notify(AWSUpdater.FRAME_UPDATE, 0f);
	}
}
