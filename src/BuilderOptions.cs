using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The home builder's shared state: which edit mode is on (and the BuilderState that runs it),
/// how items are moved, which home scene is loaded, and the ids of the items placed in it.
/// </summary>
public class BuilderOptions
{
	public enum EditMode
	{
		None,
		Play,
		Yard,
		Builder,
		EditRoom,
		EditIntro,
		Decorate,
		GroundSelect,
		Inventory
	}

	public enum MovementMode
	{
		Move,
		Rotate,
		Pickup,
		Upgrade
	}

	public enum HomeSceneMode
	{
		None,
		Yard,
		Maze,
		Intro
	}

	public enum AquariumMode
	{
		None,
		PickUp
	}

	public enum InteractionMode
	{
		None,
		Normal,
		Snapping
	}

	public enum CameraControlMode
	{
		Normal,
		Pan,
		CameraRotate
	}

	public static readonly BuilderOptions Instance = new BuilderOptions();

	/// <summary>
	/// The room the camera and the avatar belong to while in a maze; the starter room is the
	/// first room of the loaded maze.
	/// </summary>
	public static GameObject selectedMazePiece;
	public static GameObject starterRoom;

	public EditMode editMode = EditMode.Play;
	public MovementMode movementMode = MovementMode.Move;
	public HomeSceneMode homeSceneMode = HomeSceneMode.None;
	public AquariumMode aquariumMode = AquariumMode.None;
	public InteractionMode mode = InteractionMode.None;
	public CameraControlMode cameraControlMode = CameraControlMode.Normal;

	public BuilderState builderState;

	private BuilderUpdateUI mBuilderUpdateUI;

	public List<GSFOID> yardItems = new List<GSFOID>();
	public List<GSFOID> mazeItems = new List<GSFOID>();

	public bool editingIsActive = false;
	public bool isInOutdoorMaze = false;
	public bool isInterationClicked = false;
	public bool allMazePiecesLoaded = false;

	public GameObject editorCamera;
	public GameObject builderCamera;
	public GameObject currentDoor;

	private EventDelegate mPlayModeClicked;
	private EventDelegate mMoveObjectModeClicked;

	protected BuilderOptions()
	{
		mPlayModeClicked = new EventDelegate();
		mPlayModeClicked.eventName = "PlayMode: Click";
		mPlayModeClicked.callback = new EventDelegate.EvntDelegate(OnPlayModeClicked);

		mMoveObjectModeClicked = new EventDelegate();
		mMoveObjectModeClicked.eventName = "MoveObjectMode: Click";
		mMoveObjectModeClicked.callback = new EventDelegate.EvntDelegate(OnMoveObjectModeClicked);

		builderState = new BuilderPlayMode();
		Listen();
	}

	/// <summary>
	/// The updater run every frame for the builder buttons of the current scene and mode. Setting
	/// it (as every scene load and mode does) also renews the builder's listeners, which logout
	/// and scene cleanups drop.
	/// </summary>
	public BuilderUpdateUI builderUpdateUI
	{
		get { return mBuilderUpdateUI; }
		set
		{
			mBuilderUpdateUI = value;
			Listen();
		}
	}

	public bool isInMaze
	{
		get { return homeSceneMode == HomeSceneMode.Maze; }
	}

	public bool isInYard
	{
		get { return homeSceneMode == HomeSceneMode.Yard; }
	}

	/// <summary>
	/// True once a maze has been loaded and its starter room found.
	/// </summary>
	public bool MazeIsInitialized()
	{
		return starterRoom != null;
	}

	/// <summary>
	/// Registers the mode buttons' events and the frame update once (registering again changes
	/// nothing).
	/// </summary>
	private void Listen()
	{
		EventReceiver.RegisterEvent(mPlayModeClicked);
		EventReceiver.RegisterEvent(mMoveObjectModeClicked);
		NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);
		NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);
	}

	private void OnPlayModeClicked(object param)
	{
		if (editMode != EditMode.Play)
		{
			OnModeChanged(EditMode.Play);
		}
	}

	private void OnMoveObjectModeClicked(object param)
	{
		// The home edit panel's buttons name the mode (their dispatcher's Parameter).
		MovementMode named;
		if (param is string && System.Enum.TryParse((string)param, out named))
		{
			param = named;
		}
		if (param is MovementMode)
		{
			movementMode = (MovementMode)param;
		}
	}

	private void FrameUpdate(float deltaTime)
	{
		if (mBuilderUpdateUI != null)
		{
			mBuilderUpdateUI.Update();
		}
	}

	/// <summary>
	/// Ends the running builder state and starts the one for the new mode: Play has its own
	/// state, every edit mode is run by the yard edit state.
	/// </summary>
	public void OnModeChanged(EditMode newMode)
	{
		ChangeMode(newMode, false);
	}

	/// <summary>
	/// Like OnModeChanged, but the new state keeps the current camera instead of reinitialising
	/// it.
	/// </summary>
	public void SeamlessEditModeChange(EditMode newMode)
	{
		ChangeMode(newMode, true);
	}

	private void ChangeMode(EditMode newMode, bool seamless)
	{
		if (builderState != null)
		{
			builderState.EndBuilderMode();
		}

		BuilderState state;
		if (newMode == EditMode.Play || newMode == EditMode.None)
		{
			state = new BuilderPlayMode();
		}
		else
		{
			state = new BuilderYardEditMode();
		}
		state.seamlessTransition = seamless;

		editMode = newMode;
		builderState = state;
		state.SetupBuilderMode();

		NotificationService<EditMode>.Notify("BuilderModeChanged", newMode);
	}

	/// <summary>
	/// Makes sure an editor camera with a DecorationCamera exists and activates it.
	/// </summary>
	public void SetupEditorCamera()
	{
		if (editorCamera == null)
		{
			editorCamera = new GameObject("Editor Camera");
			editorCamera.AddComponent<Camera>();
			editorCamera.AddComponent<DecorationCamera>();
		}
		CameraController.Instance.Activate(editorCamera.GetComponent<DecorationCamera>());
	}

	public void HideAvatar()
	{
		PlayerController.isPaused = true;
		SetAvatarVisible(false);
	}

	public void ShowAvatar()
	{
		PlayerController.isPaused = false;
		SetAvatarVisible(true);
	}

	private void SetAvatarVisible(bool visible)
	{
		if (AvatarManager.Instance == null || AvatarManager.Instance.activeAvatarObject == null)
		{
			return;
		}
		foreach (Renderer avatarRenderer in AvatarManager.Instance.activeAvatarObject.GetComponentsInChildren<Renderer>())
		{
			avatarRenderer.enabled = visible;
		}
	}

	/// <summary>
	/// Shows (or hides) the play HUD and the chat around edit sessions.
	/// </summary>
	public void SetUI(bool show)
	{
		if (show)
		{
			HUDManager.Instance.ShowDefaultHUD();
		}
		ChatManager.Instance.ShowChat(show);
	}

	/// <summary>
	/// Forgets the loaded home: its items, rooms and scene mode.
	/// </summary>
	public void Clear()
	{
		yardItems.Clear();
		mazeItems.Clear();
		selectedMazePiece = null;
		starterRoom = null;
		currentDoor = null;
		allMazePiecesLoaded = false;
		isInOutdoorMaze = false;
		homeSceneMode = HomeSceneMode.None;
	}

	/// <summary>
	/// Back to a fresh play state on logout: the edit session is dropped without running its
	/// end (the scene it works on is going away).
	/// </summary>
	public void CleanUp()
	{
		Clear();
		builderUpdateUI = null;
		builderState = new BuilderPlayMode();
		editMode = EditMode.Play;
		movementMode = MovementMode.Move;
		aquariumMode = AquariumMode.None;
		mode = InteractionMode.None;
		editingIsActive = false;
		isInterationClicked = false;
		editorCamera = null;
		builderCamera = null;
	}
}
