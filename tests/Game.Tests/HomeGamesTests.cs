using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Home and games as a user reaches them from the host, through the shipped layout files: the
/// QA tool behind its debugger gate, the home's builder, its voting sign and house, and a nix.
/// </summary>
public class HomeGamesTests : IDisposable
{
	private WorldBoot mBoot;

	public void Dispose()
	{
		Debugger.Instance.isEnabled = false;
		BuilderOptions.Instance.CleanUp();
		if (mBoot != null) mBoot.Dispose();
	}

	// QA and debug tools: F2 opens the QA tool only with the debugger on; its menus swap on their
	// buttons.
	[Fact]
	public void F2OpensTheQaToolOnlyWithTheDebuggerOnAndItsButtonsOpenTheMenus()
	{
		BootToLogin();
		Input.PressKey(KeyCode.F2);
		WorldBoot.RunUntil(() => false, 20);
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget QATool_Layout"));

		Debugger.Instance.isEnabled = true;
		Input.PressKey(KeyCode.F2);
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget QATool_Layout") != null, 100));
		Assert.Contains("Not logged in", GameHost.ScreenText());
		Assert.IsType<QAToolsMain>(QAToolsManager.Instance.activeTool);

		GameHost.TypeLine("click OpenQAPanel");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("root uiwidget QATool_QAMenu_Layout") != null, 100));
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget QATool_Layout"));
		GameHost.TypeLine("click MainMenu");
		Assert.True(WorldBoot.RunUntil(() => QAToolsManager.Instance.activeTool is QAToolsMain, 100));
		GameHost.TypeLine("click OpenJumpPanel");
		Assert.True(WorldBoot.RunUntil(() => QAToolsManager.Instance.activeTool is QAJumpToolsMenu, 100));
		GameHost.TypeLine("click ClosePanel");
		Assert.True(WorldBoot.RunUntil(() => QAToolsManager.Instance.activeTool == null, 100));
		Assert.Null(UIManager.Instance.root.FindWidget("root uiwidget QATool_JumpMenu_Layout"));
	}

	// QA and debug tools: the developer panel's OID convertor turns a dashed OID into its long form
	// and its DBID, and a DBID back into the dashed OID.
	[Fact]
	public void TheQaToolsOidConvertorTurnsADashedOidIntoItsLongFormAndDbidAndBack()
	{
		BootToLogin();
		Debugger.Instance.isEnabled = true;
		Input.PressKey(KeyCode.F2);
		Assert.True(WorldBoot.RunUntil(() => QAToolsManager.Instance.activeTool is QAToolsMain, 100));
		WorldBoot.Type("click OpenDevPanel");
		Assert.True(WorldBoot.RunUntil(() => QAToolsManager.Instance.activeTool is QADevToolsMenu, 100));
		WorldBoot.Type("click OpenOIDConvertor");
		Assert.True(WorldBoot.RunUntil(() => QAToolsManager.Instance.activeTool is QAOIDConvertor, 100));
		UIWidget panel = UIManager.Instance.root.FindWidget("root uiwidget QATool_OIDConvertor");

		// Class 4, type 186 (player vote, database type 1331), server 3, object 1000.
		WorldBoot.Type("click InputOID");
		WorldBoot.Type("4-186-3-1000");
		// A button takes one click in half a second from its start (UIButton.cs:416-420).
		WorldBoot.RunUntil(() => false, 20);
		WorldBoot.Type("click ConvertOID");
		Assert.Equal(((4UL << 56) | (186UL << 48) | (3UL << 40) | 1000UL).ToString(), ((UIEditableArea)panel.FindWidget("InputLongOID")).text);
		Assert.Equal(((1000UL << 20) | (3UL << 12) | 1331UL).ToString(), ((UIEditableArea)panel.FindWidget("InputDBID")).text);

		WorldBoot.Type("click InputOID");
		WorldBoot.Type("\b\b\b\b\b\b\b\b\b\b\b\b");
		Assert.Equal(string.Empty, ((UIEditableArea)panel.FindWidget("InputOID")).text);
		WorldBoot.Type("click ConvertDBID");
		Assert.Equal("4-186-3-1000", ((UIEditableArea)panel.FindWidget("InputOID")).text);
		WorldBoot.Type("click ClosePanel");
		Assert.True(WorldBoot.RunUntil(() => QAToolsManager.Instance.activeTool == null, 100));
	}

	// Home builder and decorating: Decorate opens the home edit panel with the builder in its edit
	// mode and the decoration camera on the yard; two yard items placed from the dock and saved, the
	// bench moved to where the pet stands and turned with the panel's rotate tool, the planter put
	// back in the dock with its pick-up tool; Done returns to play and the player's camera. After a
	// trip away and back, whose loading screens ask for the panel with the HUD, the bench stands
	// where it was left, turned, and the panel stays hidden. Build opens the panel too, and its Done
	// returns to play.
	[Fact]
	public void PlacedItemsAreMovedTurnedAndPutBackAndTheYardKeepsThemAfterATrip()
	{
		LogInToYard();
		GameHost.TypeLine("stick left 0 -1 0.5");
		Assert.True(WorldBoot.RunUntil(() => !GameHost.Typing, 200));
		Vector3 spot = PlayerController.Instance.transform.position;
		Decorate();
		Assert.IsType<BuilderYardEditMode>(BuilderOptions.Instance.builderState);
		// The yard's ground under the player is the area the decoration camera looks at.
		Assert.Equal("Yard Area", BuilderState.mPlayerArea.name);
		Assert.True(CameraController.Instance.activeCamera is DecorationCamera);
		// The QA tools' one manager is the login's, on the _Config that stays into the yard.
		Assert.Same(GameObject.Find("_Config"), QAToolsManager.Instance.gameObject);

		// A yard item dragged from the dock into the yard is placed there and saved
		// (PLACE_MAZE_ITEM goes out with the item's id, MazeManager.PlaceMazeItem); the panel stays.
		List<GSFOID> before = new List<GSFOID>(BuilderOptions.Instance.yardItems);
		GameObject bench = Place(Bench);
		GSFOID placed = null;
		Assert.True(WorldBoot.RunUntil(() => (placed = BuilderOptions.Instance.yardItems.Find(id => !before.Contains(id))) != null, 100));
		Assert.Contains(placed, BuilderOptions.Instance.builderState.itemList);
		Assert.Equal("_Yard_Parent", InventoryManager.Instance.GetItemById(placed).placeableObject.transform.parent.name);
		Assert.Contains("[GreenDoneBTN]", GameHost.ScreenText());
		GameHost.TypeLine("drag " + Bench + " to Player_Base");
		Assert.True(WorldBoot.RunUntil(() => !GameHost.Typing && Vector3.Distance(new Vector3(bench.transform.position.x, 0f, bench.transform.position.z), spot) < 0.5f, 100));
		Place(Planter);

		float facing = bench.transform.eulerAngles.y;
		GameHost.TypeLine("click RotateBTN");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Rotate, 10));
		GameHost.TypeLine("click-object " + Bench);
		Assert.True(WorldBoot.RunUntil(() => Mathf.Abs(Mathf.DeltaAngle(bench.transform.eulerAngles.y, facing - 45f)) < 1f, 100));
		GameHost.TypeLine("click PickupBTN");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Pickup, 10));
		GameHost.TypeLine("click-object " + Planter);
		Assert.True(WorldBoot.RunUntil(() => GameObject.Find(Planter) == null, 100));
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play, 100));
		Assert.IsType<BuilderPlayMode>(BuilderOptions.Instance.builderState);
		Assert.False(Panel().visible);
		Assert.True(CameraController.Instance.activeCamera is PlayerControllerCamera);

		TripAwayAndBack();
		Assert.True(WorldBoot.RunUntil(() => (bench = GameObject.Find(Bench)) != null, 300));
		Assert.True(Vector3.Distance(new Vector3(bench.transform.position.x, 0f, bench.transform.position.z), spot) < 0.5f);
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(bench.transform.eulerAngles.y, facing - 45f)) < 1f);
		Assert.Null(GameObject.Find(Planter));
		Assert.False(Panel().visible);
		Assert.DoesNotContain("[GreenDoneBTN]", GameHost.ScreenText());

		GameHost.TypeLine("click BuildFilter");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Builder && Panel().visible, 100));
		Assert.IsType<BuilderYardEditMode>(BuilderOptions.Instance.builderState);
		// A button takes one click in half a second (UIButton.cs:416-420).
		WorldBoot.RunUntil(() => false, 20);
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play && !Panel().visible, 100));
		Assert.IsType<BuilderPlayMode>(BuilderOptions.Instance.builderState);
		Assert.True(CameraController.Instance.activeCamera is PlayerControllerCamera);
	}

	// Home builder and decorating: a move that ends on another item is refused: the item goes back
	// to where it stood.
	[Fact]
	public void AMoveOntoAnotherItemIsRefusedAndTheItemStaysWhereItWas()
	{
		LogInToYard();
		GameHost.TypeLine("stick left 0 -1 0.5");
		Assert.True(WorldBoot.RunUntil(() => !GameHost.Typing, 200));
		Decorate();
		GameObject bench = Place(Bench);
		GameHost.TypeLine("drag " + Bench + " to Player_Base");
		Assert.True(WorldBoot.RunUntil(() => !GameHost.Typing, 100));
		Place(Planter);
		Vector3 before = bench.transform.position;

		// The bench follows the mouse over to the planter, and on the release goes back.
		GameHost.TypeLine("drag " + Bench + " to " + Planter);
		bool carried = false;
		Assert.True(WorldBoot.RunUntil(() => (carried |= Vector3.Distance(bench.transform.position, before) > 0.5f) && !GameHost.Typing && bench.GetComponent<BuilderMovableObject>() == null, 100));
		WorldBoot.RunUntil(() => false, 5);
		Assert.Equal(new Vector2(before.x, before.z), new Vector2(bench.transform.position.x, bench.transform.position.z));
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play, 100));
	}

	// Home builder and decorating: Decorate with the player off the yard's area sets nothing up, and
	// leaving it then leaves the camera's layers and the sound as they were; back on the area, Done
	// gives each yard area back its own trigger flag.
	[Fact]
	public void LeavingDecorateGivesBackTheCameraTheSoundAndEachYardAreasOwnTrigger()
	{
		LogInToYard();
		Camera camera = CameraController.Instance.GetComponent<Camera>();
		int layers = camera.cullingMask;
		float volume = SoundManager.Instance.musicVolume;
		// A second yard area, solid where the yard's own is a trigger.
		GameObject lawn = new GameObject("Lawn");
		lawn.transform.position = new Vector3(100f, 0f, 100f);
		lawn.AddComponent<BoxCollider>();
		lawn.AddComponent<ObjectIdentifier>().objectType = ObjectIdentifier.ObjectType.yardMovable;
		Collider yard = GameObject.Find("Yard Area").GetComponent<Collider>();
		Assert.True(yard.isTrigger);

		Vector3 spot = PlayerController.Instance.transform.position;
		PlayerController.Instance.transform.position = new Vector3(300f, 0f, 300f);
		GameHost.TypeLine("click DecorateFilterYard");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Decorate, 100));
		Assert.Null(BuilderState.mPlayerArea);
		PlayerController.Instance.transform.position = spot;
		// A button takes one click in half a second (UIButton.cs:416-420).
		WorldBoot.RunUntil(() => false, 20);
		Decorate();
		Assert.Equal("Yard Area", BuilderState.mPlayerArea.name);
		WorldBoot.RunUntil(() => false, 20);
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play, 100));

		Assert.Equal(layers, camera.cullingMask);
		Assert.Equal(volume, SoundManager.Instance.musicVolume, 4);
		Assert.True(yard.isTrigger);
		Assert.False(lawn.GetComponent<Collider>().isTrigger);
	}

	// Home builder and decorating: a yard id that the inventory does not know (InventoryManager.GetItemById
	// gives null) gets no radial menu, and Decorate still sets up the rest: the decoration camera on the yard.
	[Fact]
	public void DecorateWithAYardIdTheInventoryDoesNotKnowStillBringsTheDecorationCamera()
	{
		LogInToYard();
		BuilderOptions.Instance.yardItems.Insert(0, new GSFOID(4, 24, 0, 99));
		Decorate();
		Assert.Equal("Yard Area", BuilderState.mPlayerArea.name);
		Assert.True(CameraController.Instance.activeCamera is DecorationCamera);
		WorldBoot.RunUntil(() => false, 20);
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play, 100));
	}

	// Home builder and decorating: an item picked up from the surface it stands on and put back on the
	// same surface marks that surface occupied again.
	[Fact]
	public void AnItemPickedUpFromASurfaceAndPutBackOnItLeavesTheSurfaceOccupied()
	{
		LogInToYard();
		Decorate();
		GameObject bench = Place(Bench);
		GameHost.TypeLine("drag " + Bench + " to Player_Base");
		Assert.True(WorldBoot.RunUntil(() => !GameHost.Typing, 100));
		GameObject planter = Place(Planter);
		// A surface on the bench, of the planter's kind.
		GameObject seat = new GameObject("MOUNT");
		seat.transform.parent = bench.transform;
		USDecoration surface = seat.AddComponent<USDecoration>();
		surface.category = ItemType.Placable;
		PlaceableMazeItem item = planter.GetComponent<PlaceableMazeItem>();
		item.AttachAndPlaceItem(seat);
		Assert.True(surface.GetOccupiedStatus());

		item.ItemPickedUp();
		Assert.False(surface.GetOccupiedStatus());
		item.AttachAndPlaceItem(seat);
		Assert.True(surface.GetOccupiedStatus());
	}

	// Home builder and decorating: an item that stood on another one, moved off it onto the yard's
	// ground, belongs to the yard again.
	[Fact]
	public void AnItemMovedOffAnotherOntoTheGroundBelongsToTheYardAgain()
	{
		LogInToYard();
		GameHost.TypeLine("stick left 0 -1 0.5");
		Assert.True(WorldBoot.RunUntil(() => !GameHost.Typing, 200));
		Decorate();
		GameObject bench = Place(Bench);
		GameObject planter = Place(Planter);
		PlaceableMazeItem.AttachItem(planter, bench);
		GameHost.TypeLine("drag " + Bench + " to Player_Base");
		Assert.True(WorldBoot.RunUntil(() => !GameHost.Typing && bench.GetComponent<BuilderMovableObject>() == null, 100));
		Assert.Equal("_Yard_Parent", bench.transform.parent.name);
	}

	// Home builder and decorating: a bench turned by a player whose numbers take a decimal comma
	// (de-DE) is saved turned, and after a trip away and back stands turned.
	[Fact]
	public void ATurnSavedUnderADecimalCommaCultureIsKeptAfterATrip()
	{
		LogInToYard();
		Decorate();
		GameObject bench = Place(Bench);
		float facing = bench.transform.eulerAngles.y;
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			GameHost.TypeLine("click RotateBTN");
			Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Rotate, 10));
			GameHost.TypeLine("click-object " + Bench);
			Assert.True(WorldBoot.RunUntil(() => Mathf.Abs(Mathf.DeltaAngle(bench.transform.eulerAngles.y, facing - 45f)) < 1f, 100));
			GameHost.TypeLine("click GreenDoneBTN");
			Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play, 100));
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}

		TripAwayAndBack();
		Assert.True(WorldBoot.RunUntil(() => (bench = GameObject.Find(Bench)) != null, 300));
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(bench.transform.eulerAngles.y, facing - 45f)) < 1f);
	}

	// Home builder and decorating: a scroll of nothing leaves the decoration camera where it was.
	[Fact]
	public void TheDecorationCameraStaysPutOnAScrollOfNothing()
	{
		LogInToYard();
		Decorate();
		DecorationCamera camera = (DecorationCamera)CameraController.Instance.activeCamera;
		WorldBoot.RunUntil(() => false, 10);
		float dolly = camera.dolly;
		Vector3 position = camera.transform.position;

		camera.OnMouseScroll(0f);
		WorldBoot.RunUntil(() => false, 10);
		Assert.Equal(dolly, camera.dolly);
		Assert.Equal(position, camera.transform.position);
	}

	// Voting: the sign in the yard shows the yard's votes on its digits; a click on it casts a
	// vote, which the server counts once: a second click, and the sign after a trip away and back,
	// take no more.
	[Fact]
	public void VotingSignShowsTheYardsVotesAndAClickCountsAVoteOnce()
	{
		LogInToYard();
		VotingItem sign = null;
		Assert.True(WorldBoot.RunUntil(() => (sign = FindPlaced<VotingItem>()) != null && sign.GetComponent<CounterUpdater>().publicCount == 7, 300));
		GameHost.TypeLine("click-object " + sign.name);
		Assert.True(WorldBoot.RunUntil(() => sign.GetComponent<CounterUpdater>().publicCount == 8, 200));
		// Digit01 shows the units: 8 is its texture slid by 8 steps of 0.09.
		Assert.Equal(0.72f, sign.transform.Find("Digit01").GetComponent<Renderer>().material.mainTextureOffset.x, 3);
		GameHost.TypeLine("click-object " + sign.name);
		WorldBoot.RunUntil(() => false, 60);
		Assert.Equal(8, sign.GetComponent<CounterUpdater>().publicCount);

		TripAwayAndBack();
		LDSimpleTrigger vote = null;
		Assert.True(WorldBoot.RunUntil(() => (sign = FindPlaced<VotingItem>()) != null && sign.GetComponent<CounterUpdater>().publicCount == 8, 300));
		Assert.True(WorldBoot.RunUntil(() => (vote = Array.Find(sign.GetComponents<LDSimpleTrigger>(), t => t.scriptName == "triggeringScript")) != null && !vote.triggerActive, 100));
	}

	// The home builder and the maze: the house's door takes the player into the house's maze, where
	// the armchair is placed on the room's floor, and its front door back out to the yard.
	[Fact]
	public void HouseDoorLeadsIntoTheInteriorMazeWhereAnItemIsPlacedAndItsFrontDoorBackToTheYard()
	{
		LogInToYard();
		LoadMazeScene door = null;
		Assert.True(WorldBoot.RunUntil(() => (door = FindDoor(LoadMazeScene.SceneName.House)) != null, 100));
		ClickDoor(door);
		Assert.True(WorldBoot.RunUntil(() => TransitionManager.Instance.QueueActive("BuilderTransitionQueue"), 100));
		Assert.True(WorldBoot.RunUntil(() => !TransitionManager.Instance.QueueActive("BuilderTransitionQueue") && WorldBoot.InWorld(), 1500));
		Assert.Equal(new GSFOID(4, 7, 0, 2), MazeManager.Instance.mazeId);
		Assert.True(BuilderOptions.Instance.isInMaze);

		// Decorating there edits the room's floor, and the dock's home items give the armchair.
		GameHost.TypeLine("click DecorateFilterHome");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Decorate && BuilderState.mPlayerArea != null, 100));
		Assert.Equal("Floor", BuilderState.mPlayerArea.name);
		GameHost.TypeLine("click HomeFilterBtn");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("Grid Item0").GetScript<USInventoryItem>().item.name == "Armchair", 100));
		// The decoration camera swings to the room over some frames: the hand aims at the floor
		// once it stays put on the screen.
		Collider floor = GameObject.Find("Floor").GetComponentInChildren<Collider>();
		Vector3 seen = Vector3.zero;
		Assert.True(WorldBoot.RunUntil(() => seen == (seen = Camera.main.WorldToScreenPoint(floor.bounds.center)), 300));
		GameHost.TypeLine("drag Grid Item0 to Floor");
		GameObject chair = null;
		Assert.True(WorldBoot.RunUntil(() => (chair = GameObject.Find(Armchair)) != null && BuilderOptions.Instance.yardItems.Contains(new GSFOID(4, 24, 0, 7)), 100));
		Assert.Contains(new GSFOID(4, 24, 0, 7), BuilderOptions.Instance.builderState.itemList);
		Assert.True(WorldBoot.RunUntil(() => GameHost.ScreenText().Contains("[GreenDoneBTN]"), 100));
		GameHost.TypeLine("click GreenDoneBTN");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play, 100));

		Assert.True(WorldBoot.RunUntil(() => (door = FindDoor(LoadMazeScene.SceneName.Yard)) != null, 100));
		ClickDoor(door);
		Assert.True(WorldBoot.RunUntil(() => TransitionManager.Instance.QueueActive("HomeTransitionQueue"), 100));
		Assert.True(WorldBoot.RunUntil(() => !TransitionManager.Instance.QueueActive("HomeTransitionQueue") && WorldBoot.InWorld(), 1500));
		Assert.Equal(new GSFOID(4, 7, 0, 1), MazeManager.Instance.mazeId);
		Assert.True(BuilderOptions.Instance.isInYard);
	}

	// Nix creatures: in Spring Bay a nix comes out at one of the zone's nix places, for a time
	// within NixConfig.txt's; a click on it (within its distance of the player) makes it react and
	// go. The microgames' nix take their chances from the same file.
	[Fact]
	public void ANixComesOutInTheZoneAndAClickSendsItAway()
	{
		LogInToYard();
		NixController nix = null;
		WorldBoot.ToSpringBay(() => (nix = UnityEngine.Object.FindObjectOfType<NixController>()) != null);
		// On one of the zone's two nix places: (4, 3) or (5, 4), of the places' one kind (the blank
		// model's part), for 10 to 30 s.
		Assert.Contains(nix.transform.position.x, new float[] { 4f, 5f });
		Assert.Equal(nix.transform.position.x - 1f, nix.transform.position.z);
		Assert.Equal("Part", nix.type);
		Assert.InRange(nix.duration, 10f, 30f);
		// The microgames' nix chances as the file gives them, with no task's own: the memo game's own
		// and, for a game it does not list, the global ones (the same values there).
		float probability, delay, chance;
		NixManager.Instance.GetGameNixParameters("MemoGame", out probability, out delay, out chance);
		Assert.Equal(new float[] { 0.5f, 3f, 0.5f }, new float[] { probability, delay, chance });
		NixManager.Instance.GetGameNixParameters("PuzzleGame", out probability, out delay, out chance);
		Assert.Equal(new float[] { 0.5f, 3f, 0.5f }, new float[] { probability, delay, chance });

		GameHost.TypeLine("click-object Nix_Blue");
		// It reacts at once and is gone 3 s later, well before its 10 s or more would run out.
		Assert.True(WorldBoot.RunUntil(() => nix == null, 150));
	}

	private static LoadMazeScene FindDoor(LoadMazeScene.SceneName scene)
	{
		foreach (LoadMazeScene door in UnityEngine.Object.FindObjectsOfType<LoadMazeScene>())
		{
			if (door.scene == scene && door.transform.root.name == "_Yard_Parent") return door;
		}
		return null;
	}

	/// <summary>The player walks up to the door and clicks it.</summary>
	private void ClickDoor(LoadMazeScene door)
	{
		GameHost.TypeLine("stick left 0 1 0.5");
		Assert.True(WorldBoot.RunUntil(() => !GameHost.Typing, 200));
		Transform house = door.transform.parent;
		GameHost.TypeLine("click-object " + (house != null && house.name != "_Yard_Parent" ? house.name + "/" : string.Empty) + door.name);
	}

	private const string Bench = "OID=4-24-0-4";
	private const string Planter = "OID=4-24-0-6";
	private const string Armchair = "OID=4-24-0-7";

	private static UIWidget Panel()
	{
		return UIManager.Instance.root.FindWidget("root uiwidget HomeEdit_Layout");
	}

	/// <summary>Decorate in the yard, with the dock's yard items.</summary>
	private void Decorate()
	{
		GameHost.TypeLine("click DecorateFilterYard");
		Assert.True(WorldBoot.RunUntil(() => BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Decorate && GameHost.ScreenText().Contains("[GreenDoneBTN]"), 100));
		GameHost.TypeLine("click YardFilterBtn");
		Assert.True(WorldBoot.RunUntil(() => UIManager.Instance.root.FindWidget("Grid Item0").GetScript<USInventoryItem>().item is YardItems, 100));
	}

	/// <summary>The dock's first item (the one named) dragged to the middle of the yard, once it stands there.</summary>
	private GameObject Place(string name)
	{
		GameHost.TypeLine("drag Grid Item0 to Yard Area");
		GameObject placed = null;
		Assert.True(WorldBoot.RunUntil(() => !GameHost.Typing && (placed = GameObject.Find(name)) != null && placed.GetComponent<BuilderMovableObject>() == null, 100));
		return placed;
	}

	/// <summary>
	/// To Spring Bay and home again with the HUD's buttons; the egg hunt's timer shows before the
	/// way back (leaving before it has loaded throws, USWorldEventRoot.cs:159).
	/// </summary>
	private void TripAwayAndBack()
	{
		WorldBoot.ToSpringBay(() => UIManager.Instance.root.FindWidget("WorldEventTimer") != null);
		GameHost.TypeLine("click HomeBtn");
		Assert.True(WorldBoot.RunUntil(() => TransitionManager.Instance.QueueActive("HomeTransitionQueue"), 100));
		Assert.True(WorldBoot.RunUntil(() => !TransitionManager.Instance.QueueActive("HomeTransitionQueue") && WorldBoot.InWorld(), 2000));
	}

	/// <summary>The placed copy of a yard item's script (the prefab's own stays outside the yard).</summary>
	private static T FindPlaced<T>() where T : Component
	{
		foreach (T found in UnityEngine.Object.FindObjectsOfType<T>())
		{
			if (found.transform.parent != null && found.transform.parent.name == "_Yard_Parent") return found;
		}
		return null;
	}

	private void LogInToYard()
	{
		mBoot = new WorldBoot();
	}

	private void BootToLogin()
	{
		mBoot = new WorldBoot(false);
	}
}

/// <summary>
/// The rules the home rests on, each through its own class on the engine stand-in, with the
/// stand-in server answering: a maze's save and a building's stage model. Each test starts and
/// ends on an empty world.
/// </summary>
public class HomeGamesRulesTests : IDisposable
{
	public HomeGamesRulesTests()
	{
		PlayerLoop.Reset();
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
	}

	// The maze editor's save, as MazeManager.StartSaveProcess starts it: the saver's queue ends the
	// edit on the server (END_MAZE_EDIT), whose answer hands the maze's pieces back, ends the queue
	// and tells a logout waiting for the save that the maze is saved.
	[Fact]
	public void SavingAMazeEndsItsEditOnTheServerWhoseAnswerHandsItsPiecesBack()
	{
		GameTestSupport.Connect();
		GSFPlayerMaze maze = new GSFPlayerMaze();
		maze.oid = new GSFOID(4, 40, 0, 3);
		maze.name = "maze.interior.home";
		maze.mazePieces = new List<GSFPlayerMazePiece>();
		for (int i = 0; i < 2; i++)
		{
			GSFPlayerMazePiece piece = new GSFPlayerMazePiece();
			piece.objectId = new GSFOID(4, 41, 0, 10 + i);
			piece.ordinal = (short)i;
			maze.mazePieces.Add(piece);
		}
		List<GSFPlayerMazePiece> saved = null;
		bool savedForLogout = false;
		CallbackDelegate<List<GSFPlayerMazePiece>> onSaved = pieces => saved = pieces;
		CallbackDelegate<bool> onLogout = done => savedForLogout = done;
		NotificationService<List<GSFPlayerMazePiece>>.AddListener("SaveMazeItemEvent", onSaved);
		NotificationService<bool>.AddListener("MazeSavedBeforeLogout", onLogout);
		// The load queue steps on the updater's frame events.
		new GameObject("_Config").AddComponent<AWSUpdater>();
		MazeSaver saver = new MazeSaver(maze, null, null, false);
		try
		{
			saver.StartLoadQueue();
			Assert.Equal(0, saver.progress);
			Assert.True(GameTestSupport.RunUntil(() => saver.progress == 100));
		}
		finally
		{
			NotificationService<List<GSFPlayerMazePiece>>.RemoveListener("SaveMazeItemEvent", onSaved);
			NotificationService<bool>.RemoveListener("MazeSavedBeforeLogout", onLogout);
		}
		Assert.Equal(new[] { new GSFOID(4, 41, 0, 10), new GSFOID(4, 41, 0, 11) }, saved.ConvertAll(p => p.objectId).ToArray());
		Assert.Equal(new short[] { 0, 1 }, saved.ConvertAll(p => p.ordinal).ToArray());
		Assert.True(savedForLogout);
	}

	// Buildings: the loader puts the stage model in its container.
	[Fact]
	public void BuildingLoaderPutsTheStageModelInItsContainer()
	{
		BuildingManager.Instance.Reset();
		BuildingManager.Building building = new BuildingManager.Building();
		GSFAsset stage = new GSFAsset();
		stage.resName = "hut_stage1.unity3d";
		building.completionAssets[0] = stage;
		building.buildingContainer = new GameObject("Building_7");
		bool loaded = false;
		CallbackDelegate<bool> onLoaded = delegate(bool done) { loaded = done; };
		NotificationService<bool>.AddListener("BuildingsLoaded", onLoaded);
		GameObject model = new GameObject("HutModel");
		building.buildingContainer.AddComponent<BuildingLoader>().LoadBuilding(building, "hut_stage1.unity3d", model);

		Assert.True(GameTestSupport.RunUntil(() => loaded, 20));
		NotificationService<bool>.RemoveListener("BuildingsLoaded", onLoaded);
		// A copy of the model, renamed after its container, sits under it; the loader is gone.
		Assert.NotSame(model, building.buildingModel);
		Assert.Equal("Sub_Building_7", building.buildingModel.name);
		Assert.Same(building.buildingContainer.transform, building.buildingModel.transform.parent);
		Assert.Null(building.buildingContainer.GetComponent<BuildingLoader>());
	}
}
