// Host, the engine player's part: points the engine stand-in at Assets/Resources, builds each scene the game loads by name as the GameObjects and components its scripts look up, and runs frames with the player's hands (the console's commands).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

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
		Resources.BlankSize = BlankPictureSize;
		Application.LoadLevel(FirstScene);
	}

	/// <summary>
	/// A missing picture's size, where a layout gives it one: the pictures that Mo's puzzles cut
	/// into tiles fill the 400 x 400 Placement of their layouts (JigsawPuzzle_Layout.txt,
	/// SwapPuzzle_Layout.txt); the doodle box's picture has a cell a pixel (PuzzleDoodleBox.cs:55-63).
	/// </summary>
	static Vector2 BlankPictureSize(string name)
	{
		return name == "Painting" || name == "Sundial" || name == "Mosaic" ? new Vector2(400f, 400f) : new Vector2(2f, 2f);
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
				// The analytics plug-in, whose tracker takes the game's hits from the login on
				// (BIManager.cs:38-44), with the settings GameSettings.cs:268-276 gives it.
				config.AddComponent<Analytics>();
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
				// The car game's trigger, the zone's other game, beside it to the left: to the right it
				// would stand behind the HUD's Announcements on the screen.
				GameObject car = new GameObject("Car Game Trigger");
				car.transform.parent = stage.transform;
				car.transform.localPosition = new Vector3(-0.6f, 1.5f, 0.7f);
				car.AddComponent<MeshRenderer>();
				car.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
				car.AddComponent<StartMiniGameTrigger>().gameName = "Driving";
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
				GameObject dressingCamera = new GameObject("DressingCamera");
				dressingCamera.AddComponent<Camera>().transform.parent = dressView.transform;
				// The room's view of the mannequin: the camera a press on it goes through
				// (JoystickAndJoystickMobileController.cs:84), in front of it and turned to it.
				dressingCamera.tag = "MainCamera";
				dressingCamera.transform.localPosition = new Vector3(0f, 1f, 2.5f);
				dressingCamera.transform.localRotation = Quaternion.Euler(10f, 180f, 0f);
				new GameObject("Mannequin").transform.parent = dressView.transform;
				break;
			default:
				if (name.StartsWith("scene_"))
				{
					// A mini-game's scene (scene_angrynix, scene_cargame, ... Task.cs:1111-1165):
					// only the framework's root and camera (MiniGameManager.cs:531, 584-593); the
					// game's own objects are bundle content.
					GameObject miniGame = new GameObject("_MiniGame");
					GameObject miniGameCamera = new GameObject("_MiniGameCamera");
					miniGameCamera.AddComponent<Camera>().transform.parent = miniGame.transform;
					// The game's view, the camera a press on the world goes through (JoystickAndJoystickMobileController.cs:84).
					miniGameCamera.tag = "MainCamera";
					// The game's music, whose sounds the game plays (BaseMiniGameUI.cs:242): it takes over
					// from the zone's while the game's root stands (MusicController.cs:148, 282).
					Music(MusicController.BGMTheme.MiniGame).transform.parent = miniGame.transform;
					// The car game's clock, which CarGameMiniGame.cs:56 reaches through its Instance.
					if (name == "scene_cargame") miniGame.AddComponent<CarTimerGameController>();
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
					Joystick control = joystick.AddComponent<Joystick>();
					if (stick == "RightJoystick")
					{
						// A touch pad: the avatar turns a degree for each pixel the thumb moves
						// (JoystickAndJoystickMobileController.cs:104-108, Joystick.cs:252-256) over its
						// graphic, the pad's touch zone (Joystick.cs:84-89).
						control.touchPad = true;
						joystick.GetComponent<GUITexture>().texture = new Texture2D(2, 2);
					}
				}
				// The world's click handler, which no code creates: a click on an avatar, NPC or
				// item reaches its menu only through the mouse hooks it adds in OnEnable
				// (RadialMenuManager.cs:172-180, 213-217; MouseStateRelease.cs:202).
				new GameObject("RadialMenuManager").AddComponent<RadialMenuManager>();
				// The scene's own camera, which a task's arrow hangs its state check under
				// (ArrowManager.cs:71-73) and the reward sequence takes the culling mask of
				// (RewardSequenceObjectCamera.cs:130-135), in the rig whose child a nix over a
				// microgame gets its camera as (NixManager.cs:512).
				new GameObject("Main Camera").AddComponent<Camera>().transform.parent = new GameObject("Main Camera Rig").transform;
				// The zone's music, which SoundManager.GetActiveMusicController finds by type for the
				// sounds of games and microgames (SoundManager.cs:952-969, MicroGameBehaviour.cs:344).
				Music(name == "Spring_Bay" ? MusicController.BGMTheme.SpringZone : MusicController.BGMTheme.Home);
				if (name == "Spring_Bay")
				{
					// The zone's minimap holder: the zone map hangs the loaded minimap under it as
					// map_home001 (ZoneMapUIManager.cs:501-505), the map its camera looks down on and
					// lays out its view by (ZoneMapCam.cs:99-112, 280).
					new GameObject("minimap_springtime");
					// The prize wheel's stand: a click on its trigger runs the wheel's LDItemBehaviour
					// (LDSimpleTrigger.cs:232-262, LDItemBehaviour.cs:248-250), which zooms to the
					// stand's CameraPosition (WheelGameUIManager.cs:85-95). Ahead on the right, where on
					// the screen it stands above Sandy and Skye and below the message centre's pop-up.
					GameObject stand = new GameObject("Wheel Stand");
					stand.transform.position = new Vector3(3f, 1.6f, 6f);
					// The camera's place, in front of the wheel, looking at it.
					Transform view = new GameObject("CameraPosition").transform;
					view.parent = stand.transform;
					view.localPosition = new Vector3(0f, 0f, -2.5f);
					GameObject wheel = new GameObject("Wheel Trigger");
					wheel.transform.parent = stand.transform;
					wheel.transform.localPosition = Vector3.zero;
					wheel.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
					LDItemBehaviour spin = wheel.AddComponent<LDItemBehaviour>();
					spin.behaviourType = LDItemBehaviour.BehaviourType.WheelGame;
					spin.scriptName = "spin";
					ClickTrigger(wheel, "spin");
					// The wheel, which turns on the spin and says the slot it stops on (WheelGameUIManager.cs:431,
					// WheelSpinner.cs:17-70).
					new GameObject("Wheel").AddComponent<WheelSpinner>().transform.parent = stand.transform;
				}
				if (name.EndsWith("_Instance"))
				{
					// A team quest's instance, which the shared player camera does not follow into:
					// its own rig, which the loading screen hands to the camera controller
					// (AWLoadingScreen.cs:404-430), the camera a press on the world goes through
					// (JoystickAndJoystickMobileController.cs:84).
					GameObject rig = new GameObject("Player Camera");
					rig.tag = "MainCamera";
					rig.AddComponent<Camera>();
					rig.AddComponent<CameraController>();
					rig.AddComponent<PlayerControllerCamera>();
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
	/// A scene's music controller; its music is art that is not here, so it plays a blank clip, named
	/// as music is (SoundManager.cs:128; with none it logs that it has none every frame,
	/// MusicController.cs:728).
	/// </summary>
	static MusicController Music(MusicController.BGMTheme theme)
	{
		MusicController music = new GameObject("MusicController").AddComponent<MusicController>();
		music.BGMtheme = theme;
		AudioClip clip = new AudioClip();
		clip.name = "BGM_" + theme;
		music.backgroundAudioClips.Add(clip);
		return music;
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
			case "Mo_Points":
				// Mo's task's spawn point set: a point for each of its twelve pickups (the blank model's
				// part and eleven more), in two rows ahead of the zone's spawn and to the right, short
				// of Sandy and the nix's places.
				prefab.transform.position = new Vector3(0.1f, 0f, 4.5f);
				for (int i = 0; i < 12; i++)
				{
					Transform point = i == 0 ? prefab.transform.GetChild(0) : new GameObject("Point").transform;
					point.parent = prefab.transform;
					point.localPosition = new Vector3(0.5f * (i % 6), 0.7f * (i / 6), 1f * (i / 6));
				}
				break;
			case "Shell":
			case "Pearl":
			// Mo's task's pickups, each won in its microgame (World/Quest_Mo.txt).
			case "Rake":
			case "Starchart":
			case "Basket":
			case "Acorn":
			case "FruitBowl":
			case "Flowerpot":
			case "Mirror":
			case "Painting":
			case "Sundial":
			case "Mosaic":
			case "Toybox":
			case "Windmill":
				// A task's pickup: the TaskActionItem that CollectItemsTaskAction.cs:172 finds and the
				// click trigger that collects it (LDSimpleTriggerForTask.cs:37-43), with a collider a
				// click hits; the trigger's script takes the collected item away (LDDestroy.cs:24-37).
				// A microgame's pickup's trigger waits for its win (TaskActionItem.cs:323-335).
				Takeable(prefab, 0.4f, "collected");
				prefab.AddComponent<TaskActionItem>();
				LDSimpleTriggerForTask pick = prefab.AddComponent<LDSimpleTriggerForTask>();
				pick.eventType = LDSimpleTrigger.EventType.OnClick;
				pick.addCollectableItem = true;
				pick.triggerActive = prefab.name == "Shell";
				pick.ldScriptList.Add("collected");
				break;
			case "SpawnPoint_Skye":
				// The mini-game tasks' NPC: to the right of the zone's spawn, out of the view ahead, whose
				// NPCs, pickups and triggers leave her no place clear on the screen (a turn to the right
				// shows her), within the 4 m that NPCController.cs:736 makes an NPC clickable at.
				prefab.transform.position = new Vector3(3.8f, 0f, -0.5f);
				break;
			case "Eggs_Points":
				// The egg hunt's spawn point set (its quest's Item Set, LoadSpawnItems.cs:317-337): its
				// children are the points (SpawnItemSet.cs:224-230), the blank model's part and two
				// more, in a line ahead of the zone's spawn and to its left, short of Mo, the shells
				// and Bud, so that none of them stands in the camera's way to an egg nor an egg in
				// its way to them, nor Mo behind an egg (a click on it would reach him too).
				for (int i = 0; i < 3; i++)
				{
					Transform point = i == 0 ? prefab.transform.GetChild(0) : new GameObject("Point").transform;
					point.parent = prefab.transform;
					point.localPosition = new Vector3(-0.5f - 0.3f * i, 0f, 1f + 0.28f * i);
				}
				break;
			case "Egg":
				// An egg of the hunt: a click on its collider (LDSimpleTrigger.cs:232-262) counts it for
				// the world event (LDItemBehaviour.cs:253-268) and takes it away (LDDestroy.cs:24-37).
				Takeable(prefab, 0.3f, "taken");
				LDItemBehaviour count = prefab.AddComponent<LDItemBehaviour>();
				count.behaviourType = LDItemBehaviour.BehaviourType.WorldEventCollection;
				count.scriptName = "count";
				ClickTrigger(prefab, "count", "taken");
				break;
			case "Bench":
			case "Planter":
			case "Armchair":
				// The yard and house items the dock places (YardItems.cs:39-64).
				Placeable(prefab, new Vector3(1.2f, 0.6f, 0.5f));
				break;
			case "House":
				Footprint(prefab, new Vector3(3f, 0.1f, 2f));
				// The house's door: House.SetDoorTrigger (House.cs:267-270) points its LoadMazeScene
				// at the interior; a click on its collider reaches it (MouseInteractionObject.cs:27-44).
				GameObject door = new GameObject("Door");
				door.transform.parent = prefab.transform;
				door.transform.localPosition = new Vector3(0f, 0.5f, -1f);
				door.AddComponent<BoxCollider>().isTrigger = true;
				door.AddComponent<LoadMazeScene>();
				break;
			case "Home_Room":
				// The house's room, which the interior theme's asset package brings into the maze
				// (LoadMazeCommand.cs:290-313): a maze piece (:320-333, DecorationCamera.cs:274) whose
				// floor is the area under the player that the builder edits in and its camera looks
				// at (BuilderState.cs:60-80).
				prefab.AddComponent<BuilderPiece>();
				GameObject floor = new GameObject("Floor");
				floor.transform.parent = prefab.transform;
				BoxCollider boards = floor.AddComponent<BoxCollider>();
				boards.center = new Vector3(0f, -0.5f, 0f);
				boards.size = new Vector3(10f, 1f, 10f);
				boards.isTrigger = true;
				floor.AddComponent<ObjectIdentifier>().objectType = ObjectIdentifier.ObjectType.yardMovable;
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
				Placeable(prefab, new Vector3(0.8f, 0.6f, 0.3f)).isTrigger = true;
				// The counter shows the votes on six digits it finds by name, each a renderer whose
				// texture it slides to the digit (CounterUpdater.cs:29-63, 119).
				for (int digit = 1; digit <= 6; digit++) new GameObject("Digit0" + digit).AddComponent<MeshRenderer>().transform.parent = prefab.transform;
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
			case "GameNix_Blue":
			case "GameNix_Green":
				// A nix over a microgame (NixConfig.txt): the animation on its root and on the model
				// under "theNix" that GameNixController.cs:61-71 plays; without them it never acts nor goes.
				prefab.AddComponent<Animation>();
				GameObject theNix = new GameObject("theNix");
				theNix.transform.parent = prefab.transform;
				prefab.transform.GetChild(0).parent = theNix.transform;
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
			case "NPC_Sandy":
				// Her model as the default below makes it, with the controller NPCsDownloader.cs:477 takes
				// from it, and the store object whose click trigger runs her store through that controller
				// (LDNPCStoreObject.cs:12-18): over her head, which she turns under, so that on the screen
				// it stays clear of what else is clicked in the zone and between the HUD's buttons.
				prefab.AddComponent<CapsuleCollider>();
				GameObject stall = new GameObject("Sandy Store");
				stall.transform.parent = prefab.transform;
				stall.transform.localPosition = new Vector3(0f, 1.75f, 0f);
				BoxCollider counter = stall.AddComponent<BoxCollider>();
				counter.isTrigger = true;
				counter.size = new Vector3(0.6f, 0.2f, 0.6f);
				LDNPCStoreObject store = stall.AddComponent<LDNPCStoreObject>();
				store.scriptName = "store";
				store.controller = prefab.AddComponent<NPCController>();
				ClickTrigger(stall, "store");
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
	///   scroll N                     the mouse wheel turned by N notches (up: N > 0)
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
				// The mouse comes over the widget and settles on it before it presses, as a hand's
				// would: a game may act on the widget it saw hovered (SequenceSwapGame.cs:48-54), or put
				// a picture over it that the settling move finds (the rotating puzzle's highlight,
				// PuzzleRotate.cs:368-376).
				Vector3? over = null;
				sInput.Enqueue(delegate()
				{
					over = WidgetPoint(rest);
					if (over != null) Input.SetMousePosition(over.Value + Vector3.right);
				});
				sInput.Enqueue(delegate()
				{
					if (over != null) Input.SetMousePosition(over.Value);
				});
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
			case "scroll":
				float notches;
				if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out notches))
				{
					Scroll(notches);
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
			// Typed keys go down one a frame: the next step waits until they are all in (Step).
			if (part.Length > 0) sInput.Enqueue(delegate() { Input.FeedText(part); });
			if (i < line.Length)
			{
				KeyCode pressed = line[i] == '\t' ? KeyCode.Tab : KeyCode.Backspace;
				sInput.Enqueue(delegate() { Input.PressKey(pressed); });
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

	/// <summary>
	/// The middle of the named widget, or with NAME@X,Y the point X, Y to the right and down from its
	/// top left, in the mouse's screen space (y from the bottom).
	/// </summary>
	static Vector3? WidgetPoint(string name)
	{
		int at = name.LastIndexOf('@');
		string[] offset = at > 0 ? name.Substring(at + 1).Split(',') : null;
		name = at > 0 ? name.Substring(0, at) : name;
		UIWidget widget = UIManager.Instance != null ? OnScreen(UIManager.Instance.root, name) : null;
		int slash = name.IndexOf('/');
		if (widget == null && slash > 0 && UIManager.Instance != null)
		{
			UIWidget outer = OnScreen(UIManager.Instance.root, name.Substring(0, slash));
			widget = outer != null ? OnScreen(outer, name.Substring(slash + 1)) : null;
		}
		if (widget == null)
		{
			Debug.LogWarning("Host: no widget " + name + " on the screen");
			return null;
		}
		Vector2 centre = (offset != null ? widget.region.rect.min + new Vector2(float.Parse(offset[0], CultureInfo.InvariantCulture), float.Parse(offset[1], CultureInfo.InvariantCulture)) : widget.region.rect.center) * UIManager.Instance.resolutionScale;
		// The UI counts y from the top of the screen, the mouse from the bottom.
		return new Vector3(centre.x, Screen.height - centre.y, 0f);
	}

	/// <summary>The widget of that name that shows (it and its parents visible), else the first of that name.</summary>
	static UIWidget OnScreen(UIWidget root, string name)
	{
		UIWidget shown = Shown(root, name);
		return shown != null ? shown : root.FindWidget(name);
	}

	static UIWidget Shown(UIWidget widget, string name)
	{
		if (!widget.visible) return null;
		if (widget.name == name) return widget;
		// The last children are drawn on top, as FindWidget looks.
		for (int i = widget.children == null ? 0 : widget.children.Count; i > 0; i--)
		{
			UIWidget found = Shown(widget.children[i - 1], name);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>A click trigger that runs the named scripts in their order (LDSimpleTrigger.cs:232-262).</summary>
	static void ClickTrigger(GameObject target, params string[] scripts)
	{
		LDSimpleTrigger click = target.AddComponent<LDSimpleTrigger>();
		click.eventType = LDSimpleTrigger.EventType.OnClick;
		click.triggerActive = true;
		click.ldScriptList.AddRange(scripts);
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

	/// <summary>
	/// A yard or house item's model: the collider that a click and the builder's casts hit
	/// (MouseStateClick.cs:44-50, MouseStateDrag.cs:34), around its FOOTPRINT.
	/// </summary>
	static BoxCollider Placeable(GameObject prefab, Vector3 size)
	{
		BoxCollider box = prefab.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, size.y * 0.5f, 0f);
		box.size = size;
		Footprint(prefab, new Vector3(size.x * 0.9f, 0.1f, size.z * 0.9f));
		return box;
	}

	/// <summary>
	/// The FOOTPRINT child whose box is an item's ground plan: the builder measures the item's place
	/// and what it stands on by it (CollisionDetectionItem.cs:64-81, FootPrint.cs:224-231), and
	/// other items' footprints collide with it.
	/// </summary>
	static void Footprint(GameObject prefab, Vector3 size)
	{
		GameObject footprint = new GameObject("FOOTPRINT");
		footprint.transform.parent = prefab.transform;
		BoxCollider plan = footprint.AddComponent<BoxCollider>();
		plan.center = new Vector3(0f, size.y * 0.5f, 0f);
		plan.size = size;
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
		// Beside the view (the camera turned the player to another NPC): a press there reaches no
		// object that the game asks the mouse for (Mouse.cs:99), until the player turns or steps.
		if (point.x < 0f || point.y < 0f || point.x > Screen.width || point.y > Screen.height) Debug.LogWarning("Host: " + name + " is out of the view");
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
		// The mouse comes over the start a frame before it presses, as a click's does.
		sInput.Enqueue(delegate()
		{
			start = WidgetOrWorldPoint(from);
			end = WidgetOrWorldPoint(to);
			if (start != null && end != null) Input.SetMousePosition(start.Value);
		});
		sInput.Enqueue(delegate()
		{
			if (start != null && end != null) Input.SetMouseButton(0, true);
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
		if (UIManager.Instance != null && (UIManager.Instance.root.FindWidget(name) != null || name.IndexOf('/') > 0 || name.IndexOf('@') > 0)) return WidgetPoint(name);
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

	/// <summary>The mouse wheel turned by the notches; a second later the console says how far the camera then is from the player.</summary>
	static void Scroll(float notches)
	{
		float before = 0f;
		sInput.Enqueue(delegate()
		{
			before = CameraDistance();
			Input.SetScroll(notches);
		});
		Wait(1f);
		sInput.Enqueue(delegate() { Debug.Log("Host: the camera from " + before.ToString("0.0") + " to " + CameraDistance().ToString("0.0") + " m from the player"); });
	}

	static float CameraDistance()
	{
		Camera camera = CameraManager.Instance.activeCamera;
		return camera != null && PlayerController.Instance != null ? Vector3.Distance(camera.transform.position, PlayerController.Instance.transform.position) : 0f;
	}

	/// <summary>
	/// Runs one frame, after the next queued input step once the last one's keys and buttons are in:
	/// a click's release a frame after its press, before the next line's mouse moves it into a drag
	/// (Mouse.cs:172-173).
	/// </summary>
	public static void Step()
	{
		if (sInput.Count > 0 && !Input.KeysPending) sInput.Dequeue()();
		PlayerLoop.Frame();
	}

	/// <summary>The text of the visible widgets, one a line, in drawing order, then the open message's, then the IMGUI's.</summary>
	public static string ScreenText()
	{
		StringBuilder text = new StringBuilder();
		MicroGameBehaviour game = UnityEngine.Object.FindObjectOfType<MicroGameBehaviour>();
		if (UIManager.Instance != null && UIManager.Instance.root != null) AppendText(UIManager.Instance.root, text, game != null ? game.microgameWidget : null, false);
		// A message window's text widgets fill from events that no layout script here takes up.
		MessageDialog message = MessageDialogManager.Instance != null ? MessageDialogManager.Instance.GetCurrentMessage() : null;
		if (message != null) text.Append(message.GetMessage()).Append('\n');
		// What OnGUI drew: its text, its buttons as <TEXT> (click-gui TEXT presses one), and its
		// pictures as Texture [X,Y], where each is drawn (the tiles of Mo's mosaic).
		foreach (GUI.Drawn drawn in GUI.drawn)
		{
			if (drawn.kind == "Texture") text.Append("Texture [").Append(Mathf.RoundToInt(drawn.rect.x)).Append(',').Append(Mathf.RoundToInt(drawn.rect.y)).Append("]\n");
			if (string.IsNullOrEmpty(drawn.text) || drawn.kind == "Texture") continue;
			if (IsGuiButton(drawn)) text.Append('<').Append(GuiText(drawn)).Append(">\n");
			else text.Append(drawn.text).Append('\n');
		}
		return text.ToString();
	}

	/// <summary>
	/// A microgame's state is mostly in pictures: in its layout each shown picture prints like a
	/// button, by its parent's name and its own (as click takes it), with the face or texture it shows.
	/// </summary>
	static void AppendText(UIWidget widget, StringBuilder text, UIWidget game, bool inGame)
	{
		if (!widget.visible) return;
		inGame = inGame || (game != null && widget.name.StartsWith(game.name));
		UILabel label = widget as UILabel;
		UISubPicture sub = widget as UISubPicture;
		UIPicture picture = widget as UIPicture;
		if (label != null && !string.IsNullOrEmpty(label.text)) text.Append(label.text).Append('\n');
		else if (widget is UIButton) text.Append('[').Append(widget.name).Append("]\n");
		else if (inGame && (picture != null || sub != null) && !(widget is UIBitmapFont))
		{
			string shows = sub != null ? (sub.face != null ? sub.face.name : null) : (picture.texture != null ? picture.texture.name : null);
			// A turned picture (a rotating puzzle's tile) shows its turn too.
			UIPictureRotated turned = widget as UIPictureRotated;
			text.Append('[').Append(widget.parent.name).Append('/').Append(widget.name).Append(shows != null ? " " + shows : "").Append(turned != null && turned.rotation != 0f ? " turned " + Mathf.RoundToInt(turned.rotation) : "").Append("]\n");
		}
		if (widget.children == null) return;
		foreach (UIWidget child in widget.children) AppendText(child, text, game, inGame);
	}
}
