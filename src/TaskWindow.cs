using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dialogs of a task: the description of an offered task (with its accept button), the brief
/// description, the NPC's chat bubble, the declined answer and the "return to the NPC" windows of
/// a finished or unfinished mini game. Each is a layout under UI/Layouts/Task named like its root
/// frame (WINDOWS_FRAMES); a window replaces an open copy of itself. Texts go to the layout's
/// "Title", "Body" and "Objective" widgets, and a window naming an NPC shows "Return to" the NPC.
/// </summary>
public class TaskWindow
{
	public enum TaskWindowType
	{
		ShowDescription,
		ShowBriefDescription,
		TaskChat,
		TaskDeclined,
		TaskMinigameComplete,
		TaskMinigameIncomplete
	}

	/// <summary>
	/// Called with the layout path and its root frame once a window is shown.
	/// </summary>
	public delegate void WindowCallback(string path, UIWidget root, object param);

	public delegate void ChatCallback();

	public static readonly Dictionary<TaskWindowType, string> WINDOWS_FRAMES = new Dictionary<TaskWindowType, string>()
	{
		{ TaskWindowType.ShowDescription, "root uiwidget TaskV2_Layout" },
		{ TaskWindowType.ShowBriefDescription, "root uiwidget TaskV1_Layout" },
		{ TaskWindowType.TaskChat, "root uiwidget TaskChatLayout" },
		{ TaskWindowType.TaskDeclined, "root uiwidget TaskV1_Layout" },
		{ TaskWindowType.TaskMinigameComplete, "root uiwidget Task_Complete_Layout" },
		{ TaskWindowType.TaskMinigameIncomplete, "root uiwidget Task_Incomplete_Layout" }
	};

	private const string LAYOUT_FOLDER = "UI/Layouts/Task/";
	private const string FRAME_PREFIX = "root uiwidget ";

	public static readonly TaskWindow Instance = new TaskWindow();

	private class PendingWindow
	{
		public TaskWindowType type;
		public WindowCallback callback;
		public object param;
		public string title;
		public string body;
		public string objective;
		public string[] args;
	}

	protected TaskWindow()
	{
	}

	/// <summary>
	/// True while the player is on a treasure hunt, whose windows use the treasure icons.
	/// </summary>
	public bool isTreasureHunt
	{
		get { return ThreasureSpawingPointManager.treasureHunter; }
	}

	public static string GetLayoutPath(TaskWindowType type)
	{
		return LAYOUT_FOLDER + WINDOWS_FRAMES[type].Substring(FRAME_PREFIX.Length) + ".txt";
	}

	/// <summary>
	/// Shows a window: body and title texts, args[0] the NPC to return to; the callback gets the
	/// window with param once it is shown.
	/// </summary>
	public void Show(TaskWindowType type, WindowCallback callback, object param, string body, string title)
	{
		Show(type, callback, param, body, title, null);
	}

	public void Show(TaskWindowType type, WindowCallback callback, object param, string body, string title, string[] args)
	{
		PendingWindow window = new PendingWindow();
		window.type = type;
		window.callback = callback;
		window.param = param;
		window.body = body;
		window.title = title;
		window.args = args;
		Open(window);
	}

	/// <summary>
	/// The description of the task the player looks at: its pages of description one after the
	/// other, its objective, and the accept button when it is offered (not when re-read). The NPC
	/// plays the task's first animation.
	/// </summary>
	public void ShowTaskDescription(Queue<string> descriptions, string title, string objective, Queue<string> npcAnimations, Queue<string> npcMountPoints, bool offer)
	{
		PendingWindow window = new PendingWindow();
		window.type = offer ? TaskWindowType.ShowDescription : TaskWindowType.ShowBriefDescription;
		window.title = title;
		window.objective = objective;
		window.body = descriptions != null ? string.Join("\n\n", descriptions.ToArray()) : string.Empty;
		window.callback = OnDescriptionShown;
		window.param = offer;
		Open(window);

		if (npcAnimations != null && npcAnimations.Count > 0)
		{
			LookAtNPCAndAnimate(true, npcAnimations);
		}
	}

	private void OnDescriptionShown(string path, UIWidget root, object param)
	{
		HUDManager.Instance.ToggleTaskDescriptionHUD(true);
		bool offer = (bool)param;
		UIWidget accept = root.FindWidget("Accept", true);
		if (accept != null)
		{
			accept.visible = offer;
		}
	}

	public void ShowTaskChatWindow(string text)
	{
		ShowTaskChatWindow(text, null);
	}

	/// <summary>
	/// The NPC's chat bubble with text; the callback runs once it is shown.
	/// </summary>
	public void ShowTaskChatWindow(string text, ChatCallback callback)
	{
		PendingWindow window = new PendingWindow();
		window.type = TaskWindowType.TaskChat;
		window.body = text;
		window.callback = delegate(string path, UIWidget root, object param)
		{
			if (callback != null)
			{
				callback();
			}
		};
		Open(window);
	}

	/// <summary>
	/// Plays the viewed task's NPC animation (the first of animations, or of the task's own).
	/// </summary>
	public void LookAtNPCAndAnimate(bool animate, Queue<string> animations)
	{
		Task task = TaskController.Instance.viewingTask;
		if (!animate || task == null || task.NpcController == null)
		{
			return;
		}
		Queue<string> queue = animations ?? task.TaskNPCAnimation;
		if (queue != null && queue.Count > 0 && !string.IsNullOrEmpty(queue.Peek()))
		{
			task.NpcController.PlayAnimation(queue.Peek());
		}
	}

	/// <summary>
	/// Moves a dialog next to the NPC it belongs to: its top-left corner goes to the NPC's head on
	/// screen, kept inside the screen.
	/// </summary>
	public void OffsetWindow(UIWidget window, NPCController npc)
	{
		if (window == null || npc == null || CameraManager.Instance.activeCamera == null)
		{
			return;
		}
		Vector3 screen = CameraManager.Instance.activeCamera.WorldToScreenPoint(npc.transform.position + Vector3.up * 2f);
		if (screen.z <= 0f)
		{
			return;
		}
		Rect rect = window.relativeRect;
		float x = Mathf.Clamp(screen.x, 0f, Mathf.Max(0f, Screen.width - rect.width));
		float y = Mathf.Clamp(Screen.height - screen.y, 0f, Mathf.Max(0f, Screen.height - rect.height));
		if (window.parent != null)
		{
			window.SetAbsoluteRect(x, y, rect.width, rect.height);
		}
		else
		{
			window.relativeRect = new Rect(x, y, rect.width, rect.height);
		}
	}

	/// <summary>
	/// Icon of the task the player is on: the treasure icon on a treasure hunt, otherwise the
	/// task type's icon.
	/// </summary>
	public string GetCurrentTaskIconPath()
	{
		if (isTreasureHunt)
		{
			return "UI/Skins/Task/task023_icon.png";
		}
		Task task = TaskController.Instance.currentTask;
		return task != null ? task.Task_Type_Icon : string.Empty;
	}

	private void Open(PendingWindow window)
	{
		UIWidget open = UIManager.Instance.root.FindWidget(WINDOWS_FRAMES[window.type]);
		if (open != null)
		{
			open.DestroySelf();
		}
		DownloadManager.LoadAsset(GetLayoutPath(window.type), OnLayoutLoaded, typeof(TreeNode), window, false);
	}

	private void OnLayoutLoaded(string path, object node, object param)
	{
		PendingWindow window = param as PendingWindow;
		if (node == null)
		{
			Debugger.LogError("Task window layout not loaded: " + path);
			return;
		}
		UIManager.Instance.SerializeFrom(node as TreeNode);
		UIWidget root = UIManager.Instance.root.FindWidget(WINDOWS_FRAMES[window.type]);
		if (root == null)
		{
			Debugger.LogError("Task window not found: " + WINDOWS_FRAMES[window.type]);
			return;
		}
		SetText(root, "Title", window.title);
		SetText(root, "Body", window.body);
		SetText(root, "Objective", window.objective);
		if (window.args != null && window.args.Length > 0)
		{
			SetText(root, "NPC Name", "Return to " + window.args[0]);
		}
		if (window.callback != null)
		{
			window.callback(path, root, window.param);
		}
	}

	private static void SetText(UIWidget root, string widgetName, string text)
	{
		if (text == null)
		{
			return;
		}
		UITextArea area = root.FindWidget(widgetName, true) as UITextArea;
		if (area != null)
		{
			area.text = text;
		}
	}
}
