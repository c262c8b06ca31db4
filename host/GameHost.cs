using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays the engine player's part: points the engine stand-in at Assets/Resources, builds each scene
/// the game loads by name as the GameObjects and components its scripts look up, and runs frames.
/// </summary>
public static class GameHost
{
	public const string FirstScene = "Splash";

	public static void Boot(string projectRoot)
	{
		string resources = Path.Combine(projectRoot, "Assets", "Resources");
		Resources.RootPath = projectRoot;
		// GetConfigurationFile reads ServerConfig.xml from the working directory first.
		Directory.SetCurrentDirectory(resources);
		PlayerLoop.SceneBuilder = BuildScene;
		Resources.PrefabBuilder = BuildPrefab;
		Application.LoadLevel(FirstScene);
	}

	public static void BuildScene(string name, bool additive)
	{
		Debug.Log("Host: building scene " + name);
		switch (name)
		{
			case "Splash":
				GameObject splash = new GameObject("Splash");
				splash.AddComponent<MeshRenderer>();
				splash.AddComponent<Splash>();
				new GameObject("_Config");
				break;
			case "Login":
				// The managers wait, inactive, until GetConfigurationFile has read the settings.
				GameObject config = new GameObject("_Config");
				config.SetActive(false);
				config.AddComponent<Config>();
				config.AddComponent<MessageDialogManager>();
				config.AddComponent<AWSUpdater>();
				config.AddComponent<UIManager>().startingLayout = "UI/Layouts/Log_In_Layout.txt";
				config.AddComponent<AkamaiServerCheck>();
				config.AddComponent<LoadLoginScene>();
				new GameObject("GetConfigurationFile").AddComponent<GetConfigurationFile>().configGO = config;
				break;
			case "LoadingScreen":
				// The full-screen loading screen that zone transitions load additively.
				GameObject loading = new GameObject("LoadingScreen");
				new GameObject("LoadingCamera").AddComponent<Camera>().transform.parent = loading.transform;
				loading.AddComponent<AWLoadingScreen>().guiLayoutFile = "UI/Layouts/Loading_Layout.txt";
				break;
			case "Dress_your_pet":
				// The dressing room that USDressingArea loads additively: the view it finds by name
				// (USDressingArea.cs:265), its camera, and the place the mannequin stands.
				GameObject dressView = new GameObject("DressAvatarView");
				new GameObject("DressingCamera").AddComponent<Camera>().transform.parent = dressView.transform;
				new GameObject("Mannequin").transform.parent = dressView.transform;
				break;
			default:
				// Zone and minigame scenes come from asset bundles that are not here: a scene with
				// the touch sticks the player controller reads.
				foreach (string stick in new string[] { "LeftJoystick", "RightJoystick" })
				{
					GameObject joystick = new GameObject(stick);
					joystick.AddComponent<GUITexture>();
					joystick.AddComponent<Joystick>();
				}
				break;
		}
	}

	/// <summary>
	/// Models come from asset bundles that are not here: the player's base body gets the
	/// animation script its prefab carries.
	/// </summary>
	public static void BuildPrefab(GameObject prefab)
	{
		if (prefab.name == "Player_Base") prefab.AddComponent<CharacterAnimations>();
	}

	static readonly Queue<Action> sInput = new Queue<Action>();

	/// <summary>True while a typed line is still being handed to the game, a step a frame.</summary>
	public static bool Typing { get { return sInput.Count > 0; } }

	/// <summary>
	/// Types a line: its text, a Tab press for each tab in it, then Enter; "click NAME" clicks
	/// the widget of that name instead. Each step goes to its own frame, as a person's keys would.
	/// </summary>
	public static void TypeLine(string line)
	{
		if (line.StartsWith("click "))
		{
			string name = line.Substring(6);
			sInput.Enqueue(delegate() { Click(name); });
			return;
		}
		string[] parts = line.Split('\t');
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			if (i > 0) sInput.Enqueue(delegate() { Input.PressKey(KeyCode.Tab); });
			if (part.Length > 0) sInput.Enqueue(delegate() { Input.FeedText(part); });
			// Typed keys go down one a frame: the next step waits until they are all in.
			for (int wait = 0; wait <= part.Length; wait++) sInput.Enqueue(delegate() { });
		}
		sInput.Enqueue(delegate() { Input.PressKey(KeyCode.Return); });
	}

	/// <summary>Moves the mouse to the middle of the named widget and clicks it.</summary>
	public static bool Click(string name)
	{
		UIWidget widget = UIManager.Instance != null ? UIManager.Instance.root.FindWidget(name) : null;
		if (widget == null)
		{
			Debug.LogWarning("Host: no widget " + name + " on the screen");
			return false;
		}
		Vector2 centre = widget.region.rect.center * UIManager.Instance.resolutionScale;
		// The UI counts y from the top of the screen, the mouse from the bottom.
		Input.SetMousePosition(new Vector3(centre.x, Screen.height - centre.y, 0f));
		Input.ClickMouse(0);
		return true;
	}

	/// <summary>Runs one frame, after the next queued input step.</summary>
	public static void Step()
	{
		if (sInput.Count > 0) sInput.Dequeue()();
		PlayerLoop.Frame();
	}

	/// <summary>The text of the visible widgets, one a line, in drawing order, then the open message's.</summary>
	public static string ScreenText()
	{
		StringBuilder text = new StringBuilder();
		if (UIManager.Instance != null && UIManager.Instance.root != null) AppendText(UIManager.Instance.root, text);
		// A message window's text widgets fill from events that no layout script here takes up.
		MessageDialog message = MessageDialogManager.Instance != null ? MessageDialogManager.Instance.GetCurrentMessage() : null;
		if (message != null) text.Append(message.GetMessage()).Append('\n');
		return text.ToString();
	}

	static void AppendText(UIWidget widget, StringBuilder text)
	{
		if (!widget.visible) return;
		UILabel label = widget as UILabel;
		if (label != null && !string.IsNullOrEmpty(label.text)) text.Append(label.text).Append('\n');
		else if (widget is UIButton) text.Append('[').Append(widget.name).Append("]\n");
		if (widget.children == null) return;
		foreach (UIWidget child in widget.children) AppendText(child, text);
	}
}
