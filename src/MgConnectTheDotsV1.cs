/*
 * Runs a connect-the-dots microgame. A helper component supplies an ordered list of 2D points, and
 * these become sphere dots joined by pattern cylinders and collidable constraint cylinders, all on
 * one raycast layer. Startup begins in SetConfiguration, which loads the UI layout. LayoutLoaded
 * then sets the state to Loading, and OnUpdate polls the asset loader and calls PreStartGame. The
 * one-shot OnDotGenerated notification builds the board through RestartGame. During play, the
 * Mouse callbacks registered in Awake start a drag on the start dot, raycast each move against
 * dots and constraint lines, and reset progress through StartoverGame when the pointer leaves the
 * band or the button is released. Every step reads and writes the same dot list, travel direction
 * and mFinalMessage; storing the win message there is picked up by the next update, which ends the
 * game through QuitGame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

////////////////////////////
public class MgConnectTheDotsV1 : MicroGameBehaviour
{
    /// <summary>
    /// Drives OnUpdate: Initializing until the layout is loaded, Loading while the asset loader is
    /// not ready, Playing once PreStartGame has run, and Quiting after the final message is
    /// handled; nothing moves the state back.
    /// </summary>
    private enum GameStatus
    {
        Initializing,
        Loading,
        Playing,
        Quiting
    }

    /// <summary>
    /// One target point per entry in the helper's point list; mIndex equals its position in
    /// mDotList, which GetNextDotObject and SetupDotDirection rely on when they index neighbours.
    /// </summary>
    private class DotObject
    {
        /// <summary>
        /// None means not yet reached; CorrectClick and WrongClick both count as clicked for
        /// AreAllDotsClicked and GetDotClickedCount, so wrong clicks still fill the board.
        /// </summary>
        public enum DotStatus
        {
            None,
            CorrectClick,
            WrongClick
        }

        public GameObject        mDotGameObject = null;
        public UISubPicture      mUISubPicture  = null;
        public DotStatus         mDotStatus     = DotStatus.None;
        /// <summary>
        /// Stays -1 unless CreateDotObject3D is given a non-negative index.
        /// </summary>
        public int               mIndex         = -1;
        public string            mName          = string.Empty;
        /// <summary>
        /// Container-relative UI pixel coordinates with y growing downward;
        /// GetAbsoluteScreenPositionFromDotPosition turns them into screen coordinates.
        /// </summary>
        public Vector2           mPosition;
        /// <summary>
        /// Time.time of the latest click; -1 means never clicked, StartoverGame resets it to 0, and
        /// GetFirstClickedDot only counts values above 0.
        /// </summary>
        public float             mTimeStampClicked = -1.0f;
        /// <summary>
        /// Screen position computed at creation, with z set to mDistanceFromCamera.
        /// </summary>
        public Vector3           mScreenPosition;

        // constructor
        public DotObject(float x, float y)
        {
            this.mPosition.x = x;
            this.mPosition.y = y;
        }
    }

    /// <summary>
    /// Travel order around a Poly pattern: ClockWise walks to increasing indexes and wraps from the
    /// last dot to 0, AntiClockWise the reverse; None until SetupDotDirection sees the second dot.
    /// </summary>
    private enum DotDirection
    {
        None,
        ClockWise,
        AntiClockWise
    }

    /// <summary>
    /// Poly closes the outline and can be traced from the start dot in either direction; Path is an
    /// open chain that GetNextDotObject follows in increasing index order.
    /// </summary>
    private enum PatternType
    {
        Poly,
        Path
    }

    /// <summary>
    /// Notification posted when the point list is ready; OnDotGenerated removes its listener on the
    /// first call, so it handles only one.
    /// </summary>
    private const string mNotificationString =  "OnDotGenerated";
    public const string mNotificationAnimationCompletedString = "OnAssetAnimationCompleted";

    /// <summary>
    /// Raycast hits are classified by name prefix, so dots and constraint lines must keep names
    /// built from these two prefixes.
    /// </summary>
    private const string mDotGameObjectNamePrefix     = "MgConnectTheDots_DotName";
    private const string mConstraintLineNamePrefix    = "MgConnectDot_ConstraintLine";
    private const string mUILayoutFilePath            = "UI/Layouts/Task/MicroConnectDots_Layout.txt";
    private const string mContainerRootWidgetName     = "root uiwidget MicroConnectDots_Layout";
    private const string mGameContainerWidgetName     = "MicroConnectDots";
    private const string mWidgetGameWindowName        = "Game Window";
    private const string mFaceDotNormalName           = "Icon Dot-Normal";
    private const string mFaceDotCorrectName          = "Icon Dot-Correct";
    private const string mFaceDotIncorrectName        = "Icon Dot-Incorrect";
    /// <summary>
    /// Separates alternative image names inside the configured texture name.
    /// </summary>
    private const char   mPatternImageNameSeparator   = ';';
    private const string mPatternImagePath            = "UI/Skins/Task/MgConnectTheDots/";
    /// <summary>
    /// Separates the parts of a single image name; the last part carries the pattern key read by
    /// SetupPatternType.
    /// </summary>
    private const char   mPatternSeparator            = '_';
    private const string mPatternKeyStringPoly        = "poly";
    private const string mPatternKeyStringPath        = "path";
    private const string mBgLineAssetName             = "MicroConnectDots_BgLineAssetCube";

    public static int gameLayer = RaycastLayer.Hidden;

    ////////////////////////////    
    private GameStatus                     mGameStatus = GameStatus.Initializing;
    private GameStatus                     gameStatus { get { return this.mGameStatus; } }
    private MgConnectTheDotsImageToLineScript mImageToLineScript;
    private UIWidget                       mGameContainerWidget = null;
    private UISubPicture                   mWidgetGameWindow = null;
    private List<DotObject>                mDotList = new List<DotObject>();
    private List<GameObject>               mBgLineList = new List<GameObject>();
    private List<GameObject>               mConstraintLineList = new List<GameObject>();
    private System.Random                  mRandom = new System.Random();
    /// <summary>
    /// Fixed by the second clicked dot and cleared by RestartGame and StartoverGame.
    /// </summary>
    private DotDirection                   mDotDirection = DotDirection.None;
    /// <summary>
    /// Empty while playing; any non-empty value is the signal OnUpdateGameStatusPlaying acts on.
    /// </summary>
    private string                         mFinalMessage = string.Empty;
    private string                         mImageTextureName = string.Empty;
    /// <summary>
    /// Used as the z depth for ScreenToWorldPoint, so every dot and line is placed at this distance
    /// from the camera.
    /// </summary>
    private float                          mDistanceFromCamera = 2.5f;
    private Vector3                        mDotSize    = new Vector3(0.1f, 0.1f, 0.1f);
    /// <summary>
    /// Set only in QuitGame; once true, the mouse handlers and the win checks return early.
    /// </summary>
    private bool                           mQuitingGame = false;
    private float                          mTrailColorRed    = 1.0f;
    private float                          mTrailColorGreen  = 1.0f;
    private float                          mTrailColorBlue   = 1.0f;
    /// <summary>
    /// Non-zero shows the dot spheres; zero hides them, but their colliders still take raycasts.
    /// </summary>
    private int                            mKeyDotVisible      = 0;
    /// <summary>
    /// Non-zero makes the constraint cylinders visible; raycasts hit them either way.
    /// </summary>
    private int                            mConstraintAreaVisible    = 0;
    private int                            mRandomImageName   = 1;    // 0 - the same random, 1 - different when the game restarts
    /// <summary>
    /// X and Z scale of each constraint cylinder, which sets the width of the band the mouse trail
    /// must stay inside (0.08 against the pattern line's 0.05 by default).
    /// </summary>
    private float                          mConstraintLineWidth = 0.08f;
    /// <summary>
    /// Default until SetupPatternType reads the chosen image name.
    /// </summary>
    private PatternType                    mPatternType = PatternType.Poly;
    private float                          mPatternLineWidth  = 0.05f;
    private float                          mPatternLineColorRed   = 1.0f;
    private float                          mPatternLineColorGreen = 1.0f;
    private float                          mPatternLineColorBlue  = 1.0f;
    private string                         mTrailShaderName = string.Empty;
    private string                         mPatternLineShaderName = string.Empty;
    private string                         mStartDotShaderName = string.Empty;
    /// <summary>
    /// Every dot and line object is given this layer, and it is the only layer the raycasts test;
    /// Awake also registers the mouse handlers on it.
    /// </summary>
    private int                            mGameLayer = MgConnectTheDots.gameLayer;
    /// <summary>
    /// Dot colours for the three DotStatus values; StartoverGame restores mNormalColor.
    /// </summary>
    private Color                          mNormalColor    = Color.blue;
    private Color                          mCorrectColor   = Color.green;
    private Color                          mIncorrectColor = Color.red;
    /// <summary>
    /// Maximum ray length for every dot and constraint-line hit test.
    /// </summary>
    private float                          mRayCastDistance = 10.0f;
    private GameObject                     mBgLineAssetGO = null;
    /// <summary>
    /// True from a left press that starts a drag until the matching release; mouse moves are
    /// ignored otherwise.
    /// </summary>
    private bool                           mMouseLeftButtonDown = false;

    public float distanceFromCamera { get { return this.mDistanceFromCamera; } }

    ////////////////////////////
    void VerifyWidget(UIWidget widget, string name)
    {
        // Only logs; the caller keeps going with the null reference.
        if(null == widget)
        {
            UnityEngine.Debug.LogError(string.Format("MgConnectTheDots: {0} not found", name));
        }
    }

    ////////////////////////////
    void Awake() {
        // QuitGame compares against winMessage, so the string set here is the one that ends the
        // game.
        winMessage = "WinConnectTheDotsGame";
        loseMessage = "LoseConnectTheDotsGame";

        // Handlers are registered for the game layer and removed again in OnDestroy.
        Mouse.Instance.AddOnClick (mGameLayer, OnMouseClick);
        Mouse.Instance.AddOnMove  (mGameLayer, OnMouseMove);
        Mouse.Instance.AddOnButton(mGameLayer, OnMouseButton);
    }

    bool IsQuitingGame()
    {
        return this.mQuitingGame;
    }

    /// <summary>
    /// Polls once per frame while Loading; the state switches to Playing before PreStartGame, so
    /// later polls return at the guard and PreStartGame runs only once.
    /// </summary>
    void OnUpdateGameStatusLoading()
    {
        if(GameStatus.Loading != this.gameStatus)
            return;

        MgConnectTheDotsAssetLoadingScript scriptAssetLoading = gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>();
        if(null != scriptAssetLoading)
        {
            if(scriptAssetLoading.AreAssetsLoaded())
            {
                this.mGameStatus = GameStatus.Playing;
                this.PreStartGame();
            }
        }
    }

    void OnUpdateGameStatusPlaying()
    {
        // Every SetupQuitString call stores the win message, so this branch fires once after a
        // win; setting Quiting first keeps OnUpdate from reaching it again.
        if((this.mFinalMessage != string.Empty) && (false == mQuitingGame))
        {
            this.mGameStatus = GameStatus.Quiting;
            this.QuitGame(this.mFinalMessage);
        }
    }

    ////////////////////////////
    protected override void OnUpdate()
    {
        // The base update runs first, then the state-specific step; Initializing and Quiting do
        // nothing per frame.
        base.OnUpdate();

        switch(this.gameStatus)
        {
            case GameStatus.Initializing:
                break;

            case GameStatus.Loading:
                this.OnUpdateGameStatusLoading();
                break;

            case GameStatus.Playing:
                this.OnUpdateGameStatusPlaying();
                break;

            case GameStatus.Quiting:
                break;
        }
    }

    ////////////////////////////
    public void LayoutLoaded(string path, object treeNode, object windowType)
    {
		// Callback from DownloadManager.LoadAsset in SetConfiguration; the tree must be serialized
		// into the UI before any FindWidget below can locate the layout's widgets.
		SoundManager.Instance.Play("SFX_mini_games_swap_checkmark", SoundManager.VolumeSource.Sounds);
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);

        if (!string.IsNullOrEmpty(mAudioBGM))
        {
            SetBGM();
        }

        // microgameWidget and mGameContainerWidget supply the rect offsets used by
        // GetAbsoluteScreenPositionFromDotPosition, and OnDotGenerated refuses to build dots if
        // either is null.
        this.microgameWidget = UIManager.Instance.root.FindWidget(mContainerRootWidgetName, true);
        ChangeInstructionText();
        VerifyWidget(this.microgameWidget, mContainerRootWidgetName);
        MoveWidget(this.microgameWidget);
        
        this.mGameContainerWidget = UIManager.Instance.root.FindWidget(mGameContainerWidgetName, true);
        VerifyWidget(this.mGameContainerWidget, mGameContainerWidgetName);

        this.mWidgetGameWindow = UIManager.Instance.root.FindWidget(mWidgetGameWindowName, true) as UISubPicture;
        VerifyWidget(this.mWidgetGameWindow, mWidgetGameWindowName);

        this.InitEffects();

        // Switching to Loading before adding the loader component lets the next OnUpdate start
        // polling it.
        mGameStatus = GameStatus.Loading;

        MgConnectTheDotsAssetLoadingScript scriptAssetLoading = gameObject.AddComponent<MgConnectTheDotsAssetLoadingScript>();
        if(null != scriptAssetLoading)
        {
        }
    }

    ////////////////////////////
    private bool SetupPatternType()
    {
        // image name format - xxxxxxxx_xxx_poly1 (poly) or xxxxxxxxxx_xxx_path1 (path)
        string[] strings = this.mImageTextureName.Split(mPatternSeparator);    // "dewfwef", "wefewf", "poly1"/"path1"
        // Example: "abc_def_path1" splits into three parts, and the last one, "path1", selects
        // Path; a name with fewer than three parts falls back to Poly and returns false, and
        // PreStartGame continues in either case.
        if(strings.Length < 3)
        {
            this.mPatternType = PatternType.Poly;
            Debug.LogError("MgConnectTheDots.OnLoadTextureCallback: strings.Length < 3");
            return false;
        }

        // The poly key is tested first, so a last part containing both keys is treated as Poly;
        // the match ignores case and only needs the key as a substring.
        if(strings[strings.Length-1].ToLower().Contains(mPatternKeyStringPoly))
        {
            this.mPatternType = PatternType.Poly;
        }
        else if(strings[strings.Length-1].ToLower().Contains(mPatternKeyStringPath))
        {
            this.mPatternType = PatternType.Path;
        }
        else
        {
            this.mPatternType = PatternType.Poly;
            Debug.LogError("MgConnectTheDots.OnLoadTextureCallback: Invalid pattern type - " + strings[strings.Length-1]);
            return false;
        }

        return true;
    }

    ////////////////////////////
    private T SetupScript<T>() where T:MonoBehaviour
    {
        // Get-or-add, so calling it again reuses the existing component instead of stacking a
        // second one.
        T script = this.gameObject.GetComponent<T>();
        if(null != script)
        {
            return script;
        }

        script = this.gameObject.AddComponent<T>();
        if(null == script)
        {
            Debug.LogError("MgConnectTheDots: Failed to initialize the script " + typeof(T).ToString());
            return null;
        }

        return script;
    }

    ////////////////////////////
    private bool SetupScripts()
    {
        // The helper components are configured from the settings copied in SetConfiguration, which
        // therefore has to run before this.
        MgConnectTheDotsMainCameraScript scriptMainCamera = this.SetupScript<MgConnectTheDotsMainCameraScript>();
        if(null != scriptMainCamera)
        {
            scriptMainCamera.mouseTrailShaderName = this.mTrailShaderName;  // the shader used to draw mouse trails
        }

        MgConnectTheDotsDrawLineScript scriptDrawLine = this.SetupScript<MgConnectTheDotsDrawLineScript>();
        if(null != scriptDrawLine)
        {
            scriptDrawLine.Enabled = true;  // whether we want to draw the distortion trails
        }

        MgConnectTheDotsLineRendererScript scriptLineRenderer = this.SetupScript<MgConnectTheDotsLineRendererScript>();
        if(null != scriptLineRenderer)
        {
            scriptLineRenderer.lineColor = new Color(this.mTrailColorRed, this.mTrailColorGreen, this.mTrailColorBlue); // just to draw distortion trails
        }

        MgConnectTheDotsMiscScript scriptMisc = this.SetupScript<MgConnectTheDotsMiscScript>();
        if(null != scriptMisc)
        {
        }
            
        return true;
    }

    ////////////////////////////
    private void DestroyScripts()
    {
        // Removes the helper components added during setup; runs from DestroyResources on cleanup
        // or destruction.
        Destroy(this.gameObject.GetComponent<MgConnectTheDotsMiscScript>());
        Destroy(this.gameObject.GetComponent<MgConnectTheDotsDrawLineScript>());
        Destroy(this.gameObject.GetComponent<MgConnectTheDotsImageToLineScript>());
        Destroy(this.gameObject.GetComponent<MgConnectTheDotsLineRendererScript>());
        Destroy(this.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>());
        Destroy(this.gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>());
    }

    ////////////////////////////
    private void DestroyGameObjects()
    {
    }

    ////////////////////////////
    private void PreStartGame()
    {
        // Runs once, from OnUpdateGameStatusLoading, after the loader reports its assets ready.
        MgConnectTheDotsAssetLoadingScript scriptAssetLoading = gameObject.GetComponent<MgConnectTheDotsAssetLoadingScript>();
        if(null == scriptAssetLoading)
        {
            Debug.LogError("MgConnectTheDots: MgConnectTheDotsAssetLoadingScript not found");
            return;
        }

        // Reads mImageTextureName, which ParsePatternImageName has already reduced to a single
        // image name.
        SetupPatternType();

        // Subscribed here and removed in OnDotGenerated, so only the first notification builds the
        // board.
        NotificationService<object>.AddListener(mNotificationString, OnDotGenerated);

        /// create the dots
        this.mImageToLineScript = this.gameObject.GetComponent<MgConnectTheDotsImageToLineScript>();
        if (this.mImageToLineScript == null) this.mImageToLineScript = this.gameObject.AddComponent<MgConnectTheDotsImageToLineScript>();

        SetupScripts();
    }

    ////////////////////////////
    private void ParsePatternImageName()
    {
        // Runs from SetConfiguration before the layout loads; afterwards mImageTextureName holds
        // one name, which SetupPatternType later splits on '_'.
        if(this.mImageTextureName == string.Empty)
        {
            Debug.LogError("MgConnectTheDots.ParsePatternImageName = string.Empty");
            return;
        }

        // Example: "a_b_poly1;c_d_path2" gives two names; with mRandomImageName 0 the first is
        // kept, otherwise either is picked with equal chance.
        string[] names = this.mImageTextureName.Split(mPatternImageNameSeparator);
        if(names.Length == 0)
        {
            Debug.LogError("MgConnectTheDots.names.Length = 0");
            return;
        }

        if(mRandomImageName == 0)  // do not randomly select a pattern image - in this case, we always select the first pattern image
        {
            this.mImageTextureName = names[0];
        }
        else
        {
            int index = mRandom.Next(0, names.Length);   // random number generator is [minValue, maxValue), like [0, names.Length)
            if(index >= names.Length)
            {
                Debug.LogError("MgConnectTheDots: Pattern image index is out of range - " + index);
                this.mImageTextureName = names[0];  // by default, it is the first one
            }
            else
            {
                this.mImageTextureName = names[index];
            }
        }
    }

    ////////////////////////////
    public void SetConfiguration(IMicrogameConfiguration config) {
        // Entry point of the game: a configuration of any other type is logged and nothing starts.
        MgConnectTheDotsConfiguration c = config as MgConnectTheDotsConfiguration;
        if (c == null) {
            Debug.LogError("MgConnectTheDots: MgConnectTheDotsConfiguration = null");
            return;
        }

        mAudioBGM = c.audio_bgm;    // this is in the base
        mDotSize = new Vector3(c.mDotSizeX, c.mDotSizeY, c.mDotSizeZ);
        mImageTextureName = c.mImageTextureName;
        mTrailColorRed = c.mTrailColorRed;
        mTrailColorGreen = c.mTrailColorGreen;
        mTrailColorBlue = c.mTrailColorBlue;
        mConstraintLineWidth = c.mConstraintLineWidth;
        mKeyDotVisible = c.mKeyDotVisible;
        mConstraintAreaVisible = c.mConstraintAreaVisible;
        mPatternLineWidth = c.mPatternLineWidth;
        mPatternLineColorRed = c.mPatternLineColorRed;
        mPatternLineColorGreen = c.mPatternLineColorGreen;
        mPatternLineColorBlue = c.mPatternLineColorBlue;
        mTrailShaderName = c.mTrailShaderName;
        mPatternLineShaderName = c.mPatternLineShaderName;
        mRandomImageName = c.mRandomImageName;
        mStartDotShaderName = c.mStartDotShaderName;
        mInstruction = c.instruction;

        // Must run after mImageTextureName is copied and before the layout load begins the steps
        // that read it.
        ParsePatternImageName();

        // Asynchronous; LayoutLoaded continues the startup when the layout arrives.
        DownloadManager.LoadAsset(mUILayoutFilePath, LayoutLoaded, typeof(TreeNode), null, true);
    }

    void OnGameCompleted()
    {
        // Called from QuitGame on a win; starts the ending sequence, the ending sound, and the
        // last-hit animation with its win-sound coroutine.
        StartGoodJobSequence();
		SoundManager.Instance.Play("SFX_mini_games_swap_ending_sequence", SoundManager.VolumeSource.Sounds);
		PlayAnimationAndSound(lastHitAnimationName, "PlaySoundForWinSequence");
    }

    ////////////////////////////
    private void OnDotGenerated(object obj)     // called by the dot generating script to notify this script to generate the corresponding objects
    {
        // Removed first, so this handler builds the board only once.
        NotificationService<object>.RemoveListener(mNotificationString, OnDotGenerated);

        /// create objects for the dots
        MgConnectTheDotsImageToLineScript scriptlImageToLine = gameObject.GetComponent<MgConnectTheDotsImageToLineScript>();
        if(null != scriptlImageToLine && null != scriptlImageToLine.lines)
        {
            // At least two points are needed because lines join neighbouring dots; a single point
            // or none is logged and the board stays empty.
            if(scriptlImageToLine.lines.Count > 1)
            {
                // Both widgets are needed to convert dot positions to screen coordinates.
                if(null != microgameWidget && null != this.mGameContainerWidget)
                {
                    RestartGame();
                }
            }
            else
            {
                Debug.LogError("MgConnectTheDots.OnDotGenerated: Wrong dot count = " + scriptlImageToLine.lines.Count);
            }
        }
        else
        {
            Debug.LogError("MgConnectTheDots.OnDotGenerated: Pattern lines are not generated correctly");
        }
    }

    ////////////////////////////
    private string GenerateDotNameFronIndex(int index)
    {
        return string.Format("{0}_{1}", mDotGameObjectNamePrefix, index);
    }

    ////////////////////////////
    private void CreateDotObject3D(string name, Vector2 pos, int dotIndex, string faceName)
    {
        // The main camera turns the screen point into a world point at depth mDistanceFromCamera,
        // so the sphere appears where the UI position is on screen.
        Vector3 absPos = GetAbsoluteScreenPositionFromDotPosition(pos.x, pos.y, mDistanceFromCamera);
        Vector3 worldPos = CameraController.Instance.GetComponent<Camera>().ScreenToWorldPoint(absPos);

        DotObject dot     = new DotObject(pos.x, pos.y);
        // The sphere primitive comes with a collider, which the raycasts in the mouse handlers hit
        // even when the renderer is disabled below.
        dot.mDotGameObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        dot.mDotGameObject.name = name;
        dot.mDotGameObject.transform.position = worldPos;
        dot.mDotGameObject.transform.localScale = mDotSize;
        dot.mDotGameObject.GetComponent<Renderer>().receiveShadows = false;
        dot.mDotGameObject.GetComponent<Renderer>().castShadows = false;
        dot.mDotGameObject.GetComponent<Renderer>().material.color = this.mNormalColor;
        dot.mDotGameObject.layer = this.mGameLayer;             // the object will not be drawn on the normal camera
        dot.mDotGameObject.GetComponent<Renderer>().enabled = (mKeyDotVisible != 0 ? true : false);          // we are using raycast to find in case that a dot is hit
        dot.mScreenPosition = absPos;
        dot.mName           = name;
        // A negative index leaves mIndex at -1.
        if(dotIndex >= 0)
            dot.mIndex      = dotIndex;

        // Dots are appended in point order, so when called from InitDotsV2 a dot's list position
        // equals its mIndex.
        mDotList.Add(dot);  // scan from the first to last to find dot objects
    }

    ////////////////////////////
    private Bounds GetDotBounds(List<Vector2> dots)
    {
        Bounds bounds;
        bounds = new Bounds();
        // The bounds start inverted (min far above max), so the first Encapsulate collapses both
        // corners onto that point; a null or empty list returns these inverted bounds.
        bounds.SetMinMax(new Vector3(1000000000.0f, 1000000000.0f, 0.0f), new Vector3(-1000000000.0f, -1000000000.0f, 0.0f));

        if(null == dots)
        {
            return bounds;
        }

        foreach(Vector2 dot in dots)
        {
            bounds.Encapsulate(new Vector3(dot.x, dot.y, 0.0f));
        }

        return bounds;
    }

    ////////////////////////////
    private void InitDotsV2()
    {
        MgConnectTheDotsImageToLineScript scriptImageToLine = this.gameObject.GetComponent<MgConnectTheDotsImageToLineScript>();
        if(null == scriptImageToLine)
        {
            Debug.LogError("MgConnectTheDots: imageToLineScript = null");
            return;
        }

        const float containerWidth = 370;  // pixel value boxWidth / gameScreenHeight * resolutionHeight
        const float containerHeight = 95;  // 270 - (540 - 540/6*3)

        // Example: points spanning x 50 to 250 give a width of 200; with container xMin 10,
        // centerX = 10 + (370 - 200) / 2 = 95, so the leftmost point lands at 50 - 50 + 95 - 0.05
        // = 94.95 for a dot size of 0.1.
        Bounds boundsDots = this.GetDotBounds(scriptImageToLine.lines);
        float centerX = mGameContainerWidget.relativeRect.xMin + (containerWidth - boundsDots.size.x) / 2.0f;
        // Vertically the pattern is not centred: its smallest y, the top edge since y grows
        // downward, is placed containerHeight below the container's yMin.
        float centerY = mGameContainerWidget.relativeRect.yMin + containerHeight;

        for(int i = 0; i < scriptImageToLine.lines.Count; i ++)
        {
            // Subtracting the bounds minimum moves the pattern to the origin before it is offset;
            // half the dot size is taken off here because GetAbsoluteScreenPositionFromDotPosition
            // adds it back.
            CreateDotObject3D(GenerateDotNameFronIndex(i), new Vector2(scriptImageToLine.lines[i].x - boundsDots.min.x + centerX - this.mDotSize.x / 2.0f, scriptImageToLine.lines[i].y - boundsDots.min.y + centerY - this.mDotSize.y / 2.0f), i, null);  // set dot names and positions
        }

        // Only the first dot gets the start-dot component and the start-dot shader;
        // UpdateFirstDotObject accepts a press only on a dot carrying that component, so each drag
        // begins at index 0.
        if(this.mDotList[0] != null)
        {
            this.mDotList[0].mDotGameObject.AddComponent<MgConnectTheDotsStartDotScript>(); // scan the click in this script instead of the UI to get the precise scanning result
            Shader startDotShader = Shader.Find(this.mStartDotShaderName);
            // If the shader name is not found, the dot keeps its default material.
            if(null != startDotShader)
            {
                this.mDotList[0].mDotGameObject.GetComponent<Renderer>().material = new Material(startDotShader);
           }
        }
    }

    ////////////////////////////
    private string GenerateBgLineNameFronIndex(int index)
    {
        return string.Format("MgConnectDot_BgLine_{0}", index);
    }

    ////////////////////////////
    private string GenerateConstraintLineNameFronIndex(int index)
    {
        return string.Format("{0}_{1}", mConstraintLineNamePrefix, index);
    }

    ////////////////////////////
    private void OnLoadBgLineAssetCallback(string path, object gameObject, object param)
    {
        // A null result leaves mBgLineAssetGO unchanged, while a result that is not a GameObject
        // sets it to null through the cast.
        if (gameObject == null)
        {
            Debug.LogError("MgConnectTheDots: Failed to load bg-line asset: + " + path);
            return;
        }
        else
        {
            this.mBgLineAssetGO = gameObject as GameObject;
            if(this.mBgLineAssetGO == null)
            {
                Debug.LogError("MgConnectTheDots: Failed to get bg-line asset");
                return;
            }
        }

        return;
    }

    ////////////////////////////
    private GameObject CreateConnectBgLineAsset()
    {
        GameObject gameObject = GameObject.CreatePrimitive(PrimitiveType.Cylinder);

        if(gameObject == null)
        {
            Debug.LogError("MgConnectTheDots: Failed to create line asset");
            return null;
        }

        // Without a collider the pattern line never stops a raycast, so rays on the shared layer
        // reach the dots and constraint lines.
        Destroy(gameObject.GetComponent<Collider>());   // remove the collider

        return gameObject;
    }

    ////////////////////////////
    void GenerateConnectedBgLine(Vector3 posWorld1, Vector3 posWorld2)
    {
        GameObject objLine = CreateConnectBgLineAsset();
        objLine.name = GenerateBgLineNameFronIndex(this.mBgLineList.Count); /// initializes this name for the purpose of confining the click and move within the bg line objects
        objLine.transform.position = (posWorld1 + posWorld2) / 2.0f;
        // Unity's cylinder primitive is two units tall along Y, so centring it on the midpoint and
        // scaling Y by half the distance makes it span the two points exactly; for example, points
        // 1 unit apart give a Y scale of 0.5.
        objLine.transform.localScale = new Vector3(this.mPatternLineWidth * objLine.transform.localScale.x, Vector3.Distance(posWorld1, posWorld2) / 2.0f * objLine.transform.localScale.y, this.mPatternLineWidth * objLine.transform.localScale.z);
        // Turns the cylinder's up axis onto the segment direction.
        objLine.transform.localRotation = Quaternion.FromToRotation(Vector3.up, posWorld2 - posWorld1);

        // If the shader is not found, the primitive's default material is kept and only
        // recoloured.
        Shader lineShader = Shader.Find(this.mPatternLineShaderName);
        if(null != lineShader)
        {
            objLine.GetComponent<Renderer>().material = new Material(lineShader);    ///  just use whatever appropriate shader
        }

        if(null != objLine.GetComponent<Renderer>().material)
            objLine.GetComponent<Renderer>().material.color = new Color(this.mPatternLineColorRed, this.mPatternLineColorGreen, this.mPatternLineColorBlue); // own new instance for the material

        objLine.layer = this.mGameLayer;
        this.mBgLineList.Add(objLine);
    }

    ////////////////////////////
    void GenerateConstraintLine(Vector3 posWorld1, Vector3 posWorld2)
    {
        // Same geometry as the pattern line, but it keeps its collider and uses
        // mConstraintLineWidth; together these cylinders form the band that OnUpdateMouseTrail
        // tests the pointer against.
        GameObject objLine = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        objLine.name = GenerateConstraintLineNameFronIndex(mConstraintLineList.Count); /// initializes this name for the purpose of confining the click and move within the constraint line objects
        objLine.transform.position = (posWorld1 + posWorld2) / 2.0f;
        objLine.transform.localScale = new Vector3(this.mConstraintLineWidth, Vector3.Distance(posWorld1, posWorld2) / 2.0f, this.mConstraintLineWidth);
        objLine.transform.localRotation = Quaternion.FromToRotation(Vector3.up, posWorld2 - posWorld1);
        objLine.GetComponent<Renderer>().material.color = Color.white;
        objLine.layer = this.mGameLayer;
        objLine.GetComponent<Renderer>().enabled = (mConstraintAreaVisible != 0 ? true : false);  // we are using raycast to find in case that a constraint line is hit

        mConstraintLineList.Add(objLine);
    }

    ////////////////////////////
    void DrawConnectedLines()
    {
        // Fewer than two dots produce no segments.
        if(null == mDotList || mDotList.Count < 2)
            return;

        // Example with four dots: Poly draws 0-1, 1-2, 2-3 and the closing 3-0, while Path skips
        // the last index and draws only 0-1, 1-2 and 2-3.
        for(int i = 0; i < mDotList.Count; i ++) // from i to j, draw lines
        {
            if((this.mPatternType == PatternType.Path) && (i == mDotList.Count - 1))    // for path type of pattern, draw i -> i+1
                continue;

            int index1 = i;
            int index2;
            if(index1 == mDotList.Count - 1)    // the last one connects the first one
            {
                index2 = 0;
            }
            else
            {
                index2 = index1 + 1;
            }

            // Screen points are recomputed from mPosition with the same conversion used when the
            // dots were created.
            Vector3 posAbs1 = GetAbsoluteScreenPositionFromDotPosition(mDotList[index1].mPosition.x, mDotList[index1].mPosition.y, mDistanceFromCamera);
            Vector3 posAbs2 = GetAbsoluteScreenPositionFromDotPosition(mDotList[index2].mPosition.x, mDotList[index2].mPosition.y, mDistanceFromCamera);

            // Each segment gets a pattern line and a matching constraint line, so the two lists
            // grow together.
            GenerateConnectedBgLine(CameraController.Instance.GetComponent<Camera>().ScreenToWorldPoint(posAbs1), CameraController.Instance.GetComponent<Camera>().ScreenToWorldPoint(posAbs2));
            GenerateConstraintLine(CameraController.Instance.GetComponent<Camera>().ScreenToWorldPoint(posAbs1), CameraController.Instance.GetComponent<Camera>().ScreenToWorldPoint(posAbs2));
        }
    }

    ////////////////////////////
    void DestroyDotObject()
    {
        // Each sphere is destroyed before the list is cleared, so the scene objects go with their
        // entries.
        for(int i = 0; i < mDotList.Count; i ++)
        {
            UnityEngine.Object.Destroy(mDotList[i].mDotGameObject);
        }
        mDotList.Clear();
    }

    ////////////////////////////
    void DestroyBgLine()
    {
        for(int i = 0; i < mBgLineList.Count; i ++)
        {
            UnityEngine.Object.Destroy(mBgLineList[i]);
        }
        mBgLineList.Clear();
    }

    ////////////////////////////
    void DestroyConstraintLine()
    {
        for(int i = 0; i < mConstraintLineList.Count; i ++)
        {
            UnityEngine.Object.Destroy(mConstraintLineList[i]);
        }
        mConstraintLineList.Clear();
    }

    ////////////////////////////
    private void RestartGame()
    {
        this.mDotList.Clear();
        this.mDotDirection = DotDirection.None;

        // Both line lists are emptied before regeneration because new line names are numbered from
        // each list's Count, so numbering starts again at 0.
        this.DestroyBgLine();
        this.DestroyConstraintLine();

        // Dots must exist before DrawConnectedLines, which reads their positions.
        InitDotsV2();
        DrawConnectedLines();
    }

    ////////////////////////////
    private void StartoverGame()
    {
        // Resets progress without rebuilding the board; forgetting the direction lets the next
        // drag go either way.
        this.mDotDirection = DotDirection.None;

        for(int i = 0; i < this.mDotList.Count; i ++)
        {
            this.mDotList[i].mDotStatus = DotObject.DotStatus.None;
            // Reset to 0 rather than -1; GetFirstClickedDot ignores both because it only counts
            // stamps above 0.
            this.mDotList[i].mTimeStampClicked = 0.0f;
            this.mDotList[i].mDotGameObject.GetComponent<Renderer>().material.color = this.mNormalColor;
            // Dot 0 stays visible as the start marker, and every other dot is hidden whatever
            // mKeyDotVisible chose at creation.
            if(0 != i)
                this.mDotList[i].mDotGameObject.GetComponent<Renderer>().enabled = false;
        }

        // Clearing the helper's line points removes the drawn mouse trail.
        MgConnectTheDotsLineRendererScript scriptLineRenderer = this.gameObject.GetComponent<MgConnectTheDotsLineRendererScript>();
        if(null != scriptLineRenderer)
        {
            scriptLineRenderer.ClearLines();
        }
    }

    ////////////////////////////
    private bool IsAnyDotClicked()
    {
        foreach(DotObject obj in this.mDotList)
        {
            if(obj.mDotStatus != DotObject.DotStatus.None)
            {
                return true;
            }
        }

        return false;
    }

    ////////////////////////////
    private DotObject GetFirstClickedDot()
    {
        // Picks the dot with the smallest positive click stamp, which is where the current drag
        // began; on equal stamps the earlier list entry is kept.
        DotObject target = null;

        foreach(DotObject obj in this.mDotList)
        {
            if(obj.mTimeStampClicked > 0.0f)
            {
                if(null == target)
                {
                    target = obj;
                }
                else
                {
                    if(obj.mTimeStampClicked < target.mTimeStampClicked)
                    {
                        target = obj;
                    }
                }
            }
        }

        return target;
    }

    ////////////////////////////
    private DotObject GetLastClickedDot()
    {
        // Filters by status rather than by stamp and keeps the largest stamp; on equal stamps the
        // earlier list entry is kept.
        DotObject target = null;

        foreach(DotObject obj in this.mDotList)
        {
            if(obj.mDotStatus != DotObject.DotStatus.None)
            {
                if(null == target)
                {
                    target = obj;
                }
                else
                {
                    if(obj.mTimeStampClicked > target.mTimeStampClicked)
                    {
                        target = obj;
                    }
                }
            }
        }

        return target;
    }

    ////////////////////////////
    private bool IsAnyDotFailed()
    {
        foreach(DotObject obj in this.mDotList)
        {
            if(obj.mDotStatus == DotObject.DotStatus.WrongClick)
            {
                return true;
            }
        }

        return false;
    }

    ////////////////////////////
    private bool AreAllDotsClicked()
    {
        foreach(DotObject obj in this.mDotList)
        {
            if(obj.mDotStatus == DotObject.DotStatus.None)
            {
                return false;
            }
        }

        return true;
    }

    ////////////////////////////
    private int GetDotClickedCount()
    {
        // Counts CorrectClick and WrongClick alike; when ProcessDotClicked sees a count of 1, the
        // dot being handled is the second of the drag.
        int count = 0;
        foreach(DotObject obj in this.mDotList)
        {
            if(obj.mDotStatus == DotObject.DotStatus.CorrectClick || obj.mDotStatus == DotObject.DotStatus.WrongClick)
            {
                count ++;
            }
        }

        return count;
    }

    ////////////////////////////
    private DotObject GetNextDotObject(DotObject d)     // get the dot object which comes after this dot in the direction
    {
        // Example with five Poly dots: ClockWise after 4 is 0, and AntiClockWise after 0 is 4;
        // while the direction is still None the result is null.
        if(null == d)
        {
            return null;
        }

        DotObject target = null;

        if((PatternType.Poly == this.mPatternType))
        {
            if(DotDirection.ClockWise == this.mDotDirection)
            {
                if(d.mIndex == this.mDotList.Count - 1)
                {
                    target = this.mDotList[0];
                }
                else
                {
                    target = this.mDotList[d.mIndex + 1];
                }
            }
            else if(DotDirection.AntiClockWise == this.mDotDirection)
            {
                if(d.mIndex == 0)
                {
                    target = this.mDotList[this.mDotList.Count - 1];
                }
                else
                {
                    target = this.mDotList[d.mIndex - 1];
                }
            }
        }
        else if(PatternType.Path == this.mPatternType)
        {
            if(d.mIndex == this.mDotList.Count - 1) // if the given dot is the last dot, return itself
            {
                target = this.mDotList[this.mDotList.Count - 1];
            }
            else
            {
                // Path order ignores mDotDirection and always advances to the next index.
                target = this.mDotList[d.mIndex + 1];
            }
        }

        return target;
    }

    ////////////////////////////
    private bool SetupDotDirection(DotObject secondDot)     // setting direction using the second dot. if we click the 1st, 3rd, ... dot,  the setting will fail, it doesn't matter.
    {
        // Once set, the direction stays until RestartGame or StartoverGame clears it.
        if(DotDirection.None != this.mDotDirection)
        {
            return true;
        }

        // The first clicked dot is where the drag started; together with secondDot it must form an
        // adjacent pair, otherwise false is returned and the caller marks secondDot wrong.
        DotObject firstDot = GetFirstClickedDot();
        if(null == firstDot)
        {
            return false;
        }

        // to get around the case that the clicked-first dot is at the boundary (in the array)
        if(firstDot.mIndex == 0)
        {
            // Example with five dots and the first at 0: second 1 gives ClockWise, second 4 gives
            // AntiClockWise, and anything else fails; with only two dots, index 1 matches the
            // first test, so ClockWise wins.
            if(secondDot.mIndex == firstDot.mIndex + 1)
            {
                this.mDotDirection = DotDirection.ClockWise;
            }
            else if(secondDot.mIndex == this.mDotList.Count - 1)
            {
                this.mDotDirection = DotDirection.AntiClockWise;
            }
            else
            {
                return false;
            }
        }
        else if(firstDot.mIndex == this.mDotList.Count - 1)
        {
            // First at the last index: 0 wraps forward to ClockWise, and the index just below goes
            // back.
            if(secondDot.mIndex == 0)
            {
                this.mDotDirection = DotDirection.ClockWise;
            }
            else if(secondDot.mIndex == firstDot.mIndex - 1)
            {
                this.mDotDirection = DotDirection.AntiClockWise;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // Interior dot: the neighbour above is ClockWise, the one below AntiClockWise.
            if(secondDot.mIndex == firstDot.mIndex + 1)
            {
                this.mDotDirection = DotDirection.ClockWise;
            }
            else if(secondDot.mIndex == firstDot.mIndex - 1)
            {
                this.mDotDirection = DotDirection.AntiClockWise;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    ////////////////////////////
    private bool OnClickDotObject(int dotIndex, DotObject.DotStatus status)
    {
        // The range check guards the list indexing below; an out-of-range index changes nothing.
        if(dotIndex < 0 || dotIndex >= mDotList.Count)
        {
            Debug.LogError(string.Format("MgConnectTheDots.OnClickDotObject: dotIndex is out of range ({0})", dotIndex));
            return false;
        }

        // Status and stamp are set together, so the first- and last-clicked searches see this
        // click straight away.
        this.mDotList[dotIndex].mDotStatus = status;
        this.mDotList[dotIndex].mTimeStampClicked = Time.time;

        if(dotIndex == 0 || (dotIndex == mDotList.Count-1 && mPatternType == PatternType.Path))   // for the path pattern, you can only start at the first or last dot
        {
            this.mDotList[dotIndex].mDotGameObject.GetComponent<Renderer>().enabled = true;
        }

        // Correct clicks recolour the dot; the milestone sound plays at either end of a Path, and
        // on a Poly only at dot 0 when it is the first click or when every dot is clicked.
        if(DotObject.DotStatus.CorrectClick == status)
        {
            this.mDotList[dotIndex].mDotGameObject.GetComponent<Renderer>().material.color = this.mCorrectColor;

            if(PatternType.Path == this.mPatternType)
            {
                if(0 == dotIndex || mDotList.Count - 1 == dotIndex)
                    StartCoroutine("PlaySoundForMilestoneSuccess", 0.2f);
            }
            else if(PatternType.Poly == this.mPatternType)
            {
                if(0 == dotIndex)
                {
                    if(this.GetDotClickedCount() == 1 || this.GetDotClickedCount() == mDotList.Count)
                        StartCoroutine("PlaySoundForMilestoneSuccess", 0.2f);
                }
            }
        }

        if(DotObject.DotStatus.WrongClick == status)
        {
            this.mDotList[dotIndex].mDotGameObject.GetComponent<Renderer>().material.color = this.mIncorrectColor;
        }

        return true;
    }

    ////////////////////////////
    private void SetupQuitString(string strMessage)   // setup the message
    {
        this.mFinalMessage = strMessage;
    }

    ////////////////////////////
    private bool DoesWinOrLoseGame(DotObject dotBase)   // winning conditions
    {
        // Returns true when the round is decided and false while play continues; only the win case
        // stores a final message.
        if(null == dotBase)
        {
            return false;
        }

        if(IsQuitingGame())
        {
            return false;
        }

        // An unclicked dot cannot decide anything.
        if(dotBase.mDotStatus == DotObject.DotStatus.None)
        {
            return false;
        }

        if(true == AreAllDotsClicked())
        {
            DotObject firstDot = this.GetFirstClickedDot();
            DotObject lastDot = this.GetLastClickedDot();

            if(null != firstDot && null != lastDot)
            {
                // The dot that was clicked last is skipped, so lingering on it does not decide the
                // round.
                if(lastDot.mName == dotBase.mName)
                {
                    return false;
                }

                // Example with four dots clicked clockwise in the order 0, 1, 2, 3: the last is 3,
                // the next is 0 and the first is 0, so returning to dot 0 with no wrong clicks
                // wins.
                DotObject nextDot = this.GetNextDotObject(lastDot); // the next dot after the last dot
                if(null != nextDot)
                {
                    if(nextDot.mIndex == dotBase.mIndex && firstDot.mIndex == dotBase.mIndex && false == IsAnyDotFailed())
                    {
                        StartCoroutine("PlaySoundForMilestoneSuccess", 0.2f);
                        this.SetupQuitString(winMessage);
                        return true;
                    }
                    else
                    {
                        // Reaching any other clicked dot once all are marked, or having any
                        // earlier wrong click, returns true without storing a message, so no win
                        // is recorded.
                        return true;    // lose the game
                    }
                }
            }
        }

        return false;
    }

    ////////////////////////////
    private void OnUpdatePloyPattern(DotObject dotBase)
    {
        // Its only effect comes through the win message that DoesWinOrLoseGame may store.
        if(IsQuitingGame())
        {
            return;
        }

        DoesWinOrLoseGame(dotBase);
    }

    ////////////////////////////
    private void OnUpdatePathPattern(DotObject dotBase)
    {
        if(IsQuitingGame())
        {
            return;
        }

        // A Path is won as soon as every dot is marked with no wrong click; there is no closing
        // step as in a Poly.
        if(AreAllDotsClicked())
        {
            if(IsAnyDotFailed())
            {
                // lose the game
            }
            else
            {
                SetupQuitString(winMessage);
            }
        }
    }

    ////////////////////////////
    private void ProcessDotClicked(DotObject dotBase)
    {
        if(null == dotBase)
        {
            return;
        }

        // determine whether the game wins or loses
        if(PatternType.Poly == this.mPatternType)
        {
            // On a Poly, reaching an already clicked dot only checks whether the round is over;
            // returning straight after keeps the next-dot test below from marking that dot wrong.
            if(DotObject.DotStatus.None != dotBase.mDotStatus)   //only process the dot which is clicked
            {
                this.OnUpdatePloyPattern(dotBase);
                return;                 // very important
            }
        }
        else if(PatternType.Path == this.mPatternType)
        {
            // On a Path, dots are re-examined only once all are marked, when OnUpdatePathPattern
            // can record the win.
            if(AreAllDotsClicked())
            {
                this.OnUpdatePathPattern(dotBase);
                return;
            }
        }

        // The first dot of a drag is accepted as correct; through OnMouseButton this can only be
        // the dot carrying the start-dot component.
        if(false == IsAnyDotClicked())
        {
            OnClickDotObject(dotBase.mIndex, DotObject.DotStatus.CorrectClick);
        }
        else    // if there is any dot "correct-clicked", we only need to consider the subsequent dots.
        {
            // With one dot clicked, this is the second dot, and it must neighbour the first to fix
            // the direction.
            if(GetDotClickedCount() == 1)
            {
                if(false == SetupDotDirection(dotBase))
                {
                    OnClickDotObject(dotBase.mIndex, DotObject.DotStatus.WrongClick);
                    return;
                }
            }

            // After one wrong click, every later dot is also marked wrong, so the board can fill
            // up but never win.
            if(IsAnyDotFailed())
            {
                OnClickDotObject(dotBase.mIndex, DotObject.DotStatus.WrongClick);
                return;
            }

            DotObject lastDot = this.GetLastClickedDot();        // last clicked one
            if(null == lastDot)
            {
                return;
            }

            // the one after the last clicked one
            DotObject nextDot = this.GetNextDotObject(lastDot);     // the next dot after the last dot
            if(null == nextDot)
            {
                return;
            }

            // Names are unique per index, so this compares positions. Example: going clockwise
            // from 0 with 0 and 1 clicked, dot 2 is correct and dot 3 is wrong.
            if(nextDot.mName == this.mDotList[dotBase.mIndex].mName)
            {
                OnClickDotObject(dotBase.mIndex, DotObject.DotStatus.CorrectClick);
            }
            else
            {
                OnClickDotObject(dotBase.mIndex, DotObject.DotStatus.WrongClick);
            }
        }
    }

    ////////////////////////////
    private DotObject GetDotObjectFromWidgetName(string name)
    {
        // Linear search by name; returns null for any name that no dot has.
        foreach(DotObject obj in this.mDotList)
        {
            if(obj.mName == name)
            {
                return obj;
            }
        }

        return null;
    }

    ////////////////////////////
    private Vector3 GetAbsoluteScreenPositionFromDotPosition(float dx, float dy, float dz)  // the result is screen coordinates of the obj
    {
        // Adds both widget offsets and half the dot size, then flips y against Screen.height
        // because UI y grows downward. Example: with screen height 540, dot (100, 100), microgame
        // rect at (10, 20), container at (10, 30) and dot size 0.1, x = 100 + 10 + 10 + 0.05 =
        // 120.05 and y = 540 - 150.05 = 389.95.
        return new Vector3(dx + microgameWidget.relativeRect.x + this.mGameContainerWidget.relativeRect.x + this.mDotSize.x / 2.0f, UnityEngine.Screen.height - (dy + microgameWidget.relativeRect.y + this.mGameContainerWidget.relativeRect.y + this.mDotSize.y / 2.0f), dz);
    }

    ////////////////////////////
    private void UpdateDotObject(string name)
    {
        // Shared entry for every dot hit: it resolves the name, filters repeats, runs the game
        // rules, then reports the dot's centre in screen coordinates to the line-drawing helper.
        DotObject objBase = GetDotObjectFromWidgetName(name);
        if(null != objBase)
        {
            // While the board is incomplete, an already clicked dot is ignored, so staying on one
            // dot across several move events counts once; once all dots are clicked, repeats go
            // through so a Poly can be closed.
            if(objBase.mDotStatus != DotObject.DotStatus.None)
            {
                if(false == this.AreAllDotsClicked())
                {
                    return;
                }
            }

            ProcessDotClicked(objBase);
        }

        OnUpdateDotClicked();

        MgConnectTheDotsDrawLineScript scriptDrawLine = this.gameObject.GetComponent<MgConnectTheDotsDrawLineScript>();
        if(null != scriptDrawLine)
        {
            scriptDrawLine.MouseClickPosition(GetAbsoluteScreenPositionFromDotPosition(objBase.mPosition.x, objBase.mPosition.y, 0.0f));
        }
    }

    ////////////////////////////
    private void DotOnMouseClick(UIWidget widget, KeyCode key, Vector2 pos)
    {
        // Sends the widget's name down the same path as raycast hits, so only a widget named like
        // a dot has any effect.
        UpdateDotObject(widget.name);
    }

    ////////////////////////////
    private void DestroyResources()
    {
        // Called from both CleanUp and OnDestroy; the lists are cleared after destroying, so a
        // second run finds no dots or lines left.
        this.DestroyGameObjects();
        this.DestroyScripts();
        DestroyDotObject();
        DestroyBgLine();
        DestroyConstraintLine();

        // Adds a fade-out script to the UI root with a one-second duration.
        USFadeOutAndDestroy fadeOutAndDestroy = microgameWidget.AddScript<USFadeOutAndDestroy>();
        fadeOutAndDestroy.duration = 1.0f;
    }

    ////////////////////////////
    protected override void CleanUp()
    {
        this.DestroyResources();
    }

    ////////////////////////////
    private void QuitGame(string message)
    {
        // Only the win message ends the game; anything else is logged and play continues.
        if(message == winMessage)
        {
            // Setting mQuitingGame first blocks further mouse input and win checks during the
            // ending sequence.
            this.mQuitingGame = true;
            this.mGameStatus = GameStatus.Quiting;
            OnGameCompleted();
        }
        else
        {
            Debug.LogError("MgConnectTheDots.QuitGame.message = " + message);
        }
    }

    ////////////////////////////
    private void OnUpdateDotClicked()
    {
        if(AreAllDotsClicked())
        {
            if(IsAnyDotFailed())
            {
            }
        }
        else
        {
            if(this.IsAnyDotFailed())
            {
            }
        }
    }

    ////////////////////////////
    void OnDestroy()
    {
        // Unregisters the handlers added in Awake before releasing resources.
        Mouse.Instance.RemoveOnClick(OnMouseClick);
        Mouse.Instance.RemoveOnMove(OnMouseMove);
        Mouse.Instance.RemoveOnButton(OnMouseButton);

        this.DestroyResources();
    }

    ////////////////////////////
    private bool UpdateDotObjectForMouseClickAndMove(Vector2 posMouse)
    {
        MgConnectTheDotsMainCameraScript scriptMainCamera = this.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
        if(null != scriptMainCamera)
        {
            Ray ray = scriptMainCamera.cameraObject.GetComponent<Camera>().ScreenPointToRay(new Vector3(posMouse.x, UnityEngine.Screen.height - posMouse.y, 0.0f));  // you have to convert mouse position (origin lies in left-bottom) to camera position
            RaycastHit hit;
            // The layer mask limits the ray to the game objects, and the name prefix keeps
            // constraint-line hits from being treated as dots.
            if(Physics.Raycast(ray, out hit, mRayCastDistance, (1 << mGameLayer)) && hit.collider.gameObject.name.StartsWith(mDotGameObjectNamePrefix))
            {
                this.UpdateDotObject(hit.collider.gameObject.name);
                return true;
            }
        }

        return false;
    }

    ////////////////////////////
    private void UpdateFirstDotObject(Vector2 posMouse)
    {
        MgConnectTheDotsMainCameraScript scriptMainCamera = this.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
        if(null != scriptMainCamera)
        {
            Ray ray = scriptMainCamera.cameraObject.GetComponent<Camera>().ScreenPointToRay(new Vector3(posMouse.x, UnityEngine.Screen.height - posMouse.y, 0.0f));  // you have to convert mouse position (origin lies in left-bottom) to camera position
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit, mRayCastDistance, (1 << mGameLayer)) && hit.collider.gameObject.name.StartsWith(mDotGameObjectNamePrefix))
            {
                // Only a dot carrying the start-dot component is accepted, and InitDotsV2 gives
                // that component to dot 0 alone.
                var scriptStartDot = hit.collider.gameObject.GetComponent<MgConnectTheDotsStartDotScript>();
                if(null != scriptStartDot)
                {
                    this.UpdateDotObject(hit.collider.gameObject.name);
                }
            }
        }
    }

    ////////////////////////////
    private void AddMouseTrail(Vector2 pos)
    {
        MgConnectTheDotsMainCameraScript scriptMainCamera = this.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
        MgConnectTheDotsLineRendererScript scriptLineRenderer = this.gameObject.GetComponent<MgConnectTheDotsLineRendererScript>();
        if(null == scriptMainCamera) Debug.LogError("MgConnectTheDots: MgConnectTheDotsMainCameraScript not found");
        if(null == scriptLineRenderer) Debug.LogError("MgConnectTheDots: MgConnectTheDotsLineRendererScript not found");

        if(null != scriptMainCamera && null != scriptLineRenderer)
        {
            Vector3 posWorld = scriptMainCamera.cameraObject.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(pos.x, UnityEngine.Screen.height - pos.y, scriptMainCamera.cameraObject.GetComponent<Camera>().nearClipPlane + 0.05f));  // the +0.05 will force the mouse trail in front of bg line when we move the mouse
            // Each accepted move appends one point, so the trail grows until StartoverGame clears
            // it.
            scriptLineRenderer.linePoints.Add(posWorld);                  /// add these world coordinates to line renderer

            if(null != this.mBgLineList[0])   // compare distances to assure that the mouse trail is not underneath the bg line
            {
                float d1 = (scriptMainCamera.cameraObject.GetComponent<Camera>().transform.position - this.mBgLineList[0].transform.position).magnitude;
                float d2 = (scriptMainCamera.cameraObject.GetComponent<Camera>().transform.position - posWorld).magnitude;

                // Only logs; the trail point has already been added.
                if(d1 < d2)
                    Debug.LogError(string.Format("MgConnectTheDots: d1({0}) < d2({1}) (the mouse trail is underneath).", d1, d2));     // if this happens, you should tell QA guys to check the bg line
            }
        }
    }

    ////////////////////////////
    private bool OnUpdateMouseTrail(Vector2 posMouse)   // ui coordinates of mouse posModel
    {
        MgConnectTheDotsMainCameraScript scriptMainCamera = this.gameObject.GetComponent<MgConnectTheDotsMainCameraScript>();
        if(null != scriptMainCamera)
        {
            Ray ray = scriptMainCamera.cameraObject.GetComponent<Camera>().ScreenPointToRay(new Vector3(posMouse.x, UnityEngine.Screen.height - posMouse.y, 0.0f));  // you have to convert mouse position (origin lies in left-bottom) to camera position
            RaycastHit hit;
            // The trail grows only while the ray hits a constraint line or a dot; a miss returns
            // false, which OnMouseMove treats as leaving the path.
            if(Physics.Raycast(ray, out hit, mRayCastDistance, (1 << mGameLayer)))
            {
                if(    hit.collider.gameObject.name.StartsWith(mConstraintLineNamePrefix)     /// constraint line is valid area, we go through
                    || hit.collider.gameObject.name.StartsWith(mDotGameObjectNamePrefix) )    /// dot object is also valid area, we go through
                {
                    this.AddMouseTrail(posMouse);
                    return true;
                }
            }
        }

        return false;
    }

    ////////////////////////////
    private bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {
        if(IsQuitingGame())
            return true;

        // Moves matter only during a drag on a built board.
        if(this.mMouseLeftButtonDown && this.mDotList.Count != 0)
        {
            if(this.GetDotClickedCount() > 0)   // only when one dot is "correctly-clicked" or "wrongly-clicked", we have to call this update function - because one dot is already cliked down yet!
            {
                // Example: dragging off the constraint band onto empty space makes
                // OnUpdateMouseTrail return false, which plays the miss animation and resets all
                // dots.
                this.UpdateDotObjectForMouseClickAndMove(pos);

                if(false == OnUpdateMouseTrail(pos))
                {
                    PlayAnimationAndSound(missAnimationName, "PlaySoundForGameFailed");
                    this.StartoverGame();
                }
            }
        }

        return true;
    }

    ////////////////////////////
    private bool OnMouseClick(KeyCode key, Vector2 pos)
    {
        return true;
    }

    ////////////////////////////
    private bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        // Once QuitGame has run, this early return keeps a press or release from touching the
        // finished board.
        if(this.IsQuitingGame())
            return true;

        if(isDown)
        {
            // A drag starts only on a left press while no dot is marked; the flag is set even if
            // the press misses the start dot, and later moves then do nothing because no dot is
            // marked.
            if(key == KeyCode.Mouse0 && (this.GetDotClickedCount() < 1) &&this.mDotList.Count != 0) // to assure the first one is "correctly clicked" for both poly and path patterns
            {
                this.mMouseLeftButtonDown = true;
                this.UpdateFirstDotObject(pos); // we must update the first object itself as we won't trigger the collider to do this if mouse is down!
            }
        }
        else
        {
            // Releasing after any dot was marked counts as a failed attempt and resets the board;
            // releasing with nothing marked only clears the flag.
            if(this.mMouseLeftButtonDown)
            {
                this.mMouseLeftButtonDown = false;

                if(this.GetDotClickedCount() > 0)     // only when one dot is "correctly-clicked" or "wrongly-clicked", we have to make this condition hold true.
                {
                    PlayAnimationAndSound(missAnimationName, "PlaySoundForGameFailed");
                    this.StartoverGame();
                }
            }
        }

        return true;
    }

    private void PlayAnimationAndSound(string animationName, string soundMethodName)
    {
        // StartCoroutine is given a method name, so soundMethodName must name one of this class's
        // IEnumerator methods.
        StartCoroutine(soundMethodName);
        PlayAnimation(animationName);
    }

    ////////////////////////////
    IEnumerator PlaySoundForMilestoneSuccess(float dtime)
    {
		// The sound starts at once, then the coroutine waits 0.3 seconds and ends; the wait does
		// not delay the caller.
		SoundManager.Instance.Play("SFX_mini_games_swap_checkmark", SoundManager.VolumeSource.Sounds);
        yield return new WaitForSeconds(0.3f);
    }

	IEnumerator PlaySoundForWinSequence()
	{
		SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_swap_ending_sequence"), SoundManager.VolumeSource.Sounds, false);
		yield return new WaitForSeconds(0.3f);
	}

	IEnumerator PlaySoundForGameFailed()  
	{
		SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_mini_games_minor_failure"), SoundManager.VolumeSource.Sounds, false);
		yield return new WaitForSeconds(0.3f);
	}

    public override void CloseMG()
    {
        // Background music is removed only when a track was configured, matching the SetBGM call
        // in LayoutLoaded.
        if (!string.IsNullOrEmpty(mAudioBGM))
        {
            RemoveBGM();
        }

        base.CloseMG();
    }
}
