/*
 * Builds and drives the zone map's on-screen controls through a single instance created with the
 * type. InitLayout finds the layout's named widgets, wires the close and reset buttons, requests
 * the visit-NPC rule state and, when the minimap scene object is absent, loads it asynchronously;
 * the caller's callback reports the outcome once. The map code reads moveCommand and zoomCommand,
 * which turn a held left mouse button over the navigation and zoom buttons into commands, and it
 * enables or disables those buttons. CleanUp tears down the layout, skin, minimap object and
 * camera so the next InitLayout starts over.
 */
using UnityEngine;

public class ZoneMapUIManager
{
    private const int TOGGLE_STEP = 20;
    
    /// <summary>
    /// Instance returns this object, created at type initialisation; the private constructor keeps
    /// outside code from making another.
    /// </summary>
    private static ZoneMapUIManager mInstance = new ZoneMapUIManager();

    private UIWidget mRoot;
    private UIWidget mCameraNav;
    private UIWidget mCamWheel;
    private UIWidget mTaskPanel;

    private ZoneMapNavigationButton mMoveLeft;
    private ZoneMapNavigationButton mMoveRight;
    private ZoneMapNavigationButton mMoveUp;
    private ZoneMapNavigationButton mMoveDown;
    private UIButton mZoomIn;
    private UIButton mZoomOut;

    /// <summary>
    /// Set once every widget is found and the minimap object exists, letting InitLayout skip the
    /// lookups on later calls; CleanUp clears it.
    /// </summary>
    private bool mLayoutInitialized = false;

    /// <summary>
    /// Non-null while an InitLayout is pending, including the wait for the minimap download;
    /// further InitLayout calls are ignored until it is cleared.
    /// </summary>
    private InitLayoutCallback mInitLayoutCallback;
    /// <summary>
    /// While true, movement and zoom commands are suppressed, so a drag across a button does not
    /// also move or zoom.
    /// </summary>
    private bool mMapDragging = false;

    private GameObject mMinmapTextureGO;
    /// <summary>
    /// Path of the loaded minimap bundle, unloaded in CleanUp.
    /// </summary>
    private string mMinimapTexuturePath;

    private bool mVisitNPCUnlocked;

    private ZoneMapCam mZoneMapCam;

    /// <summary>
    /// Receives true when the layout is ready and false when a required widget was missing.
    /// </summary>
    public delegate void InitLayoutCallback(bool success);

    public enum MoveCommand
    {
        None,
        Left,
        Right,
        Top,
        Bottom
    }

    public enum ZoomCommand
    {
        None,
        ZoomIn,
        ZoomOut
    }

    private ZoneMapUIManager()
    {
    }

    public static ZoneMapUIManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    public UIWidget root
    {
        get
        {
            return mRoot;
        }
    }

    public bool MapDragging
    {
        set
        {
            mMapDragging = value;
        }
    }

    public bool visitNPCUnlocked
    {
        get
        {
            return mVisitNPCUnlocked;
        }
    }

    public MoveCommand moveCommand
    {
        get
        {
            // A UIFrame under the mouse blocks all navigation.
            if (UIManager.Instance.widgetUnderMouse is UIFrame)
            {
                return MoveCommand.None;
            }
            // With the button up, each nav button gets its OnHover call and no command is issued.
            if (!Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
            {
                mMoveLeft.OnHover();
                mMoveRight.OnHover();
                mMoveUp.OnHover();
                mMoveDown.OnHover();
                return MoveCommand.None;
            }
            // Checked in a fixed order, so if several buttons report the mouse on them, Left wins,
            // then Right, Top and Bottom; a button also needs its Enabled bit set.
            if (!mMapDragging && mMoveLeft != null && mMoveLeft.MouseOnButton() && (mMoveLeft.state & (uint)UIButton.State.Enabled) != 0)
            {
                return MoveCommand.Left;
            }
            if (!mMapDragging && mMoveRight != null && mMoveRight.MouseOnButton() && (mMoveRight.state & (uint)UIButton.State.Enabled) != 0)
            {
                return MoveCommand.Right;
            }
            if (!mMapDragging && mMoveUp != null && mMoveUp.MouseOnButton() && (mMoveUp.state & (uint)UIButton.State.Enabled) != 0)
            {
                return MoveCommand.Top;
            }
            if (!mMapDragging && mMoveDown != null && mMoveDown.MouseOnButton() && (mMoveDown.state & (uint)UIButton.State.Enabled) != 0)
            {
                return MoveCommand.Bottom;
            }
            return MoveCommand.None;
        }
    }

    public ZoomCommand zoomCommand
    {
        get
        {
            // Releasing the button clears the Pressed state of both zoom buttons.
            if (!Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
            {
                mZoomIn.SetState(UIButton.State.Pressed, false);
                mZoomOut.SetState(UIButton.State.Pressed, false);
                return ZoomCommand.None;
            }
            // Zoom requires the button itself to be the widget under the mouse, unlike movement,
            // which uses each button's own MouseOnButton test.
            if(!mMapDragging && mZoomIn == UIManager.Instance.widgetUnderMouse)
            {
                return ZoomCommand.ZoomIn;
            }
            if(!mMapDragging && mZoomOut == UIManager.Instance.widgetUnderMouse)
            {
                return ZoomCommand.ZoomOut;
            }
            return ZoomCommand.None;
        }
    }

    public bool visible
    {
        get
        {
            return mRoot != null ? mRoot.visible : false;
        }
        set
        {
            if (mRoot != null)
            {
                mRoot.visible = value;
            }
        }
    }

    /// <summary>
    /// Resets mLayoutInitialized, so the next InitLayout repeats every lookup and reloads the
    /// minimap if its object is gone.
    /// </summary>
    public void CleanUp()
    {
        if (mRoot != null)
        {
            mRoot.DestroySelf();
        }

        UIManager.Instance.RemoveSkin("UI/Skins/ZoneMap_Texture.txt");

        if (mMinmapTextureGO != null)
        {
            // The minimap object and its bundle are released only when one was loaded through
            // MiniMapTextureGOLoaded.
            MonoBehaviour.DestroyImmediate(mMinmapTextureGO, true);
            DownloadManager.Instance.Unload(mMinimapTexuturePath, true);
        }
        mLayoutInitialized = false;

        if (mZoneMapCam != null)
        {
            GameObject.Destroy(mZoneMapCam.gameObject);
            mZoneMapCam = null;
        }
    }

    public void InitLayout(USEventListener.OnMouseClickDelegate closeMap, InitLayoutCallback callback)
    {
        // Rejects a null callback and any call made while another is pending; neither gets a
        // callback.
        if(mInitLayoutCallback != null || callback == null)
        {
            return;
        }
        mInitLayoutCallback = callback;

        // Already built: this just shows the layout, re-enables both zoom buttons and reports
        // success at once.
        if (mLayoutInitialized)
        {
            mRoot.visible = true;
            mZoomIn.SetState(UIButton.State.Enabled, true);
            mZoomOut.SetState(UIButton.State.Enabled, true);
            mInitLayoutCallback(true);
            mInitLayoutCallback = null;
            return;
        }

        // Each lookup below that fails logs an error, reports false, clears the callback and
        // leaves mLayoutInitialized false, so a later call tries again from here.
        mRoot = UIManager.Instance.root.FindWidget("root uiwidget ZoneMap_Layout");
        if (mRoot == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! root uiwidget ZoneMap_Layout is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }

        mRoot.visible = true;

        mTaskPanel = mRoot.FindWidget("HomeEditBarYellow");
        if (mTaskPanel == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! TaskTitle is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }

        UIButton taskButton = mTaskPanel.FindWidget("GreenDoneBTN") as UIButton;
        if (taskButton == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! Close Button is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }

        // The done button in the task panel closes the map through the caller's handler.
        USEventListener mapButtonListner = taskButton.AddScript<USEventListener>();
        mapButtonListner.onMouseClick = closeMap;

        mCameraNav = mRoot.FindWidget("Camera Nav");
        if (mCameraNav == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! cameraNav is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }

        mZoomIn = mRoot.FindWidget("Zoom In") as UIButton;
        if (mZoomIn == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! Zoom In button is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }

        mZoomOut = mRoot.FindWidget("Zoom Out") as UIButton;
        if (mZoomOut == null)
        {
            Debug.LogError("ZoneMap.OutitLayout ERROR! Zoom Out button is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }

        mCamWheel = mCameraNav.FindWidget("Camera Wheel");
        if (mCamWheel == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! Camera Wheel button is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }
        UIButton tmpButton = mCamWheel.FindWidget("Move Left") as UIButton;
        if (tmpButton == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! Move Left button is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }
        // The stored nav buttons are ZoneMapNavigationButton clones made from the found buttons.
        mMoveLeft = ZoneMapNavigationButton.Clone(tmpButton);

        tmpButton = mCamWheel.FindWidget("Move Right") as UIButton;
        if (tmpButton == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! Move Right button is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }
        mMoveRight = ZoneMapNavigationButton.Clone(tmpButton);

        tmpButton = mCamWheel.FindWidget("Move Up") as UIButton;
        if (tmpButton == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! Move Up button is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }
        mMoveUp = ZoneMapNavigationButton.Clone(tmpButton);

        tmpButton = mCamWheel.FindWidget("Move Down") as UIButton;
        if (tmpButton == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! Move Down button is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }
        mMoveDown = ZoneMapNavigationButton.Clone(tmpButton);

        tmpButton = mCameraNav.FindWidget("Zoom Reset") as UIButton;
        if (tmpButton == null)
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! Move Reset button is not found");
            mInitLayoutCallback(false);
            mInitLayoutCallback = null;
            return;
        }
        USEventListener resetListner = tmpButton.AddScript<USEventListener>();
        resetListner.onMouseClick = OnMoveReset;

        // Zoom starts enabled; the rule request's reply arrives later in VisitNPCStateHandler and
        // only updates visitNPCUnlocked.
        mZoomIn.SetState(UIButton.State.Enabled, true);
        mZoomOut.SetState(UIButton.State.Enabled, true);

        //visit npc rule
        QuestManager.Instance.GetRuleInfo(USPopulateNPCGrid.uiRPTracker, true, null, new GSFSession.CallResponseHandler(VisitNPCStateHandler), null);

        // An existing map_home001 object means the minimap is already in the scene, so the layout
        // completes now; otherwise completion waits for MiniMapTextureGOLoaded.
        GameObject go = GameObject.Find("map_home001");
        if (go == null)
        {
            DownloadManager.LoadAsset("minimap_base.unity3d", MiniMapTextureGOLoaded, typeof(UnityEngine.GameObject));
        }
        else
        {
            mLayoutInitialized = true;
            mInitLayoutCallback(true);
            mInitLayoutCallback = null;
        }
        DownloadManager.Instance.UnloadUnusedResources();
    }

    /// <summary>
    /// Stores the camera and moves the nav and the task panel to the end of the root's children,
    /// task panel last; List.Remove returns false for an absent widget, and then nothing is
    /// re-added.
    /// </summary>
    public void SetCamera(ZoneMapCam zoneMapCam)
    {
        mZoneMapCam = zoneMapCam;
        if (mRoot.children.Remove(mCameraNav))
        {
            mRoot.children.Add(mCameraNav);
        }
        if (mRoot.children.Remove(mTaskPanel))
        {
            mRoot.children.Add(mTaskPanel);
        }
    }

    /// <summary>
    /// True when pos lies in the camera wheel's rect, or in the rect of a direct UIButton or
    /// UISubPicture child of the camera nav; deeper descendants are not searched.
    /// </summary>
    public bool ClickOnControl(Vector2 pos)
    {

        if(mCamWheel.region.rect.Contains(pos))
        {
            return true;
        }

        UIWidget[] widgets = new UIWidget[]
        {
            mCameraNav
        };

        foreach (UIWidget widget in widgets)
        {
            UIWidget find = widget.children.Find(search =>
                (search is UIButton || search is UISubPicture) && search.region.rect.Contains(pos)
                );
            if (find != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs both the top-left and bottom-right corners of the icon's relative rect to lie over
    /// controls, not necessarily the same one; if either corner is outside, the result is false.
    /// </summary>
    public bool IconBehindControl(UIWidget icon)
    {
        if(ClickOnControl(new Vector2(icon.relativeRect.xMin, icon.relativeRect.yMin)))
        {
            if(ClickOnControl(new Vector2(icon.relativeRect.xMax, icon.relativeRect.yMax)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the first Unlocked property; bool.TryParse sets mVisitNPCUnlocked to false when the
    /// value does not parse, and a reply without the key leaves it unchanged.
    /// </summary>
    private void VisitNPCStateHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRuleInfoSvc.GSFResponse ruleInfoResponse = (GSFGetRuleInfoSvc.GSFResponse)response.Body;
        foreach(System.Collections.Generic.KeyValuePair<string, string> pair in ruleInfoResponse.property.properties)
        {
            if(pair.Key == "Unlocked")
            {
                bool.TryParse(pair.Value, out mVisitNPCUnlocked);
                break;
            }
        }
    }

    /// <summary>
    /// Each zoom button's Enabled state is set from its own flag, so one can be off while the other
    /// stays on.
    /// </summary>
    public void OnZoom(bool zoomIn, bool zoomOut)
    {
        mZoomIn.SetState(UIButton.State.Enabled, zoomIn);
        mZoomOut.SetState(UIButton.State.Enabled, zoomOut);
    }

    /// <summary>
    /// Resets the map camera, then matches the zoom buttons to what the camera now allows.
    /// </summary>
    private void OnMoveReset(UIWidget widget, KeyCode key, Vector2 pos)
    {
        mZoneMapCam.Reset();
        mZoomOut.SetState(UIButton.State.Enabled, mZoneMapCam.canZoomOut);
        mZoomIn.SetState(UIButton.State.Enabled, mZoneMapCam.canZoomIn);
    }

    /// <summary>
    /// None, or any value not listed, leaves every button unchanged.
    /// </summary>
    public void EnableMove(MoveCommand move, bool enable)
    {
        switch(move)
        {
            case MoveCommand.Left:
                mMoveLeft.SetState(UIButton.State.Enabled, enable);
                break;
            case MoveCommand.Right:
                mMoveRight.SetState(UIButton.State.Enabled, enable);
                break;
            case MoveCommand.Top:
                mMoveUp.SetState(UIButton.State.Enabled, enable);
                break;
            case MoveCommand.Bottom:
                mMoveDown.SetState(UIButton.State.Enabled, enable);
                break;
        }
    }

    public void EnableMove(bool enable)
    {
        mMoveLeft.SetState(UIButton.State.Enabled, enable);
        mMoveRight.SetState(UIButton.State.Enabled, enable);
        mMoveUp.SetState(UIButton.State.Enabled, enable);
        mMoveDown.SetState(UIButton.State.Enabled, enable);
    }

    /// <summary>
    /// Marks the layout built even when the scene parent is missing. Naming the instance
    /// map_home001 lets a later InitLayout find it and skip the download, and a camera is created
    /// through ZoneMap only when none was set.
    /// </summary>
    private void MiniMapTextureGOLoaded(string path, object asset, object param)
    {
        mLayoutInitialized = true;
        mMinmapTextureGO = MonoBehaviour.Instantiate(asset as GameObject);
        mMinimapTexuturePath = path;
        GameObject parent = GameObject.Find("minimap_springtime");
        if (parent != null && mMinmapTextureGO != null)
        {
            mMinmapTextureGO.name = "map_home001";
            mMinmapTextureGO.transform.parent = parent.transform;
            
            if (mZoneMapCam == null)
            {
                ZoneMap.Instance.CreateCamera();
            }
        }

        // Success is reported on every path through this handler.
        mInitLayoutCallback(true);
        mInitLayoutCallback = null;
    }
}
