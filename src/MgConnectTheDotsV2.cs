/*
 * Runs a trace-the-shape micro-game. SetConfiguration picks a pattern image name and requests a UI
 * layout. The layout callback finds the container widgets and adds an asset-loading component,
 * which OnUpdate polls before it builds helper components, dot spheres and the pattern mesh.
 * During play, a left-button press over the start marker begins a trace; each move while held
 * either adds a trail point over the start marker or pattern mesh, wins on the end marker, or
 * plays a miss and resets. A win is only stored as a message string, which OnUpdate's Playing
 * branch turns into QuitGame on a later pass. Separate dot-click logic tracks status, click time
 * and travel direction for a closed polygon or an open path; teardown runs from both CleanUp and
 * OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MgConnectTheDotsV2 : MicroGameBehaviour
{
	public static int gameLayer = RaycastLayer.Hidden;

	private const string mNotificationString = "OnDotGenerated";
	public const string mNotificationAnimationCompletedString = "OnAssetAnimationCompleted";
	private const string mDotGameObjectNamePrefix = "MgConnectTheDots_DotName";
	private const string mConstraintLineNamePrefix = "MgConnectDot_ConstraintLine";

	private const string mUILayoutFilePath = "UI/Layouts/Task/MicroConnectDots_Layout.txt";
	private const string mContainerRootWidgetName = "root uiwidget MicroConnectDots_Layout";
	private const string mGameContainerWidgetName = "MicroConnectDots";
	private const string mWidgetGameWindowName = "Game Window";

	private const string mFaceDotNormalName = "Icon Dot-Normal";
	private const string mFaceDotCorrectName = "Icon Dot-Correct";
	private const string mFaceDotIncorrectName = "Icon Dot-Incorrect";

	private const char mPatternImageNameSeparator = ';';
	private const string mPatternImagePath = "UI/Skins/Task/MgConnectTheDots/";

	private const char mPatternSeparator = '_';
	private const string mPatternKeyStringPoly = "poly";
	private const string mPatternKeyStringPath = "path";

	/// <summary>
	/// Moves Initializing → Loading (LayoutLoaded) → Playing (assets ready) → Quiting (win message
	/// handled); OnUpdate dispatches on it each pass.
	/// </summary>
	private GameStatus mGameStatus = GameStatus.Initializing;
	private GameStatus gameStatus 
	{
		get { return mGameStatus; }
	}

	public float distanceFromCamera
	{
		get { return mDistanceFromCamera; }
	}

	/// <summary>
	/// True only while a drag that began on the start marker is in progress; together with
	/// mMouseLeftButtonDown it gates trail updates in OnMouseMove.
	/// </summary>
	private bool mMouseTracing = false;
	private UIWidget mGameContainerWidget;
	private UISubPicture mWidgetGameWindow;
	
	/// <summary>
	/// Filled in pattern order by InitDotsV2, so each DotObject's mIndex equals its position in
	/// this list; GetNextDotObject and ProcessDotClicked index the list by mIndex and rely on this.
	/// </summary>
	private List<DotObject> mDotList = new List<DotObject> ();
	private List<GameObject> mBgLineList = new List<GameObject> ();
	private List<GameObject> mConstraintLineList = new List<GameObject> ();
	private System.Random mRandom = new System.Random();

	/// <summary>
	/// Fixed by the second clicked dot in SetupDotDirection and reset to None by RestartGame and
	/// StartoverGame; GetNextDotObject returns null for a Poly pattern while it is None.
	/// </summary>
	private DotDirection mDotDirection = DotDirection.None;
	private bool mQuitingGame = false;
	private string mFinalMessage = string.Empty;

	/// <summary>
	/// Depth in front of the camera, used for ScreenToWorldPoint when dots and the pattern mesh are
	/// placed, so they share one plane.
	/// </summary>
	private float mDistanceFromCamera = 2.5f;
	private Vector3 mDotSize = new Vector3(0.1f, 0.1f, 0.1f);
	private string mImageTextureName = string.Empty;
	private float mTrailColorRed = 1.0f;
	private float mTrailColorGreen = 1.0f;
	private float mTrailColorBlue;
	private string mTrailShaderName = string.Empty;
	/// <summary>
	/// Zero hides every dot's renderer at creation; any other value shows them.
	/// </summary>
	private int mKeyDotVisible;
	/// <summary>
	/// Zero hides constraint lines; any other value shows them.
	/// </summary>
	private int mConstraintAreaVisible;
	private float mConstraintLineWidth = 0.08f;
	private float mPatternLineWidth = 0.05f;
	private float mPatternLineColorRed = 1.0f;
	private float mPatternLineColorGreen = 1.0f;
	private float mPatternLineColorBlue = 1.0f;
	private string mPatternLineShaderName = string.Empty;
	private string mStartDotShaderName = string.Empty;
	/// <summary>
	/// Zero always takes the first ';'-separated image name; any other value picks one at random in
	/// ParsePatternImageName.
	/// </summary>
	private int mRandomImageName;
	private int mGameLayer = MgConnectTheDots.gameLayer;
	private Color mNormalColor = Color.blue;
	private Color mCorrectColor = Color.green;
	private Color mIncorrectColor = Color.red;
	/// <summary>
	/// Maximum ray length for every mouse raycast; objects farther than this from the camera are
	/// never hit, so mDistanceFromCamera must stay below it.
	/// </summary>
	private float mRayCastDistance = 10.0f;

	private PatternType mPatternType = PatternType.Poly;

	private string mPatternGOName = "MgConnectTheDots_PatternMesh";
	private GameObject mPatternGO = null;

	private string mPatternPosition1 = "MgPosition_1";
	private GameObject mMgPosition1GO = null;

	private string mPatternPosition2 = "MgPosition_2";
	private GameObject mMgPosition2GO = null;

	/// <summary>
	/// Set on a left-button press even when the press misses the start marker; a trail only runs
	/// once mMouseTracing is also true.
	/// </summary>
	private bool mMouseLeftButtonDown = false;

	private enum GameStatus
	{
		Initializing = 0,
		Loading,
		Playing,
		Quiting,
	}

	private enum DotDirection
	{
		None = 0,
		ClockWise,
		AntiClockWise,
	}

	private class DotObject
	{
		public enum DotStatus
		{
			None = 0,
			CorrectClick,
			WrongClick,
		}

		public GameObject mDotGameObject = null;
		public UISubPicture mUISubPicture = null;
		public DotStatus mDotStatus = DotStatus.None;
		/// <summary>
		/// Stays -1 only if CreateDotObject3D is given a negative index; InitDotsV2 always passes
		/// the loop index.
		/// </summary>
		public int mIndex = -1;
		public string mName = string.Empty;
		public Vector2 mPosition = new Vector2();
		/// <summary>
		/// Compared with &gt; 0 when the first clicked dot is found, so the -1 initial value and
		/// the 0 written by StartoverGame both mean "not clicked".
		/// </summary>
		public float mTimeStampClicked = -1;
		public Vector3 mScreenPosition = new Vector3();

		public DotObject(float x, float y)
		{
			mPosition.x = x;
			mPosition.y = y;
		}
	}

	private enum PatternType
	{
		Poly = 0,
		Path,
	}

	/// <summary>
	/// Only logs a missing widget; it does not stop the caller, which keeps running with the null
	/// reference.
	/// </summary>
	private void VerifyWidget(UIWidget widget, string name)
	{
		if (widget == null)
		{
			Debug.LogError(string.Format("MgConnectTheDots: {0} not found", name));
		}
	}

	/// <summary>
	/// The three handlers are registered only for mGameLayer, the same layer given to dots, lines
	/// and the pattern mesh and used as the raycast mask.
	/// </summary>
	private void Awake()
	{
		winMessage = "WinConnectTheDotsGame";
		loseMessage = "LoseConnectTheDotsGame";

		Mouse.Instance.AddOnClick(mGameLayer, new Mouse.OnMouseClick(OnMouseClick));
		Mouse.Instance.AddOnMove(mGameLayer, new Mouse.OnMouseMove(OnMouseMove));
		Mouse.Instance.AddOnButton(mGameLayer, new Mouse.OnMouseButton(OnMouseButton));
	}

	private bool IsQuitingGame()
	{
		return mQuitingGame;
	}

	/// <summary>
	/// Polls each pass until the asset-loading component reports ready; Playing is set before
	/// PreStartGame so the next pass no longer polls.
	/// </summary>
	private void OnUpdateGameStatusLoading()
	{
		if (gameStatus != GameStatus.Loading)
		{
			return;
		}

		MgConnectTheDotsAssetLoadingScript assetLoadingScript = gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>();
		if ((assetLoadingScript != null) && assetLoadingScript.AreAssetsLoaded())
		{
			mGameStatus = GameStatus.Playing;
			PreStartGame();
		}
	}

	/// <summary>
	/// Picks up a message stored by SetupQuitString; the mQuitingGame check keeps QuitGame from
	/// running twice for one message.
	/// </summary>
	private void OnUpdateGameStatusPlaying()
	{
		if ((mFinalMessage != string.Empty) && (!mQuitingGame))
		{
			mGameStatus = GameStatus.Quiting;
			QuitGame(mFinalMessage);
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (gameStatus == GameStatus.Initializing)
		{
			// Do nothing
		}
		else if (gameStatus == GameStatus.Loading)
		{
			OnUpdateGameStatusLoading();
		}
		else if (gameStatus == GameStatus.Playing)
		{
			OnUpdateGameStatusPlaying();
		}
		else if (gameStatus == GameStatus.Quiting)
		{
			// Do nothing
		}
	}

	/// <summary>
	/// Callback for the layout requested in SetConfiguration. The layout tree must be deserialized
	/// before any FindWidget call, since the widgets it looks up come from that tree.
	/// </summary>
	public void LayoutLoaded(string path, object treeNode, object windowType)
	{
		UIManager.Instance.SerializeFrom(treeNode as TreeNode);
		
		// BGM
		if (!string.IsNullOrEmpty(mAudioBGM))
		{
			SetBGM();
		}

		// Setup widgets
		microgameWidget = UIManager.Instance.root.FindWidget(mContainerRootWidgetName, true);
		ChangeInstructionText();

		VerifyWidget(microgameWidget, mContainerRootWidgetName);
		MoveWidget(microgameWidget);

		mGameContainerWidget = UIManager.Instance.root.FindWidget(mGameContainerWidgetName, true);
		VerifyWidget(mGameContainerWidget, mGameContainerWidgetName);

		mWidgetGameWindow = UIManager.Instance.root.FindWidget(mWidgetGameWindowName, true) as UISubPicture;
		VerifyWidget(mWidgetGameWindow, mWidgetGameWindowName);

		// Load GameObjects
		InitEffects();

		// Loading is set here, so OnUpdate starts polling the asset-loading component added on the
		// next line.
		mGameStatus = GameStatus.Loading;
		MgConnectTheDotsAssetLoadingScript assetLoadingScript = gameObject.AddComponent<MgConnectTheDotsAssetLoadingScript>();
		if (assetLoadingScript != null)
		{
			assetLoadingScript.patternFileName = "UI/Skins/Task/MgConnectTheDots/MicroConnectDots_Pattern001_Path.unity3d";
		}
	}

	/// <summary>
	/// Reads the pattern type from the text after the last '_' in the chosen image name. For
	/// example "Pattern_01_Path" splits into three parts and the last, lower-cased, contains
	/// "path", giving Path. Fewer than three parts or an unknown suffix falls back to Poly and
	/// returns false.
	/// </summary>
	private bool SetupPatternType()
	{
		string[] strings = mImageTextureName.Split(mPatternSeparator);
		if (strings.Length < 3)
		{
			mPatternType = PatternType.Poly;
			Debug.LogError("MgConnectTheDots.OnLoadTextureCallback: strings.Length < 3");
			return false;
		}

		if (strings[strings.Length - 1].ToLower().Contains(mPatternKeyStringPoly))
		{
			mPatternType = PatternType.Poly;
		}
		else if (strings[strings.Length - 1].ToLower().Contains(mPatternKeyStringPath))
		{
			mPatternType = PatternType.Path;
		}
		else
		{
			mPatternType = PatternType.Poly;
			Debug.LogError("MgConnectTheDots.OnLoadTextureCallback: Invalid pattern type - " + strings[strings.Length - 1]);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns the component already on this GameObject if there is one, otherwise adds it, so
	/// calling it twice never adds a duplicate.
	/// </summary>
	private T SetupScript<T>() where T:MonoBehaviour
	{
		T tScript = gameObject.GetComponent<T>();
		if (tScript != null)
		{
			return tScript;
		}

		tScript = gameObject.AddComponent<T>();
		if (tScript == null)
		{
			Debug.LogError("MgConnectTheDots: Failed to initialize the script " + typeof(T).ToString());
			return null;
		}

		return tScript;
	}

	/// <summary>
	/// Creates or reuses the camera, draw-line, line-renderer and misc components and pushes the
	/// configured trail shader and trail colour into them; it returns true whatever happens to
	/// them.
	/// </summary>
	private bool SetupScripts()
	{
		// MainCamera
		MgConnectTheDotsMainCameraScript mainCameraScript = SetupScript<MgConnectTheDotsMainCameraScript>();
		if (mainCameraScript != null)
		{
			mainCameraScript.mouseTrailShaderName = mTrailShaderName;
		}

		// DrawLine
		MgConnectTheDotsDrawLineScript drawLineScript = SetupScript<MgConnectTheDotsDrawLineScript>();
		if (drawLineScript != null)
		{
			drawLineScript.Enabled = true;
		}
	
		// LineRenderer
		MgConnectTheDotsLineRendererScript lineRendererScript = SetupScript<MgConnectTheDotsLineRendererScript>();
		if (lineRendererScript != null)
		{
			lineRendererScript.lineColor = new Color(mTrailColorRed, mTrailColorGreen, mTrailColorBlue);
		}

		// Misc
		MgConnectTheDotsMiscScript miscScript = SetupScript<MgConnectTheDotsMiscScript>();
		if (miscScript != null)
		{
		}

		return true;
	}

	/// <summary>
	/// Removes every helper component by type, including the asset-loading and image-to-line
	/// components that SetupScripts does not add.
	/// </summary>
	private void DestroyScripts()
	{
		Destroy(gameObject.GetComponent<MgConnectTheDotsMiscScript>());
		Destroy(gameObject.GetComponent<MgConnectTheDotsDrawLineScript>());
		Destroy(gameObject.GetComponent<MgConnectTheDotsImageToLineScript>());
		Destroy(gameObject.GetComponent<MgConnectTheDotsLineRendererScript>());
		Destroy(gameObject.GetComponent<MgConnectTheDotsMainCameraScript>());
		Destroy(gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>());
	}

	private void DestroyGameObjects()
	{
		Destroy(mMgPosition1GO);
		Destroy(mMgPosition2GO);
		Destroy(mPatternGO);
	}

	/// <summary>
	/// Runs once, on the pass where loading finishes. SetupPatternType must run before any dot
	/// click is processed, because GetNextDotObject and ProcessDotClicked branch on mPatternType;
	/// its false result is ignored, leaving the Poly fallback.
	/// </summary>
	private void PreStartGame()
	{
		MgConnectTheDotsAssetLoadingScript assetLoadingScript = gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>();
		if (assetLoadingScript == null)
		{
			Debug.LogError("MgConnectTheDots: MgConnectTheDotsAssetLoadingScript not found");
			return;
		}

		if (!SetupPatternType())
		{
		}

		SetupScripts();
		// OnDotGenerated builds the dots only if both container widgets were found in
		// LayoutLoaded.
		OnDotGenerated(null);
	}

	/// <summary>
	/// Narrows a ';'-separated list of image names to one name. For "a_poly;b_path", a zero
	/// mRandomImageName keeps "a_poly"; otherwise Next(0, 2) picks index 0 or 1. It runs before
	/// SetupPatternType, which therefore sees only the chosen name.
	/// </summary>
	private void ParsePatternImageName()
	{
		if (mImageTextureName == string.Empty)
		{
			Debug.LogError("MgConnectTheDots.ParsePatternImageName = string.Empty");
			return;
		}

		string[] names = mImageTextureName.Split(mPatternImageNameSeparator);
		if (names.Length == 0)
		{
			Debug.LogError("MgConnectTheDots.names.Length = 0");
			return;
		}

		if (mRandomImageName == 0)
		{
			mImageTextureName = names[0];
		}
		else
		{
			int index = mRandom.Next(0, names.Length);
			if (index >= names.Length)
			{
				Debug.LogError("MgConnectTheDots: Pattern image index is out of range - " + index);
				mImageTextureName = names[0];
			}
			else
			{
				mImageTextureName = names[index];
			}
		}
	}

	/// <summary>
	/// Entry point that starts the whole load chain. A config of any other type is logged and
	/// ignored, so no layout is requested and the game stays in Initializing.
	/// </summary>
	public void SetConfiguration(IMicrogameConfiguration config)
	{
		MgConnectTheDotsConfiguration connectDotsConfig = config as MgConnectTheDotsConfiguration;
		if (connectDotsConfig == null)
		{
			Debug.LogError("MgConnectTheDots: MgConnectTheDotsConfiguration = null");
			return;
		}

		mAudioBGM			= connectDotsConfig.audio_bgm;
		mDotSize			= new Vector3(connectDotsConfig.mDotSizeX, connectDotsConfig.mDotSizeY, connectDotsConfig.mDotSizeZ);
		mImageTextureName	= connectDotsConfig.mImageTextureName;
		mTrailColorRed		= connectDotsConfig.mTrailColorRed;
		mTrailColorGreen	= connectDotsConfig.mTrailColorGreen;
		mTrailColorBlue		= connectDotsConfig.mTrailColorBlue;
		mConstraintLineWidth = connectDotsConfig.mConstraintLineWidth;
		mKeyDotVisible		= connectDotsConfig.mKeyDotVisible;
		mConstraintAreaVisible = connectDotsConfig.mConstraintAreaVisible;
		mPatternLineWidth   = connectDotsConfig.mPatternLineWidth;
		mPatternLineColorRed = connectDotsConfig.mPatternLineColorRed;
		mPatternLineColorGreen = connectDotsConfig.mPatternLineColorGreen;
		mPatternLineColorBlue = connectDotsConfig.mPatternLineColorBlue;
		mTrailShaderName    = connectDotsConfig.mTrailShaderName;
		mPatternLineShaderName = connectDotsConfig.mPatternLineShaderName;
		mRandomImageName    = connectDotsConfig.mRandomImageName;
		mStartDotShaderName = connectDotsConfig.mStartDotShaderName;
		mInstruction		= connectDotsConfig.instruction;

		// Must run after mImageTextureName is copied above; the layout request that follows is
		// asynchronous and continues in LayoutLoaded.
		ParsePatternImageName();
		DownloadManager.LoadAsset(mUILayoutFilePath, LayoutLoaded, typeof(TreeNode));
	}

	private void OnGameCompleted()
	{
		StartGoodJobSequence();

		SoundManager.Instance.Play("SFX_mini_games_swap_ending_sequence");
		PlayAnimationAndSound(lastHitAnimationName, "PlaySoundForWinSequence");
	}

	private void OnDotGenerated(object obj)
	{
		if ((microgameWidget != null) && (mGameContainerWidget != null))
		{
			RestartGame();
		}
	}

	private string GenerateDotNameFronIndex(int index)
	{
		return string.Format("{0}_{1}", mDotGameObjectNamePrefix, index);
	}

	/// <summary>
	/// Turns a dot's layout position into a screen point at mDistanceFromCamera, then a world
	/// point, and builds a sphere there on the game layer with shadows off and the normal colour.
	/// </summary>
	private void CreateDotObject3D(string name, Vector2 pos, int dotIndex, string faceName)
	{
		DotObject dotObject = new DotObject(pos.x, pos.y);

		Vector3 posScreen = GetAbsoluteScreenPositionFromDotPosition(pos.x, pos.y, mDistanceFromCamera);
		Vector3 posWorld = CameraController.Instance.GetComponent<Camera>().ScreenToWorldPoint(posScreen);

		dotObject.mDotGameObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		dotObject.mDotGameObject.name = name;
		dotObject.mDotGameObject.transform.position = posWorld;
		dotObject.mDotGameObject.transform.localScale = mDotSize;
		dotObject.mDotGameObject.GetComponent<Renderer>().receiveShadows = false;
		dotObject.mDotGameObject.GetComponent<Renderer>().castShadows = false;
		dotObject.mDotGameObject.GetComponent<Renderer>().material.color = mNormalColor;
		dotObject.mDotGameObject.layer = mGameLayer;
		// The sphere's collider is not touched, so a hidden dot can still be hit by the game-layer
		// raycasts.
		dotObject.mDotGameObject.GetComponent<Renderer>().enabled = (mKeyDotVisible == 0) ? false : true;

		dotObject.mScreenPosition = posScreen;
		dotObject.mName = name;

		if (dotIndex >= 0)
		{
			dotObject.mIndex = dotIndex;
		}

		mDotList.Add(dotObject);
	}

	/// <summary>
	/// Starts from an inverted box (min 1e9, max -1e9), so the first Encapsulate collapses it onto
	/// that point. For (10,20) and (30,5) the result has min (10,5) and size (20,15). A null list
	/// returns the inverted box unchanged.
	/// </summary>
	private Bounds GetDotBounds(List<Vector2> dots)
	{
		// Start with an inverted bounding box
		Bounds retVal = new Bounds();
		retVal.SetMinMax(new Vector3(1e9f, 1e9f, 0), new Vector3(-1e9f, -1e9f, 0));

		if (dots == null)
		{
			return retVal;
		}

		foreach (Vector2 v in dots)
		{
			retVal.Encapsulate(new Vector3(v.x, v.y, 0));
		}

		return retVal;
	}

	/// <summary>
	/// Reads the pattern's points from the image-to-line component, shifts them so the bounds'
	/// minimum sits at a container offset, and creates one dot per point in order, giving each its
	/// list index.
	/// </summary>
	private void InitDotsV2()
	{
		MgConnectTheDotsImageToLineScript imageToLineScript = gameObject.GetComponent<MgConnectTheDotsImageToLineScript>();
		if (imageToLineScript == null)
		{
			Debug.LogError("MgConnectTheDots: imageToLineScript = null");
			return;
		}

		Bounds dotBounds = GetDotBounds(imageToLineScript.lines);

		// Fixed container size in layout units: width is used to centre the pattern horizontally,
		// height as a vertical offset from the container's top.
		float containerWidth = 370;
		float containerHeight = 95;

		// Centres the pattern in the 370-wide area: a 170-wide pattern gives offsetX = xMin + (370
		// - 170) / 2 = xMin + 100.
		float offsetX = mGameContainerWidget.relativeRect.xMin + ((containerWidth - dotBounds.size.x) / 2);
		float offsetY = mGameContainerWidget.relativeRect.yMin + containerHeight;

		// The half-dot-size subtracted here is added back in
		// GetAbsoluteScreenPositionFromDotPosition, so the two cancel in the final screen
		// position.
		for (int i = 0; i < imageToLineScript.lines.Count; i++)
		{
			CreateDotObject3D(GenerateDotNameFronIndex(i),
				new Vector2(
				imageToLineScript.lines[i].x - dotBounds.min.x + offsetX - mDotSize.x / 2,
				imageToLineScript.lines[i].y - dotBounds.min.y + offsetY - mDotSize.y / 2), i, null);
		}

		// Dot 0 is the start dot: it gets the start-dot component and, when the configured shader
		// exists, a new material in place of the default one.
		if (mDotList[0] != null)
		{
			mDotList[0].mDotGameObject.AddComponent<MgConnectTheDotsStartDotScript>();
			Shader shader = Shader.Find(mStartDotShaderName);
			if (shader != null)
			{
				mDotList[0].mDotGameObject.GetComponent<Renderer>().material = new Material(shader);
			}
		}
	}

	private string GenerateBgLineNameFronIndex(int index)
	{
		return string.Format("MgConnectDot_BgLine_{0}", index);
	}

	private string GenerateConstraintLineNameFronIndex(int index)
	{
		return string.Format("{0}_{1}", mConstraintLineNamePrefix, index);
	}

	private void OnLoadBgLineAssetCallback(string path, System.Object gameObject, System.Object param)
	{
	}

	private GameObject CreateConnectBgLineAsset()
	{
		return null;
	}

	/// <summary>
	/// Stretches a line model between two world points: it is centred at the midpoint, its height
	/// scaled to half the distance, its width scaled by mPatternLineWidth, and it is rotated so its
	/// up axis points from the first point to the second.
	/// </summary>
	private void GenerateConnectedBgLine(Vector3 posWorld1, Vector3 posWorld2)
	{
		GameObject line = CreateConnectBgLineAsset();
		
		line.name = GenerateBgLineNameFronIndex(mBgLineList.Count);

		// The game object is actually modeled with height of 2, thus we need to half the height and scale it by the pattern line widht
		line.transform.position = (posWorld1 + posWorld2) / 2;
		// Points 3 units apart give a y scale of 1.5 × the model's own y scale; since the model is
		// 2 units tall, the line spans exactly 3 units.
		line.transform.localScale = new Vector3(mPatternLineWidth * line.transform.localScale.x, (Vector3.Distance(posWorld1, posWorld2) / 2) * line.transform.localScale.y, mPatternLineWidth * line.transform.localScale.z);
		line.transform.localRotation = Quaternion.FromToRotation(Vector3.up, posWorld2 - posWorld1);

		// A shader name that is not found keeps the model's existing material, which the colour
		// below is then applied to.
		Shader shader = Shader.Find(mPatternLineShaderName);
		if (shader != null)
		{
			line.GetComponent<Renderer>().material = new Material(shader);
		}

		if (line.GetComponent<Renderer>().material != null)
		{
			line.GetComponent<Renderer>().material.color = new Color(mPatternLineColorRed, mPatternLineColorGreen, mPatternLineColorBlue);
		}

		line.layer = mGameLayer;

		mBgLineList.Add(line);
	}

	/// <summary>
	/// Same placement as GenerateConnectedBgLine but on a fresh cylinder primitive (2 units tall),
	/// so the y scale is just half the distance and both widths are mConstraintLineWidth.
	/// </summary>
	private void GenerateConstraintLine(Vector3 posWorld1, Vector3 posWorld2)
	{
		GameObject line = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
		line.name = GenerateConstraintLineNameFronIndex(mConstraintLineList.Count);
		
		// The game object is actually modeled with height of 2, thus we need to half the height and scale it by the pattern line widht
		line.transform.position = (posWorld1 + posWorld2) / 2;
		line.transform.localScale = new Vector3(mConstraintLineWidth, (Vector3.Distance(posWorld1, posWorld2) / 2), mConstraintLineWidth);
		line.transform.localRotation = Quaternion.FromToRotation(Vector3.up, posWorld2 - posWorld1);
		
		line.GetComponent<Renderer>().material.color = Color.white;
		line.layer = mGameLayer;
		// A hidden constraint line keeps its collider, so it still takes part in game-layer
		// raycasts.
		line.GetComponent<Renderer>().enabled = (mConstraintAreaVisible == 0) ? false : true;
		
		mConstraintLineList.Add(line);
	}

	/// <summary>
	/// Loads the pattern mesh prefab and places it at screen centre, mDistanceFromCamera in front
	/// of the camera, on the game layer; its name is what the mouse raycasts compare against
	/// mPatternGOName.
	/// </summary>
	private void InitializePatternAsset()
	{
		UnityEngine.Object patternGO = DownloadManager.LoadFromResources("MgConnectTheDots_Pattern001.prefab");
		if (patternGO == null)
		{
			Debug.LogError("Failed to load MgConnectTheDots_Pattern001.prefab");
			return;
		}
		
		mPatternGO = Instantiate(patternGO, Vector3.zero, Quaternion.identity) as GameObject;
		mPatternGO.name = mPatternGOName;
		// Screen.height - Screen.height/2 is the vertical middle of the screen, so the mesh is
		// centred on both axes.
		mPatternGO.transform.position = CameraController.Instance.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width/2f, Screen.height - Screen.height/2f, mDistanceFromCamera));
		mPatternGO.layer = mGameLayer;
	}

	private void DrawConnectedLines()
	{
	}

	private void DestroyDotObject()
	{
		for (int i = 0; i < mDotList.Count; i++)
		{
			Destroy(mDotList[i].mDotGameObject);
		}

		mDotList.Clear();
	}

	private void DestroyBgLine()
	{
		for (int i = 0; i < mBgLineList.Count; i++)
		{
			Destroy(mBgLineList[i]);
		}

		mBgLineList.Clear();
	}

	private void DestroyConstraintLine()
	{
		for (int i = 0; i < mConstraintLineList.Count; i++)
		{
			Destroy(mConstraintLineList[i]);
		}

		mConstraintLineList.Clear();
	}

	/// <summary>
	/// Builds a round from scratch: direction and lines are reset before InitDotsV2 refills
	/// mDotList from the pattern points, and the pattern mesh is loaded last.
	/// </summary>
	private void RestartGame()
	{
		mDotList.Clear();
		mDotDirection = DotDirection.None;

		DestroyBgLine();
		DestroyConstraintLine();

		InitDotsV2();

		InitializePatternAsset();
	}

	/// <summary>
	/// Resets a failed attempt without rebuilding anything: click state, colours and mouse flags
	/// are cleared, every dot except the start dot is hidden, and the drawn trail is removed.
	/// </summary>
	private void StartoverGame()
	{
		mDotDirection = DotDirection.None;

		mMouseTracing = false;
		mMouseLeftButtonDown = false;

		for (int i = 0; i < mDotList.Count; i++)
		{
			mDotList[i].mDotStatus = DotObject.DotStatus.None;
			mDotList[i].mTimeStampClicked = 0;
			mDotList[i].mDotGameObject.GetComponent<Renderer>().material.color = mNormalColor;
			// Dot 0 keeps its renderer state so the start point stays as it was; all other dots
			// are hidden regardless of mKeyDotVisible.
			if (i != 0)
			{
				mDotList[i].mDotGameObject.GetComponent<Renderer>().enabled = false;
			}
		}

		MgConnectTheDotsLineRendererScript lineRendererScript = gameObject.GetComponent<MgConnectTheDotsLineRendererScript>();
		if (lineRendererScript != null)
		{
			lineRendererScript.ClearLines();
		}
	}

	private bool IsAnyDotClicked()
	{
		foreach (DotObject dotObject in mDotList)
		{
			if (dotObject.mDotStatus != DotObject.DotStatus.None)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Earliest click by time stamp among dots with a time stamp above zero; null when none has
	/// been clicked.
	/// </summary>
	private DotObject GetFirstClickedDot()
	{
		DotObject dotObject = null;
		foreach (DotObject dot in mDotList)
		{
			if (dot.mTimeStampClicked > 0)
			{
				if (dotObject == null)
				{
					dotObject = dot;
				}
				else if (dot.mTimeStampClicked < dotObject.mTimeStampClicked)
				{
					dotObject = dot;
				}
			}
		}

		return dotObject;
	}

	/// <summary>
	/// Latest click by time stamp among dots whose status is not None, whether the click was
	/// correct or wrong.
	/// </summary>
	private DotObject GetLastClickedDot()
	{
		DotObject dotObject = null;
		foreach (DotObject dot in mDotList)
		{
			if (dot.mDotStatus != DotObject.DotStatus.None)
			{
				if (dotObject == null)
				{
					dotObject = dot;
				}
				else if (dot.mTimeStampClicked > dotObject.mTimeStampClicked)
				{
					dotObject = dot;
				}
			}
		}

		return dotObject;
	}

	private bool IsAnyDotFailed()
	{
		foreach (DotObject dotObject in mDotList)
		{
			if (dotObject.mDotStatus == DotObject.DotStatus.WrongClick)
			{
				return true;
			}
		}

		return false;
	}

	private bool AreAllDotsClicked()
	{
		foreach (DotObject dotObject in mDotList)
		{
			if (dotObject.mDotStatus == DotObject.DotStatus.None)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Counts dots with a Correct or Wrong status; OnClickDotObject calls it after writing the new
	/// status, so the count includes the dot just clicked.
	/// </summary>
	private int GetDotClickedCount()
	{
		int nClicked = 0;
		foreach (DotObject dotObject in mDotList)
		{
			if (dotObject.mDotStatus == DotObject.DotStatus.CorrectClick ||
				dotObject.mDotStatus == DotObject.DotStatus.WrongClick)
			{
				nClicked++;
			}
		}
		
		return nClicked;
	}
	
	/// <summary>
	/// Gives the dot expected after d. For a Poly pattern of 5 dots, clockwise from index 4 wraps
	/// to 0 and anticlockwise from 0 wraps to 4; with no direction set it returns null. For a Path
	/// pattern it steps forward and the last dot returns itself.
	/// </summary>
	private DotObject GetNextDotObject(DotObject d)
	{
		if (d == null)
		{
			return null;
		}

		DotObject retVal = null;

		if (mPatternType == PatternType.Poly)
		{
			if (mDotDirection == DotDirection.ClockWise)
			{
				if (d.mIndex == mDotList.Count - 1)
				{
					retVal = mDotList[0];
				}
				else
				{
					retVal = mDotList[d.mIndex + 1];
				}
			}
			else if (mDotDirection == DotDirection.AntiClockWise)
			{
				if (d.mIndex == 0)
				{
					retVal = mDotList[mDotList.Count - 1];
				}
				else
				{
					retVal = mDotList[d.mIndex - 1];
				}
			}
		}
		else if (mPatternType == PatternType.Path)
		{
			if (d.mIndex == mDotList.Count - 1)
			{
				retVal = mDotList[mDotList.Count - 1];
			}
			else
			{
				retVal = mDotList[d.mIndex + 1];
			}
		}

		return retVal;
	}

	/// <summary>
	/// Fixes the direction once, from the first clicked dot and the second dot. Returns true if a
	/// direction is already set, false if the second dot is not a neighbour of the first on the
	/// ring.
	/// </summary>
	private bool SetupDotDirection(DotObject secondDot)
	{
		if (mDotDirection != DotDirection.None)
		{
			return true;
		}

		DotObject firstDot = GetFirstClickedDot();
		if (firstDot == null)
		{
			return false;
		}

		// If the first is dot 0
		if (firstDot.mIndex == 0)
		{
			// With 5 dots, first 0 then 1 gives ClockWise and first 0 then 4 gives AntiClockWise;
			// with only 2 dots the first test wins, so 0 then 1 is always ClockWise.
			if (secondDot.mIndex == (firstDot.mIndex + 1))
			{
				mDotDirection = DotDirection.ClockWise;
			}
			else if (secondDot.mIndex == mDotList.Count - 1)
			{
				mDotDirection = DotDirection.AntiClockWise;
			}
			else
			{
				return false;
			}
		}
		// If the first is the ending dot
		else if (firstDot.mIndex == mDotList.Count - 1)
		{
			// First 4 then 0 (of 5) wraps forward, so ClockWise; first 4 then 3 is AntiClockWise.
			if (secondDot.mIndex == 0)
			{
				mDotDirection = DotDirection.ClockWise;
			}
			else if (secondDot.mIndex == (firstDot.mIndex - 1))
			{
				mDotDirection = DotDirection.AntiClockWise;
			}
			else
			{
				return false;
			}
		}
		else
		{
			if (secondDot.mIndex == (firstDot.mIndex + 1))
			{
				mDotDirection = DotDirection.ClockWise;
			}
			else if (secondDot.mIndex == (firstDot.mIndex - 1))
			{
				mDotDirection = DotDirection.AntiClockWise;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Records a click on one dot: status and Time.time are stored first, then visibility, colour
	/// and milestone sound follow from the new status.
	/// </summary>
	private bool OnClickDotObject(int dotIndex, DotObject.DotStatus status)
	{
		if (dotIndex < 0 || dotIndex >= mDotList.Count)
		{
			Debug.LogError(string.Format("MgConnectTheDots.OnClickDotObject: dotIndex is out of range ({0})", dotIndex));
			return false;
		}

		mDotList[dotIndex].mDotStatus = status;
		mDotList[dotIndex].mTimeStampClicked = Time.time;

		// The start dot, and the end dot of a Path pattern, are made visible when clicked even if
		// key dots are hidden.
		if ((dotIndex == 0) || 
			((dotIndex == (mDotList.Count - 1)) && (mPatternType == PatternType.Path)))
		{
			mDotList[dotIndex].mDotGameObject.GetComponent<Renderer>().enabled = true;
		}

		if (status == DotObject.DotStatus.CorrectClick)
		{
			mDotList[dotIndex].mDotGameObject.GetComponent<Renderer>().material.color = mCorrectColor;

			if (mPatternType == PatternType.Path)
			{
				if ((dotIndex == 0) || (dotIndex == mDotList.Count - 1))
				{
					StartCoroutine("PlaySoundForMilestoneSuccess", 0.2f);
				}
			}
			else if (mPatternType == PatternType.Poly)
			{
				if (dotIndex == 0)
				{
					// For a Poly pattern, dot 0 sounds a milestone when it is the first click
					// (count 1) or when its click makes every dot clicked (count equals the list
					// size), closing the loop.
					if ((GetDotClickedCount() == 1) || (GetDotClickedCount() == mDotList.Count))
					{
						StartCoroutine("PlaySoundForMilestoneSuccess", 0.2f);
					}
				}
			}
		}

		if (status == DotObject.DotStatus.WrongClick)		
		{
			mDotList[dotIndex].mDotGameObject.GetComponent<Renderer>().material.color = mIncorrectColor;
		}

		return true;
	}

	private void SetupQuitString(string strMessage)
	{
		mFinalMessage = strMessage;
	}

	/// <summary>
	/// Checked only once every dot has a status. Returns false when dotBase is the dot clicked
	/// last, so a repeated click on it is ignored.
	/// </summary>
	private bool DoesWinOrLoseGame(DotObject dotBase)
	{
		if (dotBase == null)
		{
			return false;
		}

		if (IsQuitingGame())
		{
			return false;
		}

		if (dotBase.mDotStatus == DotObject.DotStatus.None)
		{
			return false;
		}

		if (AreAllDotsClicked())
		{
			DotObject firstDot = GetFirstClickedDot();
			DotObject lastDot = GetLastClickedDot();

			if ((firstDot != null) && (lastDot != null))
			{
				if (lastDot.mName == dotBase.mName)
				{
					return false;
				}

				DotObject nextDot = GetNextDotObject(lastDot);
				if (nextDot != null)
				{
					// A win needs every dot clicked, none of them wrongly, and the loop closed back
					// on the first clicked dot as the correct next one; any other click once all are
					// clicked returns true without setting a win message.
					if ((nextDot.mIndex == dotBase.mIndex) && (firstDot.mIndex == dotBase.mIndex) && !IsAnyDotFailed())
					{
						StartCoroutine("PlaySoundForMilestoneSuccess", 0.2f);
						SetupQuitString(winMessage);
						return true;
					}
					else
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Runs the win check for a Poly pattern; its result is discarded, so only a stored win message
	/// has an effect.
	/// </summary>
	private void OnUpdatePloyPattern(DotObject dotBase)
	{
		if (IsQuitingGame())
		{
			return;
		}

		DoesWinOrLoseGame(dotBase);
	}

	/// <summary>
	/// A Path pattern wins as soon as every dot has a status and none of them is WrongClick.
	/// </summary>
	private void OnUpdatePathPattern(DotObject dotBase)
	{
		if (IsQuitingGame())
		{
			return;
		}

		if (AreAllDotsClicked())
		{
			if (!IsAnyDotFailed())
			{
				SetupQuitString(winMessage);
			}
		}
	}

	/// <summary>
	/// Applies one click on dotBase. The checks run in order, and the first that applies decides
	/// the outcome: a re-click on a Poly dot or a fully clicked Path goes to the win checks, the
	/// first click is always correct, the second click must set a direction, any earlier wrong
	/// click makes this one wrong, and otherwise the click must be the expected next dot.
	/// </summary>
	private void ProcessDotClicked(DotObject dotBase)
	{
		if (dotBase == null)
		{
			return;
		}

		if (mPatternType == PatternType.Poly)
		{
			if (dotBase.mDotStatus != DotObject.DotStatus.None)
			{
				OnUpdatePloyPattern(dotBase);
				return;
			}
		}
		else if (mPatternType == PatternType.Path)
		{
			if (AreAllDotsClicked())
			{
				OnUpdatePathPattern(dotBase);
				return;
			}
		}

		// If no dot has been clicked, we must click the first dot
		if (!IsAnyDotClicked())
		{
			OnClickDotObject(dotBase.mIndex, DotObject.DotStatus.CorrectClick);
			return;
		}

		// If total number of dot clicked is just 1,
		// We are deciding the moving direction
		if ((GetDotClickedCount() == 1) && !SetupDotDirection(dotBase))
		{
			// A second click that is not a neighbour of the first is marked wrong, and the
			// direction stays None for the next attempt.
			OnClickDotObject(dotBase.mIndex, DotObject.DotStatus.WrongClick);
			return;
		}

		// A single wrong click makes every later new click wrong too, so a failed round cannot
		// recover without StartoverGame.
		if (IsAnyDotFailed())
		{
			OnClickDotObject(dotBase.mIndex, DotObject.DotStatus.WrongClick);
			return;
		}

		DotObject lastClickedDot = GetLastClickedDot();
		if (lastClickedDot == null)
		{
			return;
		}
		
		DotObject nextValidDot = GetNextDotObject(lastClickedDot);
		if (nextValidDot == null)
		{
			return;
		}

		// Compares names of list entries, which relies on mIndex matching the list position set in
		// InitDotsV2.
		if (nextValidDot.mName == mDotList[dotBase.mIndex].mName)
		{
			OnClickDotObject(dotBase.mIndex, DotObject.DotStatus.CorrectClick);
		}
		else
		{
			OnClickDotObject(dotBase.mIndex, DotObject.DotStatus.WrongClick);
		}
	}

	private DotObject GetDotObjectFromWidgetName(string name)
	{
		foreach (DotObject dotObject in mDotList)
		{
			if (dotObject.mName == name)
			{
				return dotObject;
			}
		}

		return null;
	}

	/// <summary>
	/// Converts a position relative to the game container into screen space: both widgets' offsets
	/// and half the dot size are added, and y is flipped with Screen.height because the widget
	/// layout counts y downward and screen space counts it upward.
	/// </summary>
	private Vector3 GetAbsoluteScreenPositionFromDotPosition(float dx, float dy, float dz)
	{
		return new Vector3(
			dx + microgameWidget.relativeRect.x + mGameContainerWidget.relativeRect.x + (mDotSize.x / 2),
			Screen.height - (dy + microgameWidget.relativeRect.y + mGameContainerWidget.relativeRect.y + (mDotSize.y / 2)),
			dz);
	}

	/// <summary>
	/// Forwards a mouse position to the draw-line component when that component exists.
	/// </summary>
	private void UpdateDotObject(Vector2 posMouse)
	{
		MgConnectTheDotsDrawLineScript drawLineScript = gameObject.GetComponent<MgConnectTheDotsDrawLineScript>();
		if (drawLineScript != null)
		{
			drawLineScript.MouseClickPosition(new Vector3(posMouse.x, posMouse.y, 0.0f));
		}
	}

	private void DotOnMouseClick(UIWidget widget, KeyCode key, Vector2 pos)
	{
	}

	/// <summary>
	/// Runs from both CleanUp and OnDestroy. It removes the pattern objects, helper components,
	/// dots and lines, then fades out and destroys the root widget over one second.
	/// </summary>
	private void DestroyResources()
	{
		// Destroy game objects
		DestroyGameObjects();

		// Destroy scripts
		DestroyScripts();

		// Destroy dots and lines
		DestroyDotObject();
		DestroyBgLine();
		DestroyConstraintLine();

		USFadeOutAndDestroy fadeOutScript = microgameWidget.AddScript<USFadeOutAndDestroy>();
		fadeOutScript.duration = 1f;
	}

	protected override void CleanUp()
	{
		DestroyResources();
	}

	/// <summary>
	/// Only the win message is handled: quitting is locked in and the completion sequence starts.
	/// Any other message is logged, and because OnUpdate does nothing in Quiting it is not retried.
	/// </summary>
	private void QuitGame(string message)
	{
		if (message == winMessage)
		{
			mQuitingGame = true;
			mGameStatus = GameStatus.Quiting;
			OnGameCompleted();
		}
		else
		{
			Debug.LogError("MgConnectTheDots.QuitGame.message = " + message);
		}
	}

	private void OnUpdateDotClicked()
	{
		if (!AreAllDotsClicked())
		{
			if (IsAnyDotFailed())
			{
			}
			else
			{
			}
		}
		else
		{
			if (IsAnyDotFailed())
			{
			}
			else
			{
			}
		}
	}

	/// <summary>
	/// Unregisters the handlers added in Awake, using new delegates built from the same methods,
	/// and then releases resources.
	/// </summary>
	private void OnDestroy()
	{
		Mouse.Instance.RemoveOnClick(new Mouse.OnMouseClick(OnMouseClick));
		Mouse.Instance.RemoveOnMove(new Mouse.OnMouseMove(OnMouseMove));
		Mouse.Instance.RemoveOnButton(new Mouse.OnMouseButton(OnMouseButton));

		DestroyResources();
	}

	/// <summary>
	/// Casts from the camera through the mouse position; the y flip makes a top-origin mouse
	/// position fit ScreenPointToRay. Only hits on the start marker or the pattern mesh forward the
	/// position to the draw-line component.
	/// </summary>
	private bool UpdateDotObjectForMouseClickAndMove(Vector2 posMouse)
	{
		MgConnectTheDotsMainCameraScript mainCameraScript = gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
		if (mainCameraScript != null)
		{
			RaycastHit hit;
			Ray ray = mainCameraScript.cameraObject.GetComponent<Camera>().ScreenPointToRay(new Vector3(posMouse.x, Screen.height - posMouse.y, 0));
			// The mask 1 << mGameLayer limits the ray to the game layer, so only dots, lines, the
			// pattern mesh and objects on that layer can be hit.
			if (Physics.Raycast(ray, out hit, mRayCastDistance, 1 << mGameLayer))
			{
				if (hit.collider.gameObject.name.StartsWith(mPatternPosition1) || hit.collider.gameObject.name.StartsWith(mPatternGOName))
				{
					UpdateDotObject(posMouse);

					return true;
				}

				if (hit.collider.gameObject.name.StartsWith(mPatternPosition2))
				{
				}
			}
		}

		return false;
	}

	/// <summary>
	/// A trace can only begin over the start marker; a press anywhere else leaves mMouseTracing
	/// false, so later moves are ignored.
	/// </summary>
	private void UpdateFirstDotObject(Vector2 posMouse)
	{
		MgConnectTheDotsMainCameraScript mainCameraScript = gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
		if (mainCameraScript != null)
		{
			RaycastHit hit;
			Ray ray = mainCameraScript.cameraObject.GetComponent<Camera>().ScreenPointToRay(new Vector3(posMouse.x, Screen.height - posMouse.y, 0));
			if (Physics.Raycast(ray, out hit, mRayCastDistance, 1 << mGameLayer))
			{
				if (hit.collider.gameObject.name.StartsWith(mPatternPosition1))
				{
					mMouseTracing = true;
					UpdateDotObject(posMouse);
				}
			}
		}
	}

	/// <summary>
	/// Adds one world-space trail point for the line renderer. Its depth is the camera's near plane
	/// plus 0.05, so the trail draws just in front of the camera and ahead of the pattern.
	/// </summary>
	private void AddMouseTrail(Vector2 pos)
	{
		MgConnectTheDotsMainCameraScript mainCameraScript = gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
		MgConnectTheDotsLineRendererScript lineRendererScript = gameObject.GetComponent<MgConnectTheDotsLineRendererScript>();
		
		if (mainCameraScript == null)
		{
			Debug.LogError("MgConnectTheDots: MgConnectTheDotsMainCameraScript not found");
		}

		if (lineRendererScript == null)
		{
			Debug.LogError("MgConnectTheDots: MgConnectTheDotsLineRendererScript not found");
		}

		if (mainCameraScript != null && lineRendererScript != null)
		{
			Vector3 posWorld = mainCameraScript.cameraObject.GetComponent<Camera>()
					.ScreenToWorldPoint(new Vector3(pos.x, Screen.height - pos.y, mainCameraScript.cameraObject.GetComponent<Camera>().near + 0.05f));
			lineRendererScript.linePoints.Add(posWorld);
		}
	}

	private void WinTheGame()
	{
		StartCoroutine("PlaySoundForMilestoneSuccess", 0.2f);
		SetupQuitString(winMessage);
	}

	/// <summary>
	/// Decides each move of an active trace: over the start marker or the pattern mesh it extends
	/// the trail, over the end marker it wins, and it returns false when the ray hits nothing or
	/// hits any other object.
	/// </summary>
	private bool OnUpdateMouseTrail(Vector2 posMouse)
	{
		MgConnectTheDotsMainCameraScript mainCameraScript = gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
		if (mainCameraScript != null)
		{
			RaycastHit hit;
			Ray ray = mainCameraScript.cameraObject.GetComponent<Camera>().ScreenPointToRay(new Vector3(posMouse.x, Screen.height - posMouse.y, 0));
			if (Physics.Raycast(ray, out hit, mRayCastDistance, 1 << mGameLayer))
			{
				if (hit.collider.gameObject.name.StartsWith(mPatternPosition1) || hit.collider.gameObject.name.StartsWith(mPatternGOName))
				{
					AddMouseTrail(posMouse);

					return true;
				}

				// Reaching the end marker only stores the win message; the game quits when
				// OnUpdate next sees it, and further moves in the meantime call WinTheGame again.
				if (hit.collider.gameObject.name.StartsWith(mPatternPosition2))
				{
					WinTheGame();

					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Acts only during an active trace. Leaving the pattern plays the miss animation and calls
	/// StartoverGame, which clears both mouse flags, so the player must press on the start marker
	/// again.
	/// </summary>
	private bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		if (IsQuitingGame())
		{
			return true;
		}

		if (mMouseLeftButtonDown && mMouseTracing)
		{
			UpdateDotObjectForMouseClickAndMove(pos);

			if (!OnUpdateMouseTrail(pos))
			{
				PlayAnimationAndSound(missAnimationName, "PlaySoundForGameFailed");
				StartoverGame();
			}
		}

		return true;
	}

	private bool OnMouseClick(KeyCode key, Vector2 pos)
	{
		return true;
	}

	/// <summary>
	/// A press starts a trace only with the left button and only when no trace is running;
	/// releasing during a trace counts as a miss and resets the attempt.
	/// </summary>
	private bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		if (IsQuitingGame())
		{
			return true;
		}

		if (isDown)
		{
			if (key == KeyCode.Mouse0 && !mMouseTracing)
			{
				mMouseLeftButtonDown = true;
				UpdateFirstDotObject(pos);
			}
		}
		else
		{
			if (mMouseLeftButtonDown && mMouseTracing)
			{
				mMouseTracing = false;
				mMouseLeftButtonDown = false;

				PlayAnimationAndSound(missAnimationName, "PlaySoundForGameFailed");
				StartoverGame();
			}
		}

		return true;
	}

	/// <summary>
	/// Starts the sound coroutine by method name, so renaming any PlaySound coroutine breaks this
	/// call at runtime rather than at compile time.
	/// </summary>
	private void PlayAnimationAndSound(string animationName, string soundMethodName)
	{
		StartCoroutine(soundMethodName);
		PlayAnimation(animationName);
	}

	/// <summary>
	/// Plays the checkmark sound once; the wait that follows delays nothing else, and dtime is not
	/// read.
	/// </summary>
	private IEnumerator PlaySoundForMilestoneSuccess(float dtime)
	{
		SoundManager.Instance.Play("SFX_mini_games_swap_checkmark");
		yield return new WaitForSeconds(0.3f);
	}

	private IEnumerator PlaySoundForWinSequence()
	{
		SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_swap_ending_sequence"), SoundManager.VolumeSource.Sounds, false);
		yield return new WaitForSeconds(0.3f);
	}

	private IEnumerator PlaySoundForGameFailed()
	{
		SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_minor_failure"), SoundManager.VolumeSource.Sounds, false);
		yield return new WaitForSeconds(0.3f);
	}

	/// <summary>
	/// Stops the background music only if one was configured, matching the SetBGM condition in
	/// LayoutLoaded, before the base class closes the game.
	/// </summary>
	public override void CloseMG()
	{
		if (!string.IsNullOrEmpty(mAudioBGM))
		{
			RemoveBGM();
		}

		base.CloseMG();
	}
}
