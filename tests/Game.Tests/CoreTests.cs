using System.Text;
using Xunit;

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

		TreeNode ui = root.GetChild("UI");
		Assert.Equal("Login_Texture", ui.GetChild("Default Skin").AsString());
		Assert.Null(root.GetChild("Layout"));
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
		LoadQueue done = new LoadQueue("CoreTests.Done");
		done.mCallback = (q, wasCancelled, p) => cancelled = wasCancelled;
		done.AddLoadCommand(new Step(log, "a", false));
		done.AddLoadCommand(new Step(log, "b", false), true);
		FrameUpdates();
		Assert.Equal(new[] { "a", "b" }, log);
		Assert.False(cancelled);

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
