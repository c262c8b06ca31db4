/*
 * Keeps one scene-wide manager that owns a root frame of widgets. It takes mouse and keyboard
 * input from the Mouse and Keyboard singletons, divides screen positions by resolutionScale, and
 * routes each event to the hovered or focused widget. Each LateUpdate lays the tree out at the
 * scaled screen size and runs the tooltip timer. Each OnGUI hands keyboard control to editable
 * widgets and draws the tree under a matrix scaled by the same factor. Skins and fonts are cached
 * by name and filled in later by DownloadManager callbacks, so callers get a placeholder object at
 * once. Start must run before layouts are applied, since it sets the scale and window size.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

using UI = UnityEngine.GUI;
using Debug = UnityEngine.Debug;
using FBU = FacebookAPI;
using Element = UIWidget;

/// <summary>
/// UI manager -- the management class for all widgets in the scene.
/// </summary>

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Screen pixels per UI unit. Start and every "ResizeDone" notification overwrite it through
    /// DetermineScalingFactor, so a value set in the inspector only holds until then. All mouse
    /// positions are divided by it, and OnGUI scales drawing by it.
    /// </summary>
    public float resolutionScale = 1f;

    /// <summary>
    /// Replaces the default tooltip builder. It receives the cleared tooltip frame and the widget
    /// being described, which may be null, and returns whether it filled the frame.
    /// FillTooltip(UIWidget) passes that result on as whether the tooltip is shown.
    /// </summary>
    public delegate bool ToolTipDelegate (UIWidget ToolTipWidget, UIWidget widget);

    /// <summary>
    /// Set by the first Awake and cleared only by that same instance's OnDestroy; any later
    /// instance destroys itself before registering.
    /// </summary>
    static UIManager mInstance = null;
    /// <summary>
    /// Static, so the keyboard reset in OnGUI happens once for all manager instances, not once per
    /// instance.
    /// </summary>
    static bool mDoOnce = true;

    /// <summary>
    /// Root frame.
    /// </summary>
    UIFrame mRoot;

    /// <summary>
    /// Widget that receives key commands.
    /// </summary>
    UIWidget mFocus = null;
    
    /// <summary>
    /// Widget that the mouse is currently hovering over.
    /// </summary>
    UIWidget mHover = null;

    /// <summary>
    /// GUI control id that OnGUI gives keyboard control to; 0 means none, which is what
    /// hasKeyboardFocus tests. GiveFocusTo copies it from the focused widget, and OnMouseButton and
    /// OnGUI reset it to 0.
    /// </summary>
    int mControlID = 0;
    /// <summary>
    /// Counter behind nextControlId; because that property pre-increments, the first id it hands
    /// out is 1001.
    /// </summary>
    int mNextControlId = 1000;

    UICursor mCursor;
    UIFont mDefaultFont;
    UISkin mDefaultSkin;
    UISkin mCopySkin;
    /// <summary>
    /// Created on demand by GetContextMenu; stays null until a caller asks for creation.
    /// </summary>
    UIContext mContext = null;
    bool mIsRTL = false;

    /// <summary>
    /// Whether this manager will write its layout data to the tag file. Set to 'false' to disable.
    /// </summary>
    bool mSerializable = true;

    /// <summary>
    /// List of available font skins -- they are auto-populated as they are referenced.
    /// </summary>
    List<UISkin> mSkins = new List<UISkin>();

    /// <summary>
    /// List of available fonts -- they are auto-populated as they are referenced.
    /// </summary>
    List<UIFont> mFonts = new List<UIFont>();

    /// <summary>
    /// Random spot for floating tooltips.
    /// </summary>
    UIFrame mTooltipWidget = null;
    /// <summary>
    /// Layout size in UI units, that is, screen pixels divided by resolutionScale, passed to every
    /// Update call. LateUpdate replaces it whenever it differs from the scaled screen size.
    /// </summary>
    UnityEngine.Vector2 mSize = Vector2.zero;
    /// <summary>
    /// Starts true so the first root Update performs a full layout. It is set by windowSize and by
    /// size changes, and cleared right after each root update.
    /// </summary>
    bool mDimsChanged = true;
    /// <summary>
    /// Seconds the pointer must rest before a tooltip is built; a layout can replace it through the
    /// "Tooltip Delay" tag.
    /// </summary>
    float mTtDelay = 0.5f;
    /// <summary>
    /// Time.time of the last HideTooltip call. Every mouse move and button event makes that call,
    /// so the delay always counts from the latest input.
    /// </summary>
    float mTtTime = 0f;
    bool mTtShown = false;
    ToolTipDelegate mTtDelegate = null;
    Color mTtTextColor = Color.black;
    /// <summary>
    /// Optional inspector settings. Start applies the font and skin, and LoadStartingLayout applies
    /// the layout path; a null font or an empty string skips the setting.
    /// </summary>
    public Font startingFont;
    public string startingSkin = string.Empty;
    public string startingLayout = string.Empty;

    /// <summary>
    /// In what part of the screen should the UI be drawn?
    /// </summary>

    Vector4 mCenterFrame = new Vector4(0, 0, 1, 1);
    /// <summary>
    /// Let another component take over the per-frame update or the drawing; when set, LateUpdate or
    /// OnGUI returns at once.
    /// </summary>
    public bool disableLateUpdate;
    public bool disableOnGUI;

    /// <summary>
    /// In what part of the screen should the UI be drawn?
    /// </summary>

    Vector4 mPadding = Vector4.zero;

    /// <summary>
    /// False from Awake until the end of Start.
    /// </summary>
    bool mLayoutUpdated;
    /// <summary>
    /// Screen size in pixels last applied by UpdateLayout. A zero component tells ApplyScreenSize
    /// to record the current size instead of restoring a recorded one.
    /// </summary>
    Vector2 mScreenSize = new Vector2();
    List<UIFrame> mFrontFrames;
    /// <summary>
    /// Pixel offsets that center a fixed-size viewport on the screen. CreateADFrame computes them,
    /// and ViewportOffset exposes them.
    /// </summary>
    int xOffset;
    int yOffset;
    /// <summary>
    /// Viewport node value stored by CreateADFrame; its z and w are the design width and height in
    /// pixels that UpdateLayout recenters.
    /// </summary>
    Vector4 viewportSize;
    /// <summary>
    /// Center frame relative to the viewport, before conversion to screen fractions. It is kept so
    /// UpdateLayout can recompute mCenterFrame for a new screen size.
    /// </summary>
    Vector4 mOrgCenterFrame;
    /// <summary>
    /// Full-screen mode recorded by the first ApplyScreenSize call, restored by later calls.
    /// </summary>
    bool mOrgFullScreen;

    //Widget without visual component that can used when neccecary.
    UIWidget emptyWidget = new UIWidget();
    #region Event Listeners

    /// <summary>
    /// Event listeners. Events for widgets are sent through these rather than to the actual widgets.
    /// </summary>

    Dictionary<string, USEventListener> mEventListeners = new Dictionary<string, USEventListener>();

    #endregion

    #region Public Access Methods/Properties

    /// <summary>
    /// Required manager instance for use with the UI component.
    /// </summary>

    static public UIManager Instance { get { return mInstance; } }

    /// <summary>
    /// Screen padded drawing area.
    /// </summary>

    public Vector4 padding { get { return mPadding; } }

    /// <summary>
    /// Center frame.
    /// </summary>

    public Vector4 centerFrame { get { return mCenterFrame; } } // is suposed to be the center that does not need any updating.

    /// <summary>
    /// Returns the live cache list itself, so changes made by callers affect later GetSkin lookups.
    /// </summary>
    public List<UISkin> skins { get { return mSkins; } }

    /// <summary>
    /// Center frame in a form of Rect.
    /// </summary>

    public Rect centerFrameRec
    {
        get
        {
            // z and w hold width and height fractions, not right and bottom edges, so they map
            // straight to the Rect's width and height. The default (0,0,1,1) covers the whole
            // screen.
            return new Rect(mCenterFrame.x, mCenterFrame.y, mCenterFrame.z, mCenterFrame.w);
        }
    } 
    /// <summary>
    /// Whether screen dimensions have changed since the last frame.
    /// </summary>

    public bool layoutUpdated { get { return mLayoutUpdated; } }

    /// <summary>
    /// Whether the mouse is hovering over some widget.
    /// </summary>
    public bool isMouseOverWidget
    {
        get
        {
            return (!(mHover == null));
        }
    }

    /// <summary>
    /// Whether there is mouse focus right now that a widget has obtained.
    /// </summary>

    public bool hasMouseFocus { get { return mFocus != null; } }

    /// <summary>
    /// Whether there is keyboard focus right now. Most often used with the UICursor.
    /// </summary>

    public bool hasKeyboardFocus { get { return mControlID != 0; } }

    /// <summary>
    /// Widget that the mouse cursor is currently hovering over.
    /// </summary>

    public UIWidget widgetUnderMouse { get { return mHover; } }

    /// <summary>
    /// Window dimensions. Whenever you create a window, or resize it, update this property BEFORE any
    /// UI manager updates take place (Update/LateUpdate or OnGUI, depending on when your scene is set up).
    /// </summary>

    public Vector2 windowSize
    {
        get
        {
            return mSize;
        }
        set
        {
            // Marks the dimensions as changed so the next root Update lays out again. LateUpdate
            // still replaces mSize whenever it differs from the scaled screen size.
            mSize = value;
            mDimsChanged = true;
        }
    }

    /// <summary>
    /// This delegate will be called when an object needs a tooltip.
    /// </summary>

    public ToolTipDelegate tooltipFunction
    {
        get
        {
            return mTtDelegate;
        }
        set
        {
            mTtDelegate = value;
        }
    }

    /// <summary>
    /// Widget that is under the mouse cursor if any. Null otherwise.
    /// </summary>

    public UIWidget mouseFocusWidget { get { return mFocus; } }

    /// <summary>
    /// Widget that is under the mouse cursor if any. Null otherwise.
    /// </summary>

    public UIWidget mouseHoverWidget { get { return mHover; } }

    /// <summary>
    /// Each read increments the counter, so two reads always yield two different ids.
    /// </summary>
    public int nextControlId { get { return ++mNextControlId; } }

    /// <summary>
    /// Cursor used by UIManager for the widget to use.
    /// </summary>

    public UICursor cursor
    {
        get
        {
            // Created on first use, named, and given the Ignore event-handling mode; a cursor
            // assigned through the setter is used as is.
            if (mCursor == null)
            {
                mCursor = new UICursor();
                mCursor.name = "MouseCursor";
                mCursor.eventHandling = (uint)UIScript.EventHandling.Ignore;
            }

            return mCursor;
        }
        set
        {
            mCursor = value;
        }
    }

    /// <summary>
    /// Default font used by (dynamic versions of) components that wish to use fonts but don't have any yet.
    /// </summary>

    public UIFont defaultFont
    {
        set
        {
            mDefaultFont = value;
        }
        get
        {
            return mDefaultFont;
        }
    }

    /// <summary>
    /// Default skin used by various components that need/use one.
    /// </summary>

    public UISkin defaultSkin
    {
        get
        {
            return mDefaultSkin;
        }
        set
        {
            mDefaultSkin = value;
        }
    }

    /// <summary>
    /// Skin for copiers
    /// </summary>

    public UISkin copySkin
    {
        get
        {
            return mCopySkin;
        }
        set
        {
            mCopySkin = value;
        }
    }

    #region GND

    /// <summary>
    /// Frame widget that represents the tooltip of the manager.
    /// </summary>

    public UIFrame tooltipWidget { get { return mTooltipWidget; } }

    /// <summary>
    /// List of frame that are in the front of everything else. Added to facilitate login screen since we had no MenuManager.
    /// Frames MUST NOT currently be anywhere in the UIManager tree! All frames moved into front are removed from the tree. '
    /// Removing from the list does NOT restore to the original parent.
    /// Listing the frames in list order in their back-most to front-most appearance. Last value is top most!
    /// Only valid inputs are to have a valid list, or a null list. Support for an empty list may fail.
    /// </summary>
    public List<UIFrame> frontFrames
    {
        get
        {
            return mFrontFrames;
        }
        set
        {
            mFrontFrames = value;
            // Only a non-null list reorders the tree; setting null clears the list without moving
            // any frame.
            if (mFrontFrames != null)
                root.BringToFront(mFrontFrames);
        }
    }

    /// <summary>
    /// Atempt to move a frame to a place within the front frame ordering.
    /// </summary>
    /// <param name="frame">Frame to move to front.</param>
    /// <param name="index">Index to move frame to. The current top frame is at infinity.</param>
    public void InsertFrontFrameAt(UIFrame frame, int index)
    {
        // Null frames are ignored and negative indexes are clamped to 0. The list is created on
        // first insert.
        if (frame == null)
            return;
        if (index < 0)
            index = 0;
        if (mFrontFrames == null)
            mFrontFrames = new List<UIFrame>();

        // Removes every existing copy first, so the index is counted in the list without this
        // frame. For [A,B,C], inserting B at 2 first gives [A,C], then 2 is not below the count,
        // so B is appended, ending as [A,C,B] with B top-most.
        while (mFrontFrames.Contains(frame))
            mFrontFrames.Remove(frame);

        if (index >= mFrontFrames.Count)
            mFrontFrames.Add(frame);
        else
            mFrontFrames.Insert(index, frame);

        // Reapplies the whole list order to the tree on every insert.
        root.BringToFront(mFrontFrames);
    }

    /// <summary>
    /// Remove a frame from the list of front frames, but will not put it else where. Removed frames will be at 
    /// the same level as the UICursor.
    /// </summary>
    /// <param name="frame">Current internal frame to be moved.</param>
    public void RemoveFrontFrame(UIFrame frame)
    {
        // Does nothing for a null list or frame. Only the first occurrence is removed, and the
        // tree is not reordered.
        if (mFrontFrames == null)
            return;
        if (frame == null)
            return;
        if (mFrontFrames.Contains(frame))
            mFrontFrames.Remove(frame);
    }

    /// <summary>
    /// Remove a frame from the list of front frames, but will not put it else where. Removed frames will be at 
    /// the same level as the UICursor.
    /// </summary>
    /// <param name="frame">Index in the list of frames to remove.</param>
    public void RemoveFrontFrameAt(int index)
    {
        if (mFrontFrames == null)
            return;
        // Out-of-range indexes are ignored rather than raising.
        if (index < 0 || index >= mFrontFrames.Count)
            return;
        mFrontFrames.RemoveAt(index);
    }

    /// <summary>
    /// Root widget / frame of the UI manager.
    /// </summary>

    public UIWidget root
    {
        get
        {
            // Built on first access with FirstPass event handling and fullScreenAdjust off. Input,
            // update, drawing and serialization all go through this getter, so the tree exists
            // once any of them runs.
            if (mRoot == null)
            {
                mRoot = new UIFrame();
                mRoot.region.fullScreenAdjust = false;
                mRoot.name = "Root";
                mRoot.eventHandling = (uint)UIScript.EventHandling.FirstPass;
            }

            // The tooltip frame is created here too, because the tooltip methods use
            // mTooltipWidget directly. It is not added under the root; LateUpdate updates it
            // separately.
            if (mTooltipWidget == null)
            {
                mTooltipWidget = new UIFrame();
                mTooltipWidget.name = "Tooltip";
            }
            return mRoot;
        }
    }

    /// <summary>
    /// Is the current Left to Right (LTR) or Right to Left (RTL)
    /// </summary>
    public virtual bool isRTL
    {
        get
        {
            return mIsRTL;
        }
        set
        {
            mIsRTL = value;
        }
    }

    /// <summary>
    /// Context menu, if any.
    /// </summary>

    public UIContext GetContextMenu(bool createIfMissing)
    {
        // Created once as a child of the root and marked not serializable. Returns null when none
        // exists and createIfMissing is false.
        if (mContext == null && createIfMissing)
        {
            mContext = root.AddWidget<UIContext>("_Context Menu_");
            mContext.serializable = false;
        }
        return mContext;
    }
    #endregion

    #endregion

    #region Unity Callbacks

    /// <summary>
    /// Register this UI Manager and destroy all competing ones.
    /// </summary>

    void Awake()
    {
        // Only the first manager registers. A later one logs an error and destroys this component,
        // not its GameObject, before adding any input handlers.
        if (mInstance == null)
        {
            mInstance = this;
        }
        else
        {
            Debug.LogError("An instance of UIManager is already running");
            Component.Destroy(this);
            return;
        }

        Mouse mouse = Mouse.Instance;
        // Every handler is registered under key 1000, and OnDestroy removes them by that same key,
        // so both sets of numbers must stay equal.
        mouse.AddOnButton(1000, OnMouseButton);
        mouse.AddOnMove(1000, OnMouseMove);
        mouse.AddOnClick(1000, OnMouseClick);
        mouse.AddOnScroll(1000, OnMouseScroll);
        mouse.AddOnDoubleClick(1000, OnMouseDoubleClick);

        Keyboard.Instance.AddOnKey(1000, OnKey);
        mLayoutUpdated = false;
    }

    void Start()
    {
        // Runs the resize handler first so resolutionScale and windowSize are set before fonts and
        // skins are requested. Later resizes reach the same handler through the "ResizeDone"
        // notification subscribed at the end of Start; OnDestroy unsubscribes it.
        OnResolutionChanged(true);

        if (startingFont != null)
        {
            // GetFont creates a cache entry and starts an asynchronous load of Fonts/ plus that
            // name. Assigning the inspector font right away makes the entry usable before that
            // load finishes.
            defaultFont = GetFont(startingFont.name);
            defaultFont.font = startingFont;
        }

        if (!string.IsNullOrEmpty(startingSkin))
        {
            // Starts the skin download; the returned placeholder becomes the default at once,
            // before its faces arrive.
            defaultSkin = GetSkin(startingSkin);
        }

        mLayoutUpdated = true;

        Debug.Log("W-Original = " + Screen.width + "      W-Rescaled = " + Screen.width / resolutionScale);

        Debugger.Instance.isEnabled = GameSettings.debuggingEnabled;

        // Subscribing on RESIZE notification
        NotificationService<bool>.AddListener("ResizeDone", OnResolutionChanged);
    }

    /// <summary>
    /// Ignores its flag. It recomputes the scale, then sets windowSize to the screen size in UI
    /// units times the center-frame fractions. At 1920x1080 with scale 1.35 and a full center
    /// frame, this gives 1422 by 800, because Convert.ToInt32 rounds 1422.2 to the nearest integer.
    /// </summary>
    void OnResolutionChanged(bool changed)
    {
        Debug.Log("OnResolutionChanged");

        DetermineScalingFactor();

        // We are resizing our internal elements, as side effect of rescaling
        windowSize = new Vector2(System.Convert.ToInt32(Screen.width / resolutionScale * mCenterFrame.z),
            System.Convert.ToInt32(Screen.height / resolutionScale * mCenterFrame.w));
    }

    /// <summary>
    /// Maintain UIManager instance variable.
    /// </summary>

    void OnDestroy()
    {
        // Only the registered instance tears down, so a duplicate destroyed in Awake does not
        // remove the live manager's input handlers. Clearing the caches only drops the list
        // references.
        if (mInstance == this)
        {
            Mouse mouse = Mouse.Instance;
            mouse.RemoveOnButton(1000);
            mouse.RemoveOnMove(1000);
            mouse.RemoveOnClick(1000);
            mouse.RemoveOnScroll(1000);
            mouse.RemoveOnDoubleClick(1000);
            Keyboard.Instance.RemoveOnKey(1000);

            // Destroy all created skins
            mSkins.Clear();

            // Destroy all loaded fonts
            mFonts.Clear();

            mInstance = null;

            NotificationService<bool>.RemoveListener("ResizeDone", OnResolutionChanged);
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    #endregion

    #region Utility Functions

    public static string FormatPath(string path)
    {
        // Guarantees one trailing forward slash. "a\" becomes "a/", "a" becomes "a/", "a/" is
        // kept, and "\" becomes "/". Only a single trailing backslash is stripped, and null or
        // empty input is returned unchanged.
        if (string.IsNullOrEmpty(path))
            return path;

        string tmp = path;

        if (path[path.Length - 1] == '\\')
        {
            tmp = path.Substring(0, path.Length - 1);
        }
        if (tmp.Length == 0 || tmp[tmp.Length - 1] != '/')
        {
            tmp = tmp + "/";
        }

        return tmp;

    }

    #region Facebook Specific Functions

    public void recieveFromFacebook(string result)
    {
        // Expects a JSON envelope with a "msgType" field and a "response" field that itself holds
        // JSON text, so each case parses the response a second time. An unknown msgType is only
        // logged.
        JSONNode n = JSON.Parse(result);

        Debugger.Log(n["response"]);

        switch ((string)n["msgType"])
        {
            case "getPictureUrl":
                Debugger.Log("recieveFromFacebook :: getPictureUrl");

                JSONNode resp = JSON.Parse(n["response"]);
                Debug.Log("response = " + resp.ToString());
                // Picture replies carry userId and data.url, which are handed to
                // FBU.callbackPicture.
                string userid = (string)resp["userId"];
                Debug.Log("userId = " + userid);
                Debug.Log("data = " + resp["data"].ToString());

                JSONNode obj = resp["data"];
                string url = (string)obj["url"];
                Debug.Log("url = " + url);

                FBU.callbackPicture(userid, url);
                break;

            case "getCurrentUserInfo":
                Debugger.Log("recieveFromFacebook :: getCurrentUserInfo");

                JSONNode data = JSON.Parse(n["response"]);
                // User data and id are stored in GameSettings before login starts. The login
                // passes empty user name and password together with the token from this reply.
                GameSettings.ExternalSiteUsrData = data;
                Debug.Log(data["name"]);
                GameSettings.ExternalSiteUsrID = (string)data["id"];

                // Log in with the Facebook token
                ClientManager.Instance.Login(string.Empty, string.Empty, (string)data["token"]);

                break;
            case "doFacebookPurchase":
                Debugger.Log("recieveFromFacebook :: doFacebookPurchase");
                JSONNode data2 = JSON.Parse(n["response"]);

                //if purchase went wrong
                if (data2["error_code"] != null)
                {
                    // Any positive error_code clears the pending request id and store item. The
                    // confirmation call after this block runs in every case, with those fields
                    // cleared when the purchase failed.
                    int error_code = data2["error_code"].AsInt;
                    if (error_code > 0)
                    {
                        //this means Facebook purchase was declined
                        Debugger.Log("Facebook Purchase Error");
                        FBU.requestID = null;
                        FBU.externalSiteStoreItemForConfirmation = null;
                    }
                }

                // Send the purchase confirmation
                SteamStoreManager.Instance.ConfirmExternalSitePurchase();

                break;
            default:
                Debugger.Log("MsgType Not Found");
                break;
        }
    }

    private void getBGPicture(string obj)
    {
        // Chooses the camera in this order: the registration page camera if it exists, the main
        // camera during the intro, otherwise CameraManager's active camera.
        GameObject registerCamObj = GameObject.Find("Main_Camera_register_page");
        GameObject IntroCamObj = GameObject.Find("Main Camera");
        Camera unityCam = null;
        if (registerCamObj != null)
            unityCam = registerCamObj.GetComponent<Camera>();
        else if (GameSettings.isIntro && IntroCamObj != null)
            unityCam = IntroCamObj.GetComponent<Camera>();
        else
            unityCam = CameraManager.Instance.activeCamera;

        // The blur component is added only for this one render and removed with DestroyImmediate
        // after the pixels are read.
        BlurEffect blur = unityCam.gameObject.AddComponent<BlurEffect>();
        blur.iterations = 2;
        blur.blurSpread = 0.2f;

        // Renders the camera into a screen-sized target and makes that target active so ReadPixels
        // copies from it. Both the camera target and the active render texture are then restored
        // before the pixels are encoded to PNG.
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        unityCam.targetTexture = renderTexture;
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        unityCam.Render();
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        unityCam.targetTexture = null;
        RenderTexture.active = null;
        byte[] bytes;
        bytes = texture.EncodeToPNG();
        Component.DestroyImmediate(blur);

        // Backslashes are escaped before quotes, so the backslashes added for quotes are not
        // doubled; a'b becomes a\'b. This keeps the selector inside the single-quoted script
        // string. The script run in the hosting page sets that element's CSS background to the PNG
        // as a base64 data URL.
        string selector = obj == null ? string.Empty : obj.Replace("\\", "\\\\").Replace("'", "\\'");
        UnityEngine.Application.ExternalEval("$('" + selector + "').css('background-image', 'url(data:image/png;base64," + System.Convert.ToBase64String(bytes) + ")')");
    }

    #endregion

    #endregion

    #region LayoutLoading
    public void LoadStartingLayout()
    {
        // The external-site branch is taken when GameSettings.cnl equals the lower-cased name of
        // Host.facebook. It sets the host, then either shows the login layout or starts the login
        // directly, depending on ClientManager.firstLogin. Otherwise the inspector layout, if any,
        // is loaded.
        if (GameSettings.cnl == Host.facebook.ToString().ToLower())
        {
            GameSettings.host = Host.facebook;

            // handle proper first time ever login caching..
            if (!ClientManager.Instance.firstLogin)
            {
                ChangeLayout("UI/Layouts/Facebook_Log_In_Layout.txt");
            }
            else
            {
                FBU.doFacebookLogin();
            }

        }
        else if (!string.IsNullOrEmpty(startingLayout))
        {
            ChangeLayout(startingLayout);
        }
    }

    public void ChangeLayout(string val)
    {
        // Loads asynchronously. OnLayoutLoaded applies the tree through SerializeFrom, so nothing
        // changes before the download completes.
        DownloadManager.LoadAsset(val, OnLayoutLoaded, typeof(TreeNode), null, true);
    }

    private void OnLayoutLoaded(string path, object treenode, object param)
    {
        SerializeFrom(treenode as TreeNode);
    }
    #endregion LayoutLoading

    #region Event Listeners

    public void GiveFocusTo(UIWidget widget)
    {
        // Does nothing when the widget already has focus. The old widget is told it lost focus
        // before the new one is raised and told it gained focus. Passing null clears focus but
        // leaves mControlID as it was, which is why OnMouseButton and OnGUI zero it themselves.
        if (widget != mFocus)
        {
            UIWidget lastFocus = mFocus;
            mFocus = widget;

            if (lastFocus != null) { lastFocus.OnFocus(false); }

            if (mFocus != null)
            {
                mControlID = mFocus.controlID;
                mFocus.BringToFront();
                mFocus.OnFocus(true);
            }
        }
    }

    public void RemoveFocusFrom(UIWidget widget)
    {
        if (mFocus != null && widget != null)
        {
            // Clears focus when the given widget is the focused one, contains it, or is contained
            // by it, so passing a parent panel also unfocuses its children. mControlID is not
            // changed here.
            if (mFocus == widget || mFocus.Contains(widget) || widget.Contains(mFocus))
            {
                UIWidget lastFocus = mFocus;
                mFocus = null;
                lastFocus.OnFocus(false);
            }
        }
    }

    /// <summary>
    /// Each setter goes through GetEventListener, so a handler can be set before any widget has
    /// that name; OnWidgetRenamed attaches it later. One handler per event per name is kept, and a
    /// second call replaces the first.
    /// </summary>
    public void SetOnHover(string widgetName, USEventListener.OnHoverDelegate function) { GetEventListener(widgetName).onHover = function; }
    public void SetOnDoubleClick(string widgetName, USEventListener.OnDoubleClickDelegate function) { GetEventListener(widgetName).onDoubleClick = function; }
    public void SetOnFocus(string widgetName, USEventListener.OnFocusDelegate function) { GetEventListener(widgetName).onFocus = function; }
    public void SetOnKey(string widgetName, USEventListener.OnKeyDelegate function) { GetEventListener(widgetName).onKey = function; }
    public void SetOnMouseButton(string widgetName, USEventListener.OnMouseButtonDelegate function) { GetEventListener(widgetName).onMouseButton = function; }
    public void SetOnMouseClick(string widgetName, USEventListener.OnMouseClickDelegate function) { GetEventListener(widgetName).onMouseClick = function; }
    public void SetOnMouseMove(string widgetName, USEventListener.OnMouseMoveDelegate function) { GetEventListener(widgetName).onMouseMove = function; }
    public void SetOnScroll(string widgetName, USEventListener.OnMouseScrollDelegate function) { GetEventListener(widgetName).onMouseScroll = function; }

    public void OnWidgetRenamed(UIWidget widget, string name)
    {
        // Moves a pending listener, stored by GetEventListener under a name no widget had yet,
        // onto the widget that just took that name. It then drops the listener from the pending
        // table so it is attached only once.
        if (!string.IsNullOrEmpty(name))
        {
            USEventListener listener = null;

            if (mEventListeners.TryGetValue(name, out listener))
            {
                widget.AddExistingScript(listener);
                mEventListeners.Remove(name);
            }
        }
    }

    public USEventListener GetEventListener(string widgetName)
    {
        // Looks the name up in the tree first and uses the widget's listener script when the
        // widget is found. Otherwise it returns the pending listener for that name, creating and
        // storing one on the first request, so repeated calls before the widget exists share one
        // listener.
        UIWidget widget = root.FindWidget(widgetName);

        USEventListener listener = (widget != null) ? widget.AddScript<USEventListener>() : null;
       
        if (listener == null)
        {
            if (!mEventListeners.TryGetValue(widgetName, out listener))
            {
                listener = new USEventListener();
                mEventListeners.Add(widgetName, listener);
            }
        }
        return listener;
    }
    #endregion

    #region Skins

    public void RemoveSkin(string name)
    {
        // Looks up without creating, so unknown names do nothing. It unloads the texture asset by
        // the texture's name, then the description asset by the skin's name, and finally drops the
        // cache entry.
        UISkin skin = GetSkin(name, false);
        
        if(skin != null)
        {
            Debugger.LogComment("++++ Unloading Skin Texture:" + skin.texture + " " + name);
            if (skin.texture != null)
                DownloadManager.Instance.Unload(skin.texture.name, true, true);

            DownloadManager.Instance.Unload(name, true, true);
       
            mSkins.Remove(skin);
        }
    }

    public void DumpSkinList()
    {
        foreach (UISkin skin in mSkins)
        {
            Debug.Log(skin.name);
        }
    }

    /// <summary>
    /// Retrieves a skin with the specified name. If the skin doesn't exist, it may be created.
    /// </summary>

    public UISkin GetSkin(string name)
    {
        return GetSkin(name, true);
    }

    /// <summary>
    /// Retrieves a skin with the specified name. If the skin doesn't exist, it may be created.
    /// </summary>

    public UISkin GetSkin(string name, bool create)
    {
        return GetSkin(name, create, null);
    }

    public UISkin GetSkin(string name, bool create, UISkin.OnDownloadSkinComplete callback)
    {
        // Linear search by name using StringUtility.Equals. When a skin is found, the callback
        // runs immediately with the cached skin, even if its download has not finished.
        foreach (UISkin skin in mSkins)
        {
            if (StringUtility.Equals(skin.name, name))
            {
                if (callback != null)
                    callback(skin);
                return skin;
            }
        }

        if (create)
        {
            // The new skin joins the cache before its description loads, so a second request for
            // the same name gets this placeholder instead of starting another download. The
            // callback goes to the UISkin constructor, and OnSkinLoaded runs it through
            // OnDownloadComplete.
            UISkin sk = callback == null ? new UISkin() : new UISkin(callback);
            sk.name = name;
            mSkins.Add(sk);
            DownloadManager.LoadAsset(name, OnSkinLoaded, typeof(TreeNode), sk);
            return sk;
        }
        // Null is returned only when create is false and no cached skin matches.
        return null;
    }

    /// <summary>
    /// Sets the skin with the specified name to the skin.
    /// </summary>

    public UISkin SetSkin(string name, Texture2D texture, List<UIFace> faces)
    {
        // An existing skin with that name is returned unchanged. The given texture and faces are
        // used only for a new skin, which is built locally with no download.
        UISkin sk = GetSkin(name, false);
        if (sk != null) return sk;

        sk = new UISkin();
        sk.name = name;
        mSkins.Add(sk);

        sk.texture = texture;
        sk.faces = faces;

        return sk;
    }

    /// <summary>
    /// Adds new texture as skin
    /// </summary>
    public void AddSkin(Texture2D tex, string name)
    {
        // Skipped when the name is already cached. Otherwise the texture is set now, and the face
        // description is fetched from the asset of the same name.
        if (GetSkin(name, false) == null)
        {
            UISkin sk = new UISkin();
            sk.texture = tex;
            sk.name = name;
            mSkins.Add(sk);
            DownloadManager.LoadAsset(name, OnSkinLoaded, typeof(TreeNode), sk);
        }
    }

    private void OnSkinLoaded(string path, object treenode, object param)
    {
        // Only a tree of the form UI/Skin fills the skin. If either node is missing, the
        // placeholder stays empty and its completion callback never runs. The first skin to finish
        // loading becomes the default when none is set.
        TreeNode nd = (treenode as TreeNode).GetChild("UI");
        if (nd != null)
        {
            TreeNode subNd = nd.GetChild("Skin");
            if (subNd != null)
            {
                UISkin skin = param as UISkin;
                skin.SerializeFrom(subNd);

                if (mDefaultSkin == null)
                {
                    mDefaultSkin = skin;
                }
                if (skin.OnDownloadComplete != null)
                    skin.OnDownloadComplete(skin);
            }
        }
    }
    #endregion

    #region Fonts

    /// <summary>
    /// Adds new font and loads it
    /// </summary>
    public void AddFont(Font newFont)
    {
        // Registers an already loaded font under its own name, with no download. A name already
        // cached, whether loaded or still pending, is left as it is.
        foreach (UIFont fnt in mFonts)
        {
            if (fnt.name == newFont.name)
            {
                return;
            }
        }
        UIFont f = new UIFont();
        f.name = newFont.name;
        f.font = newFont;

        mFonts.Add(f);
    }

    /// <summary>
    /// A missing name gets an empty UIFont added to the cache and returned at once. FontLoaded
    /// fills in its font when the asset at Fonts/ plus the name arrives, so until then the entry
    /// has no font.
    /// </summary>
    public UIFont GetFont(string fontName)
    {
        // For strings we do a linear search
        foreach (UIFont fnt in mFonts)
        {
            if (fnt.name == fontName)
            {
                return fnt;
            }
        }

        // The font has not been found -- add to the end of the list, and load from the resource

        UIFont f = new UIFont();
        f.name = fontName;
        mFonts.Add(f);

        DownloadManager.LoadAsset("Fonts/" + fontName, FontLoaded, typeof(UnityEngine.Font), f);

        return f;
    }
    #endregion

    #region IsModalWindowOpen
    public bool IsModalWindowOpen()
    {
        return IsModalFrame(root);
    }

    private bool IsModalFrame(UIWidget widget)
    {
        // Depth-first search for a visible frame with Modal event handling. Hidden frames,
        // always-on-top frames and non-frame widgets end the search along their branch, so a modal
        // frame nested under any of them is not counted.
        if (widget is UIFrame && widget.visible && !((UIFrame)widget).alwaysOnTop)
        {
            if (widget.eventHandling == (uint)UIScript.EventHandling.Modal)
                return true;
            if (widget.children != null)
            {
                foreach (UIWidget child in widget.children)
                {
                    if (IsModalFrame(child))
                        return true;
                }
            }
        }
        return false;
    }

    #endregion

    /// <summary>
    /// Font loading callback
    /// </summary>
    /// <param name="path">Font path</param>
    /// <param name="font">UnityEngine.Font (should not be null)</param>
    /// <param name="param">UIFont objcet (shouldn't be null)</param>
    private void FontLoaded(string path, object font, object param)
    {
        // A missing UIFont parameter is ignored. A result that is not a Font leaves the entry's
        // font null.
        UIFont fontObj = param as UIFont;

        if (fontObj != null)
            fontObj.font = font as UnityEngine.Font;
    }

    #region Update/Draw routines

    /// <summary>
    /// Mouse movement function.
    /// </summary>

    private bool OnMouseMove(Vector2 position, Vector2 delta_in, bool dragging)
    {
        // Positions and deltas are converted to UI units first; screen point (1350, 675) at scale
        // 1.35 becomes (1000, 500).
        Vector2 delta = delta_in / resolutionScale;
        Vector2 pos = position / resolutionScale;

        UIWidget lastHover = mHover;
        bool used = false;
        // Every move restarts the tooltip delay and hides a tooltip that is shown.
        HideTooltip();

        // While dragging, the hover widget is kept, so the dragged widget keeps receiving hover
        // and move events even after the pointer leaves it.
        if (!dragging)
        {
            mHover = root.FindWidget(pos);
        }

        // Hover changes are reported to the old widget first, then to the new one.
        if (mHover != lastHover)
        {
            if (lastHover != null) lastHover.OnHover(false);
            if (mHover != null) mHover.OnHover(true);
        }

        // The focused widget takes precedence over the hovered one, so a widget pressed earlier
        // keeps receiving moves. The move counts as used whenever either widget exists.
        if (mFocus != null)
        {
            mFocus.OnMouseMove(pos, delta, dragging);
            used = true;
        }
        
        else if (mHover != null)
        {
            mHover.OnMouseMove(pos, delta, dragging);
            used = true;
        }
        return used;
    }

    /// <summary>
    /// Mouse button function.
    /// </summary>

    private bool OnMouseButton(KeyCode key, Vector2 position, bool isDown)
    {
        Vector2 pos = position/resolutionScale;

        bool used = false;
        UIWidget lastHover = mHover;
        HideTooltip();

        // Unlike moves, button events always pick the hover widget again, even in the middle of a
        // drag.
        mHover = root.FindWidget(pos);
        if (mHover != lastHover)
        {
            if (lastHover != null) lastHover.OnHover(false);
            if (mHover != null) mHover.OnHover(true);
        }

        if (isDown)
        {
            // A press on another widget, or on empty space, moves focus there. mControlID is
            // zeroed first, so a null target leaves no keyboard focus, while a widget target gets
            // its own controlID from GiveFocusTo.
            if (mFocus != mHover)
            {
                mControlID = 0;
                GiveFocusTo(mHover);
            }

            if (mFocus != null)
            {
                mFocus.OnMouseButton(key, pos, isDown);
                used = true;
            }
        }
        else if (mFocus != null)
        {
            // The focused widget may change or clear focus inside its handler, so mFocus is
            // checked again before each call. A click is sent only when the release happens over
            // the widget that holds focus, that is, when press and release land on the same
            // widget.
            if (mFocus != null) mFocus.OnMouseButton(key, pos, isDown);
            if (mFocus != null && mFocus == mHover)
                mFocus.OnMouseClick(key, pos);

            used = true;
        }
        return used;
    }

    /// <summary>
    /// Keyboard handling function.
    /// </summary>

    private bool OnKey(KeyCode key, bool isDown)
    {
        // Without focus, keys pass through. With focus, a key counts as used if the widget handles
        // it or if any keyboard control id is held, so a focused text field takes keys even when
        // its OnKey returns false.
        return (mFocus != null) ? mFocus.OnKey(key, isDown) || hasKeyboardFocus : false;
    }
    
    private bool OnMouseClick(KeyCode key, UnityEngine.Vector2 pos)
    {
        // Clicks are delivered from OnMouseButton; this handler only claims the click whenever
        // some widget has focus.
        if (mFocus != null)
            return true;
        return false;
    }

    private bool OnMouseDoubleClick(KeyCode key, Vector2 position)
    {
        // Double clicks go to the hovered widget, not the focused one.
        Vector2 pos = position / resolutionScale;
        if (mHover != null)
            return mHover.OnDoubleClick(key, pos);
        return false;
    }
    /// <summary>
    /// Mouse scroll wheel function.
    /// </summary>

    private bool OnMouseScroll(float delta)
    {
        // Scroll goes to the hovered widget with the raw delta, which is not divided by
        // resolutionScale.
        if (mHover != null)
        {
            return mHover.OnMouseScroll(delta);
        }
        return false;
    }

    /// <summary>
    /// Create a default tooltip (if possible).
    /// </summary>

    public bool CreateDefaultTooltip(string text)
    {
        // Falls back to a fixed font when no default font is set. The text is split on newlines;
        // the width is the widest line as measured by the font, and the height is the font size
        // times the line count. Empty text, or text whose lines all measure zero, returns false
        // and builds nothing.
        if (mDefaultFont == null)
        {
            mDefaultFont = GetFont("FONT 12 Privaza AW Titling");
        }

        int margin = 0;

        if (string.IsNullOrEmpty(text)) return false;

        int maxWidth = 0;
        string[] lines = text.Split('\n');
        foreach (string s in lines)
        {
            int length = mDefaultFont.GetSize(s, 0, int.MaxValue);
            if (length > maxWidth) maxWidth = length;
        }

        if (maxWidth == 0) return false;

        float ftt = mDefaultFont.size;
        int lineCount = lines.Length;

        if (mDefaultSkin == null || mDefaultSkin.GetFace("Panel ToolTip", false) == null)
        {
            UIHighlight back = mTooltipWidget.AddWidget<UIHighlight>("Tooltip Background");
            back.color = Color.white;

            UIRegion bg = back.region;
            bg.SetLeft(0.0f, -3f);
            bg.SetRight(1.0f, 3f);
            bg.SetTop(0.0f, -3f);
            bg.SetBottom(1.0f, 3f);

            UIRegion tt = mTooltipWidget.region;
            tt.SetRight(0.0f, maxWidth);
            tt.SetBottom(0.0f, ftt * lineCount);
        }
        else
        {
            UISubPicture back = mTooltipWidget.AddWidget<UISubPicture>("Tooltip Background");
            back.skin = mDefaultSkin;
            back.SetFace("Panel ToolTip", true);

            margin = back.face.border;
            // A negative border is treated as 0.
            if (margin < 0) margin = 0;

            UIRegion tt = mTooltipWidget.region;
            tt.SetRight(0.0f, maxWidth + (margin + 2) * 2);
            tt.SetBottom(0.0f, ftt * lineCount + margin * 2);
        }

        // The label sits on layer 1, above the background, and is padded one unit past the margin.
        UILabel label = mTooltipWidget.AddWidget<UILabel>("Tooltip Label");
        label.layer = 1;
        label.horizontalPadding = margin + 1;
        label.textColor = mTtTextColor;
        label.font = mDefaultFont;
        label.text = text;
        return true;
    }

    /// <summary>
    /// Move the tool tip so that it is centered horizontally and above the vertical center.
    /// </summary>

    public bool AlignDefaultTooltip()
    {
        // Works in UI units and places the tooltip 25 units below the pointer. Width and height
        // come from the absolute edge values set by CreateDefaultTooltip; a zero size returns
        // false without moving the frame.
        UIRegion tt = mTooltipWidget.region;
        
        float posX = Mouse.Instance.position.x / Instance.resolutionScale;
        float posY = Mouse.Instance.position.y / Instance.resolutionScale;
        float toolY = posY + 25;

        float width = tt.right.mAbsolute - tt.left.mAbsolute;
        float height = tt.bottom.mAbsolute - tt.top.mAbsolute;

        Vector2 start = new Vector2();
        Vector2 end = new Vector2();

        start.y = end.y = toolY;

        USTween itw = mTooltipWidget.AddScript<USITween>();

        if (width > 0f && height > 0f)
        {
            USTween.TweenEdge axis = USTween.TweenEdge.Whole;

            // If the tooltip would cross the right edge of the drawn area, which is padding.x plus
            // the center frame's share of the width, it flips to the left of the pointer. With
            // that edge at 1000 and width 200, a pointer at 700 keeps start 700 and end 720. A
            // pointer at 900 reaches 1100, so start becomes 700 and end 680.
            if (posX + width > padding.x + mSize.x * centerFrameRec.width)
            {
                posX -= width;
                end.x = posX-20f;
            }
            else
            {
                end.x = posX+20f;
            }

            start.x = posX;

            // Below the pointer when it fits within the layout height; otherwise 5 units above the
            // pointer.
            if (toolY + height < mSize.y)
            {
                posY = toolY;
            }
            else
            {
                posY = posY - height - 5f;
            }

            // The rect is set at end.x, then tweened between end and start over 0.25 seconds,
            // which gives a 20-unit slide of the whole rect.
            tt.SetRect(end.x, posY, width, height);

            itw.tweenEdge.Set((int)axis);
            itw.Start(end, start, 0.25f, TweenInterpolation.SinusoidalEaseIn, 0f);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Hide the tool tip if it has been shown.
    /// </summary>

    void HideTooltip()
    {
        // Always restarts the delay timer, even when nothing is shown, which is how ongoing input
        // keeps a tooltip from appearing.
        mTtTime = Time.time;
        if (mTtShown)
        {
            mTtShown = false;
            mTooltipWidget.visible = false;
        }
    }

    /// <summary>
    /// Assign a tooltip for the specified widget. Returns whether the tooltip is now shown.
    /// </summary>

    bool FillTooltip(UIWidget widget)
    {
        // Don't show tool tips for invisible widgets
        if (widget != null && !widget.visible) 
            return false;

        // A null widget is allowed and is described as empty space. A skinned button whose face
        // for its current state covers zero pixels gets no tooltip; the face name is the button
        // prefix plus ": Pressed", ": Highlighted", ": Enabled" or ": Disabled".
        if ((widget is UIButton) && (widget as UIButton).skin != null)
        {
            UIButton b = widget as UIButton;
            string status;

            switch ((UIButton.State)b.state)
            {
                case UIButton.State.Pressed: status = ": Pressed"; break;
                case UIButton.State.Highlighted: status = ": Highlighted"; break;
                case UIButton.State.Enabled: status = ": Enabled"; break;
                default: status = ": Disabled"; break;
            }

            UIFace face = b.skin.GetFace(b.prefix + status, false);

            if (face != null)
            {
                Texture2D tex = b.skin.texture;

                if (tex != null)
                {
                    Vector2 texSize = new Vector2(tex.width, tex.height);
                    Rect pixels = face.GetRect(texSize);

                    if (pixels.width == 0 || pixels.height == 0)
                        return false;
                }
            }
        }

        // Clears the previous content and size, so each fill starts from an empty frame.
        mTooltipWidget.DestroyAllWidgets();
        mTooltipWidget.region.SetRect(0, 0, 0, 0);

        string text = string.Empty;
        if (widget != null)
        {
            text = widget.tooltip;
        }

        // A custom delegate replaces both the default builder and the aligner; its return value
        // decides whether LateUpdate shows the tooltip.
        if (mTtDelegate != null)
        {
            return mTtDelegate(mTooltipWidget, widget);
        }

        return (CreateDefaultTooltip(text) && AlignDefaultTooltip());
    }

    /// <summary>
    /// Custom fill tooltip, called when the mouse is hover over the [?] icon. Assigns a specific tooltip to be shown.
    /// </summary>

    public void FillTooltip(string toolTip)
    {
        // Shows a tooltip for the given text right away, with no hover delay. It first brings
        // mSize and the root layout up to date, as LateUpdate does, so alignment uses the current
        // size.
        mTooltipWidget.DestroyAllWidgets();
        mTooltipWidget.region.SetRect(0, 0, 0, 0);

        Vector2 screenSize = new Vector2(Screen.width / resolutionScale, Screen.height / resolutionScale);

        if (mSize != screenSize)
        {
            mSize = screenSize;
            mDimsChanged = true;
        }

        root.Update(mSize, mDimsChanged);
        mDimsChanged = false;

        mTooltipWidget.name = "Tooltip";
        mTooltipWidget.Update(mSize, mDimsChanged);

        // With a delegate, the text travels on emptyWidget's tooltip and the frame is shown
        // whatever the delegate returns. The default path shows it only if both building and
        // aligning succeed.
        if (mTtDelegate != null)
        {
            emptyWidget.tooltip = toolTip;
            mTtDelegate(mTooltipWidget, emptyWidget);
            mTtShown = true;
            mTooltipWidget.visible = true;

            mTooltipWidget.name = "Tooltip";
            mTooltipWidget.Update(mSize, mDimsChanged);
        }
        else  
        {
            if ((CreateDefaultTooltip(toolTip) && AlignDefaultTooltip()))
            {
                mTtShown = true;
                mTooltipWidget.visible = true;

                mTooltipWidget.name = "Tooltip";
                mTooltipWidget.Update(mSize, mDimsChanged);
            }
        }
    }

    /// <summary>
    /// Hide the Tooltip Frame if it is visible
    /// </summary>

    public void HideTooltipFrame()
    {
        // Hides the frame but leaves mTtShown set. LateUpdate therefore keeps updating the frame
        // and builds no new tooltip until HideTooltip runs.
        mTooltipWidget.visible = false;
    }
    #endregion

    #region Serialization

    /// <summary>
    /// Load the UI manager's TreeNode.
    /// </summary>

    public void SerializeFrom(TreeNode root)
    {
        // Nested "UI" nodes recurse, so settings may sit under any depth of UI wrappers. Tags are
        // handled in document order. Plain "Skin" and "Font" entries set the defaults only when
        // none is set yet, while "Default Skin" and "Default Font" always replace them.
        foreach (TreeNode child in root.children)
        {
            if (child.TagIs("UI"))
            {
                SerializeFrom(child);
            }
            else if (child.TagIs("Tooltip Delay"))
            {
                mTtDelay = child.AsFloat();
            }
            else if (child.TagIs("Tooltip Text Color"))
            {
                mTtTextColor = child.AsColor();
            }
            else if (child.TagIs("Serializable"))
            {
                mSerializable = child.AsBool();
            }
            else if (child.TagIs("Skin"))
            {
                // The skin's faces come from this node. If the name is not cached yet, GetSkin
                // also starts a download under that name.
                UISkin skin = GetSkin(child.AsString(), true);
                skin.SerializeFrom(child);
                if (mDefaultSkin == null) mDefaultSkin = skin;
            }
            else if (child.TagIs("Font"))
            {
                UIFont font = GetFont(child.AsString());
                if (mDefaultFont == null) mDefaultFont = font;
            }
            else if (child.TagIs("Default Font"))
            {
                defaultFont = GetFont(child.AsString());
            }
            else if (child.TagIs("Default Skin"))
            {
                defaultSkin = GetSkin(child.AsString(), true);
            }
            else if (child.TagIs("Cursor"))
            {
                cursor.SerializeFrom(child);
            }
            else if (child.TagIs("Layout"))
            {
                // this.root is the widget tree; the parameter named root shadows it inside this
                // method.
                this.root.SerializeFrom(child);
            }
        }
    }

    public Vector2 ViewportOffset
    {
        get
        {
            // Zero until CreateADFrame has run.
            return new Vector2(xOffset, yOffset);
        }
    }
    
    private void CreateADFrame(TreeNode viewportNode, TreeNode root)
    {
        // Fits a fixed-size design viewport into the screen. The offsets center it: a 1200x800
        // viewport on a 1920x1080 screen gives xOffset (1920-1200)/2 = 360 and yOffset 140, using
        // integer division.
        if (viewportNode == null || root == null) return;

        viewportSize = viewportNode.AsVector4();

        //centering frame
        int width = ((int)viewportSize.z);
        int height = ((int)viewportSize.w);

        xOffset = (Screen.width - width) / 2;
        yOffset = (Screen.height - height) / 2;

        // A CenterFrame node is given relative to the viewport and converted to screen fractions,
        // then removed from the tree. For (0,0,1,1) on that screen, x = 360/1920 = 0.1875, y =
        // 140/1080 ≈ 0.13, width = 1200/1920 = 0.625 and height = 800/1080 ≈ 0.74.
        TreeNode centerNode = root.GetChild("CenterFrame");
        if (centerNode != null)
        {
            mCenterFrame = centerNode.AsVector4();
            mOrgCenterFrame = centerNode.AsVector4();
            root.children.Remove(centerNode);
            mCenterFrame.x = (mCenterFrame.x * width + xOffset) / Screen.width;
            mCenterFrame.y = (mCenterFrame.y * height + yOffset) / Screen.height;
            mCenterFrame.z = (mCenterFrame.z * width) / Screen.width;
            mCenterFrame.w = (mCenterFrame.w * height) / Screen.height;
        }
        else
        {
            // Without that node, CreateCenterFrame turns the viewport value itself into fractions,
            // and the viewport-relative frame is taken to be the whole viewport.
            mCenterFrame = CreateCenterFrame(viewportNode);
            mOrgCenterFrame = new Vector4(0f, 0f, 1f, 1f);
        }

        // Given padding is moved inward by the offsets, added on left and top and subtracted on
        // right and bottom, and the node is removed. Without it, padding is derived from the
        // center frame, which in the example gives (360, 140, -360, -140).
        TreeNode padNode = root.GetChild("Padding");
        if (padNode != null)
        {
            mPadding = padNode.AsVector4();
            root.children.Remove(padNode);
            mPadding.x += xOffset;
            mPadding.y += yOffset;
            mPadding.z -= xOffset;
            mPadding.w -= yOffset;
        }
        else
        {
            mPadding = new Vector4(
                System.Convert.ToInt32(Screen.width * mCenterFrame.x),
                System.Convert.ToInt32(Screen.height * mCenterFrame.y),
                -System.Convert.ToInt32(Screen.width * mCenterFrame.x),
                -System.Convert.ToInt32(Screen.height * mCenterFrame.y));
        }

        //move frames that are ON SCREEN to the center
        TreeNode uiNode = root.GetChild("UI");
        // Returns here, creating no covers either, when the tree has no UI/Layout section.
        if (uiNode == null)
            return;

        TreeNode layNode = uiNode.GetChild("Layout");
        if (layNode == null)
            return;

        // Walks the children of the layout's first node. Only frames with a SkipAdjust child set
        // true and no true FixedPosition are moved; a frame missing any edge is logged and left
        // alone.
        foreach (TreeNode nd in layNode.children[0].children)
        {
            TreeNode skip = nd.GetChild("SkipAdjust");
            if (skip == null || !(bool)skip.value)
                continue;

            TreeNode fixedLoc = nd.GetChild("FixedPosition");
            if (fixedLoc != null && (bool)fixedLoc.value)
                continue;

            TreeNode left = nd.GetChild("Left");
            if (left == null)
            {
                Debugger.LogWarning("Left node missing in frame " + nd.value);
                continue;
            }

            TreeNode right = nd.GetChild("Right");
            if (right == null)
            {
                Debugger.LogWarning("Right node missing in frame " + nd.value);
                continue;
            }

            TreeNode top = nd.GetChild("Top");
            if (top == null)
            {
                Debugger.LogWarning("Top node missing in frame " + nd.value);
                continue;
            }

            TreeNode bottom = nd.GetChild("Bottom");
            if (bottom == null)
            {
                Debugger.LogWarning("Bottom node missing in frame " + nd.value);
                continue;
            }

            Vector2 v;

            // Only the y component of each edge value is shifted by the matching offset; x is left
            // as it was.
            v = left.AsVector2();
            v.y += xOffset;
            left.value = v;

            v = right.AsVector2();
            v.y += xOffset;
            right.value = v;

            v = top.AsVector2();
            v.y += yOffset;
            top.value = v;

            v = bottom.AsVector2();
            v.y += yOffset;
            bottom.value = v;
        }

        //adding widows "cover"
        TreeNode uiFrameNode = viewportNode.GetChild("UIFrame");
        // Covers are built only when the viewport node has a UIFrame template to clone.
        if (uiFrameNode != null)
            CreateWindowCover(uiFrameNode, layNode);

    }

    private void CreateWindowCover(TreeNode nodeCover, TreeNode layoutNode)
    {
        // Reads the edge values of the four background frames, found by name among the first
        // layout node's children. It then clones the template into strips that cover the screen
        // outside those edges. Each cover is added to the layout node itself and carries
        // DoNotDestroy.
        if (nodeCover == null || layoutNode == null)
            return;

        float leftUICover = 0;
        float rightUICover = 0;
        float topUICover = 0;
        float bottomUICover = 0;

        foreach (TreeNode nd in layoutNode.children[0].children)
        {
            if (nd.value.ToString() == "Left_Background_Frame")
            {
                leftUICover = nd.GetChild("Left").AsVector2().y;
            }
            else if (nd.value.ToString() == "Right_Background_Frame")
            {
                rightUICover = nd.GetChild("Right").AsVector2().y;
            }
            else if (nd.value.ToString() == "Top_Background_Frame")
            {
                topUICover = nd.GetChild("Top").AsVector2().y;
            }
            else if (nd.value.ToString() == "Bottom_Background_Frame")
            {
                bottomUICover = nd.GetChild("Bottom").AsVector2().y;
            }
        }

        // The left strip runs from 0 to the left frame's edge and the right strip from the right
        // frame's edge to the screen width, both at full height. The top and bottom strips span
        // between the left and right values. With edges at 360 and 1560 on a 1920 screen, each
        // side strip is 360 wide.
        if (leftUICover > 0)
        {
            TreeNode newNode = nodeCover.Clone();
            newNode.value = "LeftUICover";
            newNode.AddChild("Left", new Vector2(0f, 0f));
            newNode.AddChild("Right", new Vector2(0f, leftUICover));
            newNode.AddChild("Top", new Vector2(0f, 0f));
            newNode.AddChild("Bottom", new Vector2(0f, Screen.height));
            newNode.AddChild("DoNotDestroy", true);
            layoutNode.AddChild(newNode);
        }

        if (rightUICover < Screen.width)
        {
            TreeNode newNode = nodeCover.Clone();
            newNode.value = "RightUICover";
            newNode.AddChild("Left", new Vector2(0f, rightUICover));
            newNode.AddChild("Right", new Vector2(0f, Screen.width));
            newNode.AddChild("Top", new Vector2(0f, 0f));
            newNode.AddChild("Bottom", new Vector2(0f, Screen.height));
            newNode.AddChild("DoNotDestroy", true);
            layoutNode.AddChild(newNode);
        }

        if (topUICover > 0)
        {
            TreeNode newNode = nodeCover.Clone();
            newNode.value = "TopUICover";
            newNode.AddChild("Left", new Vector2(0f, leftUICover));
            newNode.AddChild("Right", new Vector2(0f, rightUICover));
            newNode.AddChild("Top", new Vector2(0f, 0f));
            newNode.AddChild("Bottom", new Vector2(0f, topUICover));
            newNode.AddChild("DoNotDestroy", true);
            layoutNode.AddChild(newNode);
        }

        if (bottomUICover < Screen.height)
        {
            TreeNode newNode = nodeCover.Clone();
            newNode.value = "BottomUICover";
            newNode.AddChild("Left", new Vector2(0f, leftUICover));
            newNode.AddChild("Right", new Vector2(0f, rightUICover));
            newNode.AddChild("Top", new Vector2(0f, bottomUICover));
            newNode.AddChild("Bottom", new Vector2(0f, Screen.height));
            newNode.AddChild("DoNotDestroy", true);
            layoutNode.AddChild(newNode);
        }

    }

    private Vector4 CreateCenterFrame(TreeNode viewportNode)
    {
        // Only a value of (0.5, 0.5, w, h) with w and h above 1 is treated as a pixel size to
        // center; anything else is returned as given. For 1200x800 on 1920x1080, x = 720/3840 =
        // 0.1875, width = 0.625, y = 280/2160 ≈ 0.13 and height ≈ 0.74. On an axis where the
        // screen is no larger than the design, the offset is 0 and the fraction 1.
        Vector4 cFrame = viewportNode.AsVector4();

        if (cFrame.x == cFrame.y && cFrame.x == 0.5f && cFrame.z > 1f && cFrame.w > 1f)
        {
            if (Screen.width > cFrame.z)
            {
                cFrame.x = ((Screen.width) - cFrame.z) / (2 * ((float)Screen.width));
                cFrame.z = cFrame.z / (Screen.width);
            }
            else
            {
                cFrame.x = 0f;
                cFrame.z = 1f;
            }

            if (Screen.height > cFrame.w)
            {
                cFrame.y = ((Screen.height) - cFrame.w) / (2 * ((float)Screen.height));
                cFrame.w = cFrame.w / (Screen.height);
            }
            else
            {
                cFrame.y = 0f;
                cFrame.w = 1f;
            }
        }

        return cFrame;
    }

    /// <summary>
    /// Save the UIManager's UI configuration data.
    /// </summary>

    public bool SerializeTo(TreeNode node)
    {
        // Writes nothing and returns false when a loaded layout set Serializable to false.
        // Otherwise it writes the default names first, then every other skin with its full data
        // and every other font by name, then a Layout node with each root child. Both defaults
        // must be set, since their names are read directly.
        if (mSerializable)
        {
            node.AddChild("Default Skin", mDefaultSkin.name);
            node.AddChild("Default Font", mDefaultFont.name);
            node.AddChild("Tooltip Delay", mTtDelay);
            node.AddChild("Tooltip Text Color", mTtTextColor);

            // Serialize all skins (NOTE: This can be completely removed to cut down the file sizes)

            foreach (UISkin skin in mSkins)
            {
                if (skin != defaultSkin)
                {
                    TreeNode skp = node.AddChild("Skin", skin.name);
                    skin.SerializeTo(skp);
                }
            }

            foreach (UIFont fnt in mFonts)
            {
                if (fnt != defaultFont)
                {
                    node.AddChild("Font", fnt.name);
                }
            }

            TreeNode child = node.AddChild("Layout");

            if (root.children != null)
            {
                foreach (UIWidget w in root.children)
                {
                    w.SerializeTo(child);
                }
            }
            return true;
        }
        return false;
    }
    #endregion
    public void PrintOutChildren()
    {
        // Reads mRoot directly, so the root getter must have run before.
        for(int i = 0; i < (this.mRoot.children.Count); i++)
        {
            Debug.Log(this.mRoot.children[i].name);
        }
    }

    /// <summary>
    /// Overrides the hover widget without any OnHover calls; the next mouse move or button event
    /// picks it again.
    /// </summary>
    public void SetWidgetUnderMouse(UIWidget widget) { mHover = widget; }

    public void FindWidgetUnderMouse(int widgetEventHandling) 
    {
        UIWidget returnWidet;

        // Values below Modal are passed to FindWidget as a filter, while Modal and above search
        // without one. A miss leaves mHover unchanged rather than clearing it.
        if (widgetEventHandling < (int)UIScript.EventHandling.Modal)
            returnWidet = root.FindWidget((Mouse.Instance.position / Instance.resolutionScale), widgetEventHandling);
        else
            returnWidet = root.FindWidget((Mouse.Instance.position / Instance.resolutionScale));

        if (returnWidet != null)
            mHover = returnWidet;
    }
    /// <summary>
    /// Make sure that the UI manager is updated after all other input has been processed.
    /// </summary>

    public void LateUpdate()
    {
        if (disableLateUpdate)
            return;

        // An instance that was not registered does nothing here.
        if (mInstance == null)
            return;

        bool screenChanged = false;

        // Detect window dimension changes
        Vector2 screenSize = new Vector2(Screen.width / resolutionScale, Screen.height / resolutionScale);

        // The layout size is the screen in UI units. A change forces a new layout, and after the
        // update it tells ResolutionManager that the UI was updated.
        if (mSize != screenSize)
        {
            mSize = screenSize;
            screenChanged = true;
            mDimsChanged = true;
        }

        root.Update(mSize, mDimsChanged);
        // Cleared right after the root update, so the cursor and tooltip updates below receive
        // false.
        mDimsChanged = false;

        // If the tooltip is shown and the mouse hovered over another widget
        if (mTtShown)
        {
            // A tooltip that is shown hides once the widget under the pointer differs from mHover.
            UIWidget widget = root.FindWidget(Mouse.Instance.position / Instance.resolutionScale);

            if (mHover != widget)
            {
                HideTooltip();
            }
        }
        else if (mTtTime + mTtDelay < Time.time)
        {
            // Otherwise the tooltip is built once the pointer has rested mTtDelay seconds since
            // the last HideTooltip and is still over mHover. With a 0.5 delay and the last input
            // at 10.0 s, the first try comes on the first frame after 10.5 s. A failed fill leaves
            // mTtShown false, so the tooltip is tried again every frame.
            UIWidget widget = root.FindWidget(Mouse.Instance.position / Instance.resolutionScale);

            if (mHover == widget)
            {
                if (FillTooltip(widgetUnderMouse))
                {
                    mTtShown = true;
                    mTooltipWidget.visible = true;
                }
            }
        }

        // Update the cursor
        cursor.Update(mSize, mDimsChanged);

        // Update the visibility of the tooltip
        if (mTtShown)
        {
            mTooltipWidget.name = "Tooltip";
            mTooltipWidget.Update(mSize, mDimsChanged);
        }

        if (screenChanged)
        {
            ResolutionManager.Instance.UIUpdated = true;
        }
    }

    /// <summary>
    /// Draw the UI. Using OnGUI here is important, as other Unity's 2D controls cannot send
    /// interleaved commands to the GPU, and will always be drawn last. Using OnGUI for UI display
    /// also allows Unity GUI content to be used and embedded.
    /// </summary>

    public void OnGUI()
    {
        if (disableOnGUI)
            return;

        // Detect if the browser's focus has changed
        if (!BrowserWindow.Instance.hasFocus)
        {
            // When the hosting browser window loses focus, widget focus and keyboard control are
            // both dropped.
            GiveFocusTo(null);
            mControlID = 0;
        }

        // Hack to prevent the keyboard focus on the text fields of the console.
        if (mDoOnce)
        {
            // Clears any keyboard control held when the first OnGUI runs.
            mDoOnce = false;
            GUIUtility.keyboardControl = 0;
        }

        // Determine the appropriate keyboard assignment
        if (mControlID != GUIUtility.keyboardControl)
        {        
            // Runs only when GUI keyboard control and mControlID disagree. An editable focus
            // widget has its colors copied into the shared GUI skin before its id gets control;
            // the multiline input sets no flash speed. Any other focus clears keyboard control.
            if (mFocus is UIEditableArea)
            {
                UIEditableArea ed = (UIEditableArea)mFocus;

                UI.skin.settings.selectionColor = ed.selectionColor;
                UI.skin.settings.cursorColor = ed.cursorColor;
                UI.skin.settings.cursorFlashSpeed = ed.cursorFlashSpeed;

                GUIUtility.keyboardControl = mControlID;
            }
            else if (mFocus is UIEditableLabel)
            {
                UIEditableLabel ed = (UIEditableLabel)mFocus;

                UI.skin.settings.selectionColor = ed.selectionColor;
                UI.skin.settings.cursorColor = ed.cursorColor;
                UI.skin.settings.cursorFlashSpeed = ed.cursorFlashSpeed;

                GUIUtility.keyboardControl = mControlID;
            }
            else if (mFocus is UIMultilineInput)
            {
                UIMultilineInput ed = (UIMultilineInput)mFocus;

                UI.skin.settings.selectionColor = ed.selectionColor;
                UI.skin.settings.cursorColor = ed.cursorColor;

                GUIUtility.keyboardControl = mControlID;
            }
            else GUIUtility.keyboardControl = 0;
        }

        // Set the UI matrix to special screen dimension settings
        GL.PushMatrix();
        // Uses a pixel matrix with y running down from the top and a GUI matrix scaled by
        // resolutionScale. Widgets laid out in UI units, such as 1422x800 at scale 1.35, therefore
        // fill a 1920x1080 screen.
        GL.LoadPixelMatrix(0f, Screen.width, Screen.height, 0f);
        UI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(resolutionScale, resolutionScale, 1f));
        // Ask the root to draw the entire UI
        root.Draw();
        GL.PopMatrix();
    }

    private void UpdateLayout(int width, int height)
    {
        // Recenters the viewport after a screen size change, measured against the last applied
        // size in mScreenSize. Going from width 1920 to 1600 with a 1200 viewport gives a shift of
        // (1600-1920)/2 = -160 and a new offset of 200. With a zero original x, x = 200/1600 =
        // 0.125 and the width fraction is 0.75.
        bool newLayout = false;
        float newWidth = 0;
        float newHeight = 0;

        if (mScreenSize.x != width)
        {
            newWidth = ((float)(width - mScreenSize.x)) / 2;

            int w = (int)viewportSize.z;
            int newX = (width - w) / 2;

            mCenterFrame.x = (mOrgCenterFrame.x * w + newX) / width;
            mCenterFrame.z = (mOrgCenterFrame.z * w) / width;

            mScreenSize.x = width;
            newLayout = true;
        }

        if (mScreenSize.y != height)
        {
            newHeight = ((float)(height - mScreenSize.y)) / 2;

            int h = (int)viewportSize.w;
            int newY = (height - h) / 2;

            // The vertical frame is moved up one pixel and grown by one pixel. Height 1080 to 900
            // with an 800 viewport and original (0,0,1,1) gives y = 49/900 and height 801/900.
            mCenterFrame.y = ((mOrgCenterFrame.y * h + newY) - 1f) / height;    
            mCenterFrame.w = ((mOrgCenterFrame.w * h) + 1f) / height;

            mScreenSize.y = height;
            
            newLayout = true;
        }

        if (newLayout)
        {
            // Shifts are rounded to whole pixels before they move the padding and the top-level
            // frames.
            newWidth = Mathf.Round(newWidth);
            newHeight = Mathf.Round(newHeight);

            mPadding.x += newWidth;
            mPadding.y += newHeight;

            foreach (UIWidget w in mRoot.children)
            {
                // Only widgets whose exact type is UIFrame, not a subclass, and that are not
                // absolutely positioned are moved.
                if (w != null && 
                    w.GetType() == typeof(UIFrame) && 
                    !((UIFrame)w).AbsolutePosition)
                        w.position = w.position + new Vector2(newWidth, newHeight);
            }

            CameraManager.Instance.ResetActiveCameraRect();

            NotificationService<bool>.Notify("WindowResize", true);
        }
    }


    void ApplyScreenSize()
    {

        // The first call records the current size and full-screen mode. Later calls, except on the
        // macOS platforms listed, restore the recorded size in the recorded mode whenever the
        // full-screen flag has changed from it.
        if (mScreenSize.x == 0 || mScreenSize.y == 0)
        {
            mScreenSize.x = Screen.width;
            mScreenSize.y = Screen.height;
            mOrgFullScreen = Screen.fullScreen;
        }
        else
        {
            if (Application.platform == RuntimePlatform.OSXEditor || 
                Application.platform == RuntimePlatform.OSXPlayer || 
                Application.platform == RuntimePlatform.OSXWebPlayer)
            {
                return;
            }
            
            if (Screen.width != 0 || Screen.height != 0)
            {
                if (Screen.fullScreen != mOrgFullScreen)
                    Screen.SetResolution((int)mScreenSize.x,
                            (int)mScreenSize.y,
                            mOrgFullScreen);
            }
        }
    }

    #region New stuff
    internal void LoadLayout(string layoutFile, string widgetName, CallbackDelegate<UIWidget> callback)
    {
        // If the named widget already exists, the callback runs at once and nothing loads.
        // Otherwise the name and callback travel to OnComponentLoaded as a two-element array.
        UIWidget found = root.FindWidget(widgetName);
        if (found == null)
        {
            object[] paramObj = new object[2];
            paramObj[0] = widgetName;
            paramObj[1] = callback;

            DownloadManager.LoadAsset(layoutFile, OnComponentLoaded, typeof(TreeNode), paramObj, true);
        }
        else if (callback != null)
        {
            callback(found);
        }
    }

    private void OnComponentLoaded(string path, object treenode, object param)
    {
        // The callback runs even when the load produced no tree. It receives null when the loaded
        // layout did not create the named widget.
        object[] p = param as object[];
        TreeNode node = (TreeNode)treenode;
        if (node != null)
        {
            SerializeFrom(node);
        }
        CallbackDelegate<UIWidget> callback = (CallbackDelegate<UIWidget>)p[1];
        if (callback != null)
            callback((root.FindWidget((string)p[0])));
    }

    private void DetermineScalingFactor()
    {
        Debug.Log("DetermineScalingFactor W=" + Screen.width + " H=" + Screen.height);

        /* We will compute two scaling factors from Width and Height.
         * Whichever is smaller we will use as our scale.
         * Base resolution is  1200x800.
         */ 

        float sWidth = Screen.width / 1200f;
        float sHeight = Screen.height / 800f;

        // The smaller ratio to a 1200x800 base keeps the whole design on screen. 1920x1080 gives
        // 1.6 and 1.35, so the scale is 1.35; 800x600 gives about 0.667 and 0.75, so the scale is
        // 0.667.
        resolutionScale = System.Math.Min(sWidth, sHeight);

        Debug.Log("Resolution scaling factor =" + resolutionScale);
    }


    #endregion

    private class ResourceParam
    {
        public DownloadManager.LoadAssetCallback callback;
        public bool bIsWeb;
        public string fileName = string.Empty;
        public string alternativePath = string.Empty;
    }
}
