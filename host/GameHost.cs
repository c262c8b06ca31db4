using System;
using System.Collections.Generic;
using System.Globalization;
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
			// And the trip into a multiplayer quest's instance (MultiplayerQuestController.cs:313).
			case "LoadingCustomFullScreen":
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
				// It hangs over the way ahead of the zone's spawn, within the 2 m it answers at and
				// above the lines the camera sees the zone's NPCs, their task icons and Bud along.
				trigger.transform.localPosition = new Vector3(0f, 1.5f, 0.7f);
				trigger.AddComponent<MeshRenderer>();
				// Small enough that on the screen it stays between the HUD's buttons at the top: the
				// engine sends a click on a button to the trigger behind it too (OnMouseUpAsButton).
				trigger.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
				trigger.AddComponent<StartMiniGameTrigger>().gameName = "AngryNix";
				break;
			case "TeamGames_Stage1":
				// The team games' building stage scene: its root named after the scene (BuildingLoader.cs:44)
				// holds the multiplayer quests' trigger, which BuildingLoader.cs:100-106 gives the building's
				// texts, with the three quest hierarchies it asks for (MultiplayerQuestTrigger.cs:80-82).
				GameObject teamStage = new GameObject(name);
				GameObject teamTrigger = new GameObject("TeamGames Trigger");
				teamTrigger.transform.parent = teamStage.transform;
				// Up to the left, beyond the NPC there and the task's pickups, above the lines to them and
				// Bud, and between the HUD's buttons on the screen: the engine sends a click on a button to
				// the trigger behind it too (OnMouseUpAsButton), and its menu would open with it.
				teamTrigger.transform.localPosition = new Vector3(-3f, 2f, 6f);
				teamTrigger.AddComponent<MeshRenderer>();
				teamTrigger.AddComponent<BoxCollider>();
				MultiplayerQuestTrigger team = teamTrigger.AddComponent<MultiplayerQuestTrigger>();
				team.hierarchy1 = "Activity.TeamPlay.Crystals";
				team.hierarchy2 = "Activity.TeamPlay.Runes";
				team.hierarchy3 = "Activity.TeamPlay.RockMonster";
				break;
			case "Dress_your_pet":
				// The dressing room that USDressingArea loads additively: the view it finds by name
				// (USDressingArea.cs:265), its camera, and the place the mannequin stands.
				GameObject dressView = new GameObject("DressAvatarView");
				new GameObject("DressingCamera").AddComponent<Camera>().transform.parent = dressView.transform;
				new GameObject("Mannequin").transform.parent = dressView.transform;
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
				// the touch sticks the player controller reads (JoystickAndJoystickMobileController.cs:52-57),
				// each a graphic a thumb can land on in its lower corner of the screen.
				foreach (string stick in new string[] { "LeftJoystick", "RightJoystick" })
				{
					GameObject joystick = new GameObject(stick);
					joystick.transform.position = new Vector3(stick == "LeftJoystick" ? 0f : 1f, 0f, 0f);
					joystick.AddComponent<GUITexture>().pixelInset = new Rect(stick == "LeftJoystick" ? 20f : -140f, 20f, 120f, 120f);
					joystick.AddComponent<Joystick>();
				}
				// The world's click handler, which no code creates: a click on an avatar, NPC or
				// item reaches its menu only through the mouse hooks it adds in OnEnable
				// (RadialMenuManager.cs:172-180, 213-217; MouseStateRelease.cs:202).
				new GameObject("RadialMenuManager").AddComponent<RadialMenuManager>();
				// The scene's own camera, which a task's arrow hangs its state check under
				// (ArrowManager.cs:71-73) and the reward sequence takes the culling mask of
				// (RewardSequenceObjectCamera.cs:130-135).
				new GameObject("Main Camera").AddComponent<Camera>();
				if (name == "Spring_Bay")
				{
					// The zone's minimap holder: the zone map hangs the loaded minimap under it as
					// map_home001 (ZoneMapUIManager.cs:501-505), the map its camera looks down on and
					// lays out its view by (ZoneMapCam.cs:99-112, 280).
					new GameObject("minimap_springtime");
				}
				if (name == "Home_Yard")
				{
					// The yard's ground, where the builder looks for the area under the player
					// (PlayerController.cs:1147, BuilderState.cs:66-77) and centres its camera.
					GameObject area = new GameObject("Yard Area");
					BoxCollider ground = area.AddComponent<BoxCollider>();
					// Its top is the ground the player stands on, so what stands on it is clicked, not it.
					ground.center = new Vector3(0f, -0.5f, 0f);
					ground.size = new Vector3(40f, 1f, 40f);
					ground.isTrigger = true;
					area.AddComponent<ObjectIdentifier>().objectType = ObjectIdentifier.ObjectType.yardMovable;
				}
				break;
		}
	}

	/// <summary>
	/// Models come from asset bundles that are not here: a blank one gets what its prefab carries
	/// and no code adds.
	/// </summary>
	static int sSpawnPoints;

	public static void BuildPrefab(GameObject prefab)
	{
		switch (prefab.name)
		{
			case "Player_Base":
				// The base body's animation script.
				prefab.AddComponent<CharacterAnimations>();
				// The model's animation under it, which the dressing room plays (USRefreshOutfitBtns.cs:159,
				// USSetDressAvatarMode.cs:14) and whose parent holds CharacterAnimations (MannequinAnimations.cs:55).
				new GameObject("Model").AddComponent<Animation>().transform.parent = prefab.transform;
				break;
			case "PlayerCamera":
				// LoadSharedPrefabsCommand.cs:21 loads the player camera rig under "_SHARED";
				// AWLoadingScreen.cs:404-430 activates its PlayerControllerCamera on
				// "PlayerCamera(Clone)", CameraController.cs:109-111 needs a Camera beside it, and
				// Camera.main (JoystickAndJoystickMobileController.cs:84, RadialMenuManager.cs:819)
				// is the camera tagged MainCamera.
				prefab.tag = "MainCamera";
				prefab.AddComponent<Camera>();
				prefab.AddComponent<CameraController>();
				prefab.AddComponent<PlayerControllerCamera>();
				// The camera that swings to an NPC whose task is asked for (RadialMenuManager.cs:856,
				// from NPCController.cs:2000), whose "AngleViewCameraEnd" opens the task's window; it
				// moves a transform of its own (AngleViewCamera.cs:242).
				new GameObject("AngleViewCamera").AddComponent<AngleViewCamera>().transform.parent = prefab.transform;
				break;
			case "RewardSequence_Package":
				// A reward sequence's stage: the camera that RewardSequenceManager.cs:365-381 takes
				// from its children, under the holder it finds by the name "Camera" and turns on, so
				// the camera itself is still off when the first camera step looks
				// (RewardSequenceObjectCamera.cs:121), behind the player and facing the NPC; and the
				// point its layout names where the player stands meanwhile, before the NPC and to
				// one side (RewardSequenceManager.cs:443-466).
				GameObject holder = new GameObject("Camera");
				holder.transform.parent = prefab.transform;
				holder.transform.localPosition = new Vector3(0f, 1.5f, 5f);
				holder.transform.localRotation = Quaternion.Euler(10f, 180f, 0f);
				new GameObject("RewardCamera").AddComponent<Camera>().transform.SetParent(holder.transform, false);
				GameObject spawn = new GameObject("PlayerSpawn");
				spawn.transform.parent = prefab.transform;
				spawn.transform.localPosition = new Vector3(1.5f, 0f, 1.5f);
				break;
			case "taskIcon":
				// The task icon over an NPC: the renderer whose texture region NPCController.cs:1338 picks.
				prefab.AddComponent<MeshRenderer>();
				break;
			case "Shells_Points":
				// A task's spawn point set: its children are the points (SpawnPointSet.cs:52-56), four
				// in a row, three and a half metres ahead of the zone's spawn and to its left, where
				// neither the player nor an NPC stands in the camera's way.
				prefab.transform.position = new Vector3(0f, 0f, 3.5f);
				for (int i = 1; i <= 3; i++)
				{
					GameObject point = new GameObject("Point");
					point.transform.parent = prefab.transform;
					point.transform.localPosition = new Vector3(-0.7f * i, 0f, 0f);
				}
				break;
			case "Shell":
			case "Pearl":
				// A task's pickup: the TaskActionItem that CollectItemsTaskAction.cs:172 finds and the
				// click trigger that collects it (LDSimpleTriggerForTask.cs:37-43), with a collider a
				// click hits; the trigger's script takes the collected item away (LDDestroy.cs:24-37).
				// The pearl's trigger waits for its microgame's win (TaskActionItem.cs:323-335).
				Takeable(prefab, 0.4f, "collected");
				prefab.AddComponent<TaskActionItem>();
				LDSimpleTriggerForTask pick = prefab.AddComponent<LDSimpleTriggerForTask>();
				pick.eventType = LDSimpleTrigger.EventType.OnClick;
				pick.addCollectableItem = true;
				pick.triggerActive = prefab.name == "Shell";
				pick.ldScriptList.Add("collected");
				break;
			case "Eggs_Points":
				// The egg hunt's spawn point set (its quest's Item Set, LoadSpawnItems.cs:317-337): its
				// children are the points (SpawnItemSet.cs:224-230), the blank model's part and two
				// more, in a line ahead of the zone's spawn and to its left, short of Mo, the shells
				// and Bud, so that none of them stands in the camera's way to an egg nor an egg in
				// its way to them.
				for (int i = 0; i < 3; i++)
				{
					Transform point = i == 0 ? prefab.transform.GetChild(0) : new GameObject("Point").transform;
					point.parent = prefab.transform;
					point.localPosition = new Vector3(-0.5f - 0.45f * i, 0f, 1f + 0.45f * i);
				}
				break;
			case "Egg":
				// An egg of the hunt: a click on its collider (LDSimpleTrigger.cs:232-262) counts it for
				// the world event (LDItemBehaviour.cs:253-268) and takes it away (LDDestroy.cs:24-37).
				Takeable(prefab, 0.3f, "taken");
				LDItemBehaviour count = prefab.AddComponent<LDItemBehaviour>();
				count.behaviourType = LDItemBehaviour.BehaviourType.WorldEventCollection;
				count.scriptName = "count";
				LDSimpleTrigger egg = prefab.AddComponent<LDSimpleTrigger>();
				egg.eventType = LDSimpleTrigger.EventType.OnClick;
				egg.triggerActive = true;
				egg.ldScriptList.Add("count");
				egg.ldScriptList.Add("taken");
				break;
			case "House":
				// The house's door: House.SetDoorTrigger (House.cs:267-270) points its LoadMazeScene
				// at the interior; a click on its collider reaches it (MouseInteractionObject.cs:27-44).
				GameObject door = new GameObject("Door");
				door.transform.parent = prefab.transform;
				door.transform.localPosition = new Vector3(0f, 0.5f, -1f);
				door.AddComponent<BoxCollider>().isTrigger = true;
				door.AddComponent<LoadMazeScene>();
				break;
			case "Front_Door":
				// The interior's way out: a LoadMazeScene back to the yard (LoadMazeScene.cs:141-160).
				prefab.AddComponent<BoxCollider>().isTrigger = true;
				prefab.AddComponent<LoadMazeScene>().scene = LoadMazeScene.SceneName.Yard;
				break;
			case "Voting_Sign":
				// VotingItem finds its icons, counter and the two triggers by name (votingItem.cs:18-38);
				// a click on the sign runs the trigger's scripts, the vote (LDSimpleTrigger.cs:232-262).
				foreach (string icon in new string[] { "votingIcon", "taskIcon" }) new GameObject(icon).transform.parent = prefab.transform;
				prefab.AddComponent<BoxCollider>().isTrigger = true;
				prefab.AddComponent<CounterUpdater>();
				prefab.AddComponent<VotingItem>().scriptName = "vote";
				LDSimpleTrigger click = prefab.AddComponent<LDSimpleTrigger>();
				click.scriptName = "triggeringScript";
				click.eventType = LDSimpleTrigger.EventType.OnClick;
				click.ldScriptList.Add("vote");
				prefab.AddComponent<LDSimpleTrigger>().scriptName = "externalTriggerList";
				break;
			case "Nix_Blue":
				// A zone's wandering nix (NixConfig.txt): the animation NixController plays on its root
				// (NixController.cs:86-87) and the collider a click hits (NixController.cs:258-261).
				prefab.AddComponent<Animation>();
				prefab.AddComponent<BoxCollider>().isTrigger = true;
				break;
			case "NixSpawnpoints":
				// A zone's nix places (ZoneLoader.cs:70): each child is a kind of place and its children
				// the points (NixManager.cs:203-229); the model's one part gets two, ahead of the
				// zone's spawn, within the 30 m a nix answers a click at, and to the right of the
				// NPCs, Bud and the task's pickups, so that a nix stands in no click's way to them.
				foreach (float x in new float[] { 4f, 5f })
				{
					GameObject point = new GameObject("Point");
					point.transform.parent = prefab.transform.GetChild(0);
					point.transform.localPosition = new Vector3(x, 0f, x - 1f);
				}
				break;
			default:
				// A zone NPC's model: the capsule that NPCsDownloader.cs:482 puts the NPCController on
				// and a click hits (RadialMenuManager.cs:519).
				if (prefab.name.StartsWith("NPC_")) prefab.AddComponent<CapsuleCollider>();
				// An NPC's spawn point: the place NPCsDownloader.cs:459 stands the NPC at, two metres in
				// front of the zone's spawn and two to one side, the next to the other side: within the
				// 4 m that NPCController.cs:736 makes an NPC clickable at.
				if (prefab.name.StartsWith("SpawnPoint_")) prefab.transform.position = new Vector3(2f - 4f * (sSpawnPoints++ % 2), 0f, 2f);
				break;
		}
	}

	static readonly Queue<Action> sInput = new Queue<Action>();

	/// <summary>True while a typed line is still being handed to the game, a step a frame.</summary>
	public static bool Typing { get { return sInput.Count > 0; } }

	/// <summary>
	/// Takes a console line: one of the commands below, or else a line to type (its text, a Tab
	/// or Backspace press for each tab or backspace in it, then Enter). Each step goes to its own
	/// frame, as a person's hands would.
	///   click NAME | click A/B       clicks the widget (B inside A)
	///   click-object NAME            the mouse to the world object's screen point, and a click
	///   drag NAME to NAME            press on a widget or object, move over some frames, release
	///   key NAME                     one press of a KeyCode (F2, Escape, Backspace ...)
	///   hold NAME SECONDS            a key held
	///   stick left|right X Y SECONDS a touch held on that joystick, pushed by X, Y (-1..1)
	///   click-gui TEXT               presses the IMGUI button of that text
	/// </summary>
	public static void TypeLine(string line)
	{
		string[] words = line.Split(' ');
		string rest = line.IndexOf(' ') > 0 ? line.Substring(line.IndexOf(' ') + 1) : string.Empty;
		float seconds;
		switch (words[0])
		{
			case "click":
				sInput.Enqueue(delegate() { Click(rest); });
				return;
			case "click-object":
				// The mouse comes over the object a frame before it presses, as a hand's would.
				Vector3? target = null;
				sInput.Enqueue(delegate()
				{
					target = WorldPoint(rest);
					if (target != null) Input.SetMousePosition(target.Value);
				});
				sInput.Enqueue(delegate() { ClickAt(target); });
				return;
			case "click-gui":
				sInput.Enqueue(delegate() { ClickAt(GuiPoint(rest)); });
				return;
			case "drag":
				int to = rest.IndexOf(" to ");
				if (to > 0)
				{
					Drag(rest.Substring(0, to), rest.Substring(to + 4));
					return;
				}
				break;
			case "key":
				KeyCode key;
				if (Enum.TryParse(rest, true, out key))
				{
					sInput.Enqueue(delegate() { Input.PressKey(key); });
					return;
				}
				break;
			case "hold":
				KeyCode held;
				if (words.Length == 3 && Enum.TryParse(words[1], true, out held) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				{
					sInput.Enqueue(delegate() { Input.SetKey(held, true); });
					Wait(seconds);
					sInput.Enqueue(delegate() { Input.SetKey(held, false); });
					return;
				}
				break;
			case "stick":
				float x, y;
				if (words.Length == 5 && (words[1] == "left" || words[1] == "right") &&
					float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
					float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y) &&
					float.TryParse(words[4], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				{
					Stick(words[1] == "left" ? "LeftJoystick" : "RightJoystick", x, y, seconds);
					return;
				}
				break;
		}
		// Runs of text typed, with a Tab and a Backspace (or DEL) pressed as a key between them.
		int from = 0;
		for (int i = 0; i <= line.Length; i++)
		{
			if (i < line.Length && line[i] != '\t' && line[i] != '\b' && line[i] != '\x7f') continue;
			string part = line.Substring(from, i - from);
			if (part.Length > 0) sInput.Enqueue(delegate() { Input.FeedText(part); });
			// Typed keys go down one a frame: the next step waits until they are all in.
			for (int wait = 0; wait <= part.Length; wait++) sInput.Enqueue(delegate() { });
			if (i < line.Length)
			{
				KeyCode pressed = line[i] == '\t' ? KeyCode.Tab : KeyCode.Backspace;
				sInput.Enqueue(delegate() { Input.PressKey(pressed); });
				sInput.Enqueue(delegate() { });
			}
			from = i + 1;
		}
		sInput.Enqueue(delegate() { Input.PressKey(KeyCode.Return); });
	}

	static void Wait(float seconds)
	{
		for (int i = (int)(seconds / PlayerLoop.FrameDelta); i > 0; i--) sInput.Enqueue(delegate() { });
	}

	/// <summary>Moves the mouse to the middle of the named widget (or of B inside A for "A/B") and clicks it.</summary>
	public static bool Click(string name)
	{
		return ClickAt(WidgetPoint(name));
	}

	static bool ClickAt(Vector3? point)
	{
		if (point == null) return false;
		Input.SetMousePosition(point.Value);
		Input.ClickMouse(0);
		return true;
	}

	/// <summary>The middle of the named widget, in the mouse's screen space (y from the bottom).</summary>
	static Vector3? WidgetPoint(string name)
	{
		UIWidget widget = UIManager.Instance != null ? UIManager.Instance.root.FindWidget(name) : null;
		int slash = name.IndexOf('/');
		if (widget == null && slash > 0 && UIManager.Instance != null)
		{
			UIWidget outer = UIManager.Instance.root.FindWidget(name.Substring(0, slash));
			widget = outer != null ? outer.FindWidget(name.Substring(slash + 1)) : null;
		}
		if (widget == null)
		{
			Debug.LogWarning("Host: no widget " + name + " on the screen");
			return null;
		}
		Vector2 centre = widget.region.rect.center * UIManager.Instance.resolutionScale;
		// The UI counts y from the top of the screen, the mouse from the bottom.
		return new Vector3(centre.x, Screen.height - centre.y, 0f);
	}

	/// <summary>
	/// A pickup's trigger collider of that size, which a click hits, and the LDDestroy that the named
	/// script of its click trigger runs to take it away at once (LDDestroy.cs:24-37).
	/// </summary>
	static void Takeable(GameObject prefab, float size, string script)
	{
		BoxCollider box = prefab.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(size, size, size);
		LDDestroy gone = prefab.AddComponent<LDDestroy>();
		gone.scriptName = script;
		gone.fadeTime = 0f;
	}

	/// <summary>Where the main camera shows the named world object, or the first with a collider whose name starts so (the middle of its collider, else its position).</summary>
	static Vector3? WorldPoint(string name)
	{
		GameObject go = GameObject.Find(name);
		// Clones carry their prefab's name and more: the first clickable one whose name starts so.
		foreach (Collider c in go == null ? UnityEngine.Object.FindObjectsOfType<Collider>() : new Collider[0])
		{
			if (c.gameObject.name.StartsWith(name))
			{
				go = c.gameObject;
				break;
			}
		}
		// The zone map's camera takes over from the main one while the map is open (ZoneMap.cs:184).
		Camera camera = Camera.main != null ? Camera.main : CameraManager.Instance.activeCamera;
		if (go == null || camera == null)
		{
			Debug.LogWarning(go == null ? "Host: no object " + name + " in the world" : "Host: no main camera");
			return null;
		}
		Collider collider = go.GetComponentInChildren<Collider>();
		Vector3 point = camera.WorldToScreenPoint(collider != null ? collider.bounds.center : go.transform.position);
		if (point.z <= 0f)
		{
			Debug.LogWarning("Host: " + name + " is behind the camera");
			return null;
		}
		return new Vector3(point.x, point.y, 0f);
	}

	/// <summary>The middle of the IMGUI button of that text drawn in the last frame.</summary>
	static Vector3? GuiPoint(string text)
	{
		foreach (GUI.Drawn drawn in GUI.drawn)
		{
			if (!IsGuiButton(drawn) || GuiText(drawn) != text) continue;
			return new Vector3(drawn.rect.center.x, Screen.height - drawn.rect.center.y, 0f);
		}
		Debug.LogWarning("Host: no GUI button " + text + " on the screen");
		return null;
	}

	static bool IsGuiButton(GUI.Drawn drawn)
	{
		return drawn.kind == "Button" || drawn.kind == "RepeatButton" || drawn.kind == "Toggle";
	}

	// A toggle's record starts with its state ("[x] ").
	static string GuiText(GUI.Drawn drawn)
	{
		return drawn.kind == "Toggle" && drawn.text.Length >= 4 ? drawn.text.Substring(4) : drawn.text;
	}

	/// <summary>Presses on a widget or world object, moves to the other over some frames, and lets go.</summary>
	static void Drag(string from, string to)
	{
		Vector3? start = null, end = null;
		sInput.Enqueue(delegate()
		{
			start = WidgetOrWorldPoint(from);
			end = WidgetOrWorldPoint(to);
			if (start == null || end == null) return;
			Input.SetMousePosition(start.Value);
			Input.SetMouseButton(0, true);
		});
		const int steps = 10;
		for (int i = 1; i <= steps; i++)
		{
			float t = i / (float)steps;
			sInput.Enqueue(delegate()
			{
				if (start != null && end != null) Input.SetMousePosition(Vector3.Lerp(start.Value, end.Value, t));
			});
		}
		sInput.Enqueue(delegate() { Input.SetMouseButton(0, false); });
	}

	static Vector3? WidgetOrWorldPoint(string name)
	{
		if (UIManager.Instance != null && (UIManager.Instance.root.FindWidget(name) != null || name.IndexOf('/') > 0)) return WidgetPoint(name);
		return WorldPoint(name);
	}

	/// <summary>A thumb lands on the joystick's graphic, pushes it by x, y of its half size, holds it for the seconds and lifts.</summary>
	static void Stick(string name, float x, float y, float seconds)
	{
		const int finger = 1;
		Vector2 centre = Vector2.zero, half = Vector2.zero;
		Vector3 start = Vector3.zero;
		sInput.Enqueue(delegate()
		{
			GameObject stick = GameObject.Find(name);
			GUITexture graphic = stick != null ? stick.GetComponent<GUITexture>() : null;
			if (graphic == null)
			{
				Debug.LogWarning("Host: no " + name + " on the screen");
				return;
			}
			Rect inset = graphic.pixelInset;
			centre = new Vector2(stick.transform.position.x * Screen.width, stick.transform.position.y * Screen.height) + inset.center;
			half = new Vector2(inset.width * 0.5f, inset.height * 0.5f);
			Input.SetTouch(finger, centre);
			if (PlayerController.Instance != null) start = PlayerController.Instance.transform.position;
		});
		sInput.Enqueue(delegate() { Input.SetTouch(finger, centre + new Vector2(x * half.x, y * half.y)); });
		Wait(seconds);
		sInput.Enqueue(delegate()
		{
			Input.EndTouch(finger);
			// The player sees the avatar move; the console says where it went.
			Transform player = PlayerController.Instance != null ? PlayerController.Instance.transform : null;
			if (player != null) Debug.Log("Host: " + player.name + " from " + start + " to " + player.position + ", facing " + Mathf.RoundToInt(player.eulerAngles.y) + " degrees");
		});
	}

	/// <summary>Runs one frame, after the next queued input step.</summary>
	public static void Step()
	{
		if (sInput.Count > 0) sInput.Dequeue()();
		PlayerLoop.Frame();
	}

	/// <summary>The text of the visible widgets, one a line, in drawing order, then the open message's, then the IMGUI's.</summary>
	public static string ScreenText()
	{
		StringBuilder text = new StringBuilder();
		if (UIManager.Instance != null && UIManager.Instance.root != null) AppendText(UIManager.Instance.root, text);
		// A message window's text widgets fill from events that no layout script here takes up.
		MessageDialog message = MessageDialogManager.Instance != null ? MessageDialogManager.Instance.GetCurrentMessage() : null;
		if (message != null) text.Append(message.GetMessage()).Append('\n');
		// What OnGUI drew: its text, and its buttons as <TEXT> (click-gui TEXT presses one).
		foreach (GUI.Drawn drawn in GUI.drawn)
		{
			if (string.IsNullOrEmpty(drawn.text) || drawn.kind == "Texture") continue;
			if (IsGuiButton(drawn)) text.Append('<').Append(GuiText(drawn)).Append(">\n");
			else text.Append(drawn.text).Append('\n');
		}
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
