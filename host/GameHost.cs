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
				// The QA tool's keys (QAToolsManager.cs:68-86) listen from the persistent _Config, which
				// RemoveOriginalScene keeps (QAToolsUI.cs:145); they open nothing while the debugger is off.
				config.AddComponent<QAToolsManager>();
				new GameObject("GetConfigurationFile").AddComponent<GetConfigurationFile>().configGO = config;
				break;
			case "LoadingScreen":
			// The trips into a house and out of it load the full-screen art (MazeManager.cs:884, ZoneManager.cs:334).
			case "LoadingNewFullScreen":
				// The full-screen loading screen that zone transitions load additively.
				GameObject loading = new GameObject(name);
				new GameObject("LoadingCamera").AddComponent<Camera>().transform.parent = loading.transform;
				loading.AddComponent<AWLoadingScreen>().guiLayoutFile = "UI/Layouts/Loading_Layout.txt";
				break;
			case "LoadingScreenRandom":
				// The mini-games' loading screen (TransitionSceneMiniGameAdditive.cs:43-66), its
				// camera and layout (AWLoadingMiniGame.cs:26-40, 73); the transition removes it by
				// this name once the game's camera takes over (TransitionSceneMiniGameAdditive.cs:85).
				GameObject miniGameLoading = new GameObject("loadingScreen");
				new GameObject("LoadingCamera").AddComponent<Camera>().transform.parent = miniGameLoading.transform;
				miniGameLoading.AddComponent<AWLoadingMiniGame>().guiLayoutFile = "UI/Layouts/Loading_Layout.txt";
				break;
			case "Arcade_Stage1":
				// A zone building's stage scene: its root is named after the scene (BuildingLoader.cs:44)
				// and holds the arcade's mini-game trigger (StartMiniGameTrigger.cs:25-56).
				GameObject stage = new GameObject(name);
				GameObject trigger = new GameObject("MiniGame Trigger");
				trigger.transform.parent = stage.transform;
				trigger.AddComponent<MeshRenderer>();
				trigger.AddComponent<BoxCollider>();
				trigger.AddComponent<StartMiniGameTrigger>().gameName = "AngryNix";
				break;
			default:
				if (name.StartsWith("scene_"))
				{
					// A mini-game's scene (scene_angrynix, scene_cargame, ... Task.2.cs:1111-1165):
					// only the framework's root and camera (MiniGameManager.cs:531, 584-593); the
					// game's own objects are bundle content.
					GameObject miniGame = new GameObject("_MiniGame");
					new GameObject("_MiniGameCamera").AddComponent<Camera>().transform.parent = miniGame.transform;
					break;
				}
				// Zone and minigame scenes come from asset bundles that are not here: a scene with
				// the touch sticks the player controller reads.
				foreach (string stick in new string[] { "LeftJoystick", "RightJoystick" })
				{
					GameObject joystick = new GameObject(stick);
					joystick.AddComponent<GUITexture>();
					joystick.AddComponent<Joystick>();
				}
				if (name == "Home_Yard")
				{
					// The yard's ground, where the builder looks for the area under the player
					// (PlayerController.cs:1147, BuilderState.cs:66-77) and centres its camera.
					GameObject area = new GameObject("Yard Area");
					BoxCollider ground = area.AddComponent<BoxCollider>();
					ground.size = new Vector3(40f, 1f, 40f);
					ground.isTrigger = true;
					area.AddComponent<ObjectIdentifier>().objectType = ObjectIdentifier.ObjectType.yardMovable;
				}
				break;
		}
	}

	/// <summary>
	/// Models come from asset bundles that are not here: each gets what its prefab carries (the
	/// player's base body its animation script, the house its door, the voting sign its scripts).
	/// </summary>
	public static void BuildPrefab(GameObject prefab)
	{
		switch (prefab.name)
		{
			case "Player_Base":
				prefab.AddComponent<CharacterAnimations>();
				break;
			case "House":
				// The house's door: House.SetDoorTrigger (House.cs:267-270) points its LoadMazeScene
				// at the interior; a click on its collider reaches it (MouseInteractionObject.cs:27-44).
				GameObject door = new GameObject("Door");
				door.transform.parent = prefab.transform;
				door.transform.localPosition = new Vector3(0f, 0.5f, -1f);
				door.AddComponent<BoxCollider>();
				door.AddComponent<LoadMazeScene>();
				break;
			case "Front_Door":
				// The interior's way out: a LoadMazeScene back to the yard (LoadMazeScene.cs:141-160).
				prefab.AddComponent<BoxCollider>();
				prefab.AddComponent<LoadMazeScene>().scene = LoadMazeScene.SceneName.Yard;
				break;
			case "Voting_Sign":
				// VotingItem finds its icons, counter and the two triggers by name (votingItem.cs:18-38);
				// a click on the sign runs the trigger's scripts, the vote (LDSimpleTrigger.cs:232-262).
				foreach (string icon in new string[] { "votingIcon", "taskIcon" }) new GameObject(icon).transform.parent = prefab.transform;
				prefab.AddComponent<BoxCollider>();
				prefab.AddComponent<CounterUpdater>();
				prefab.AddComponent<VotingItem>().scriptName = "vote";
				LDSimpleTrigger click = prefab.AddComponent<LDSimpleTrigger>();
				click.scriptName = "triggeringScript";
				click.eventType = LDSimpleTrigger.EventType.OnClick;
				click.ldScriptList.Add("vote");
				prefab.AddComponent<LDSimpleTrigger>().scriptName = "externalTriggerList";
				break;
		}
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
