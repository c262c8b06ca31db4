/*
 * Runs the full-screen zone map through one shared instance. CreateCamera first closes the friends
 * list and, if the relationships panel is open, waits for its close tween. The map layout then
 * loads asynchronously and the other HUD widgets are hidden. Once ZoneMapUIManager reports the
 * layout ready, a quad object carrying a camera, a light and a ZoneMapCam is built and made the
 * active camera. CloseMap undoes these steps, restoring the hidden widgets, the gameplay camera
 * and player control, and mLayoutLoading stops overlapping requests from loading the layout twice.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages ZoneMap widget.
/// Singleton area -- 1 Instance
/// </summary>
public class ZoneMap
{
    private const string    CameraKey = "Zone Map Camera";
    public string skinName = "UI/Skins/Main_Texture2.txt";

	private GameObject      mGO;
    /// <summary>
    /// Records whether the player was already UI-paused when the map opened, so CloseMap resumes
    /// the player only if the map did the pausing.
    /// </summary>
    private bool            mPlayerPaused;
    private ZoneMapCam      mZoneMapCam;
    private bool            mClickDisabled;
    private bool            mLayoutLoading;

    /// <summary>
    /// Root widgets hidden by HideHUD, which CloseMap makes visible again.
    /// </summary>
    private List<UIWidget> mVisibleWidgets = new List<UIWidget>();

    private static ZoneMap mInstance = new ZoneMap();
    public static ZoneMap Instance { get{ return mInstance; } }

    public bool enabled
    {
        get
        {
            // True only while the map object exists and carries a ZoneMapCam.
            return mGO != null && mGO.GetComponent<ZoneMapCam>() != null;
        }
    }

    public void CleanUp()
    {
        if (mGO)
        {
            GameObject.Destroy(mGO);
		    mGO = null;
        }
        mVisibleWidgets.Clear();
    }

    /// <summary>
    /// Called in USDisplayZoneMap.OnMouseClick
    /// </summary>
    public void CreateCamera()
    {
        if( USNpcTeleport.Active == true ){
            return;
        }
        
        // The gameplay camera is frozen here and unfrozen in CloseMap.
        CameraController.Instance.freeze = true;
        
        UIWidget panel = UIManager.Instance.root.FindWidget( "root uiwidget FriendsList_Layout" );
        USFriendListPanelManager flmanager = panel.GetScript<USFriendListPanelManager>();
            
        if( flmanager != null){
            if( flmanager.PanelVisibility == true ){
                flmanager.PanelVisibility = false;
            }
        }
            
        UIWidget relatPanel = UIManager.Instance.root.FindWidget("root uiwidget Relationships_Layout");
        if (relatPanel != null && relatPanel.visible)
        {
            // Removing before adding keeps repeated requests from subscribing StartZoneMap twice.
            // The layout load waits until the relationships panel posts RPTweenDone.
            NotificationService<bool>.RemoveListener("RPTweenDone", StartZoneMap);
            NotificationService<bool>.AddListener("RPTweenDone", StartZoneMap);
            if(USRelationshipPanel.Instance.PanelClosing==false)
            {
            	USRelationshipPanel.Instance.TogglePanelVisible();
            }
        }
        else if (!mLayoutLoading && UIManager.Instance.root.FindWidget("root uiwidget ZoneMap_Layout") == null)
        {
            mLayoutLoading = true;
            DownloadManager.LoadAsset("UI/Layouts/ZoneMap_Layout.txt", OnLayoutLoaded, typeof(TreeNode));
		}
    }

    private void StartZoneMap( bool start )
    {
        // Unsubscribes first so the handler runs once per request, then loads the layout unless a
        // load is pending or the layout already exists.
        NotificationService<bool>.RemoveListener("RPTweenDone", StartZoneMap);
        if (!mLayoutLoading && UIManager.Instance.root.FindWidget("root uiwidget ZoneMap_Layout") == null)
        {
            mLayoutLoading = true;
            DownloadManager.LoadAsset("UI/Layouts/ZoneMap_Layout.txt", OnLayoutLoaded, typeof(TreeNode));
        }
    }

    private void OnLayoutLoaded(string path, object treenode, object param)
    {
        // Clearing the flag before deserializing lets a later request load again. If the expected
        // root widget is still missing afterward, the map is not initialized.
        mLayoutLoading = false;
        UIManager.Instance.SerializeFrom(treenode as TreeNode);

        UIWidget zoneMap = UIManager.Instance.root.FindWidget("root uiwidget ZoneMap_Layout");

        if (zoneMap == null)
        {
            Debug.LogError("ZoneMap.OnLayoutLoaded Error!!! - root uiwidget ZoneMap_Layout is not found");
            return;
        }

        Init();
    }

    private void OnSpringtimeZoneAllowedTextureLoaded(string path, object texture, object param )
    {
        // Passes the loaded texture to ZoneMapDestinationMarker as the accessible-area plane; the
        // as cast turns a non-texture object into null.
        ZoneMapDestinationMarker.CreateAccessibleAreaPlane( texture as Texture2D );
    }
    
    private void Init()
    {
        // HUD widgets are hidden before the layout starts. The CloseMap overload taking widget
        // event arguments is passed as the close handler.
        HideHUD();
		// done callback is called once layout is initialized
        ZoneMapUIManager.Instance.InitLayout( CloseMap, ContinueInit );
    }

    private void ContinueInit( bool success )
    {
        if ( !success )
        {
            return;
        }
        
        Camera camera = null;
        
        // An existing map object is reused, and any missing Camera or ZoneMapCam is added to it,
        // so a repeated opening does not build a second quad.
        if ( !mGO )
        {
            mGO = GameObject.CreatePrimitive( PrimitiveType.Quad );
            mGO.name = "ZoneMap";

            camera = mGO.AddComponent<Camera>();
            mZoneMapCam = mGO.AddComponent<ZoneMapCam>();
        }
        else
        {
            camera = mGO.GetComponent<Camera>();
            if (camera == null)
            {
                camera = mGO.AddComponent<Camera>();
            }
            mZoneMapCam = mGO.GetComponent<ZoneMapCam>();
            if (mZoneMapCam == null)
            {
                mZoneMapCam = mGO.AddComponent<ZoneMapCam>();
            }
        }

        // Attaches a dim directional light at intensity 0.25 to the camera object, adding one only
        // if none is there.
        Light light = camera.gameObject.GetComponent<Light>();
        if ( !light )
        {
            light = camera.gameObject.AddComponent<Light>();
        }

        light.enabled = true;
        light.type = LightType.Directional;
        light.intensity = 0.25f;
                      
        //create Avatar Marker
        if (mZoneMapCam != null)
        {
            // The camera is registered under CameraKey before it is activated. CloseMap
            // unregisters the same key and switches back to the gameplay camera.
            CameraManager.Instance.RegisterCamera(CameraKey, mZoneMapCam.GetComponent<Camera>());
            mZoneMapCam.CreateMarkers();

            CameraManager.Instance.ActivateCamera(CameraKey);
            if ( !mZoneMapCam.InitLocation() )
                Debug.LogError("ZoneMap.InitLayout ERROR! mZoneMapCam.InitLocation() failed");
        }
        else
        {
            Debug.LogError("ZoneMap.InitLayout ERROR! mZoneMapCam == null");
        }
        ZoneMapUIManager.Instance.SetCamera( mZoneMapCam );
        mPlayerPaused = PlayerController.IsUIPaused;

        if (!mPlayerPaused)
        {
    		USPausePlayer.PausePlayer();
        }
    }

    private void HideHUD()
    {
        // Only visible root children are recorded, and frames flagged alwaysOnTop stay shown, so
        // CloseMap restores exactly what this call hid.
        mVisibleWidgets.Clear();

        // Hide all widgets except 'zoneMapLayout'
        foreach (UIWidget widget in UIManager.Instance.root.children)
        {
            if (widget.visible)
            {
                if (!(widget is UIFrame) || !((UIFrame)widget).alwaysOnTop)
                {
                    mVisibleWidgets.Add(widget);
                    widget.visible = false;
                }
            }
        }

        // Player name labels are hidden only when the resolution setting shows them, and NPC names
        // are always hidden; CloseMap reverses both.
        HUDManager.Instance.ToggleZoneMapHUD(true);
        if (ResolutionManager.Instance.playerNames)
            EntityName.ShowAll = false;

        NPCName.ShowAll = false;
    }

    private void CloseMap( UIWidget widget, KeyCode key, Vector2 pos )
    {
        CloseMap();
    }

    public void CloseMap()
    {
        // Restores the widgets hidden by HideHUD, then tears down the markers, the map camera
        // registration and the map object.
        foreach (UIWidget w in mVisibleWidgets)
        {
            w.visible = true;
        }
        mVisibleWidgets.Clear();

        //destroy the avatar marker
        ZoneMapUIManager.Instance.CleanUp();
        CameraManager.Instance.ActivateCamera("CameraController_Camera");
        CameraManager.Instance.UnregisterCamera(CameraKey);

        GameObject.Destroy(mGO);
        HUDManager.Instance.ToggleZoneMapHUD( false );
        if (ResolutionManager.Instance.playerNames)
            EntityName.ShowAll = true;

        NPCName.ShowAll = true;
        if (!mPlayerPaused)
        { 
        	USResumePlayer.ResumePlayer();
        }
        
        CameraController.Instance.freeze = false;
    }

    public void DisableClick()
    {
        // While this flag is set, OnMiniMapClick ignores toolbar clicks.
        this.mClickDisabled = true;
    }

    public void EnableClick()
    {
        this.mClickDisabled = false;
    }

    private void OnMiniMapClick( UIWidget widget, KeyCode key, Vector2 pos )
    {
        // mouse click on ZoneMap button in hud toolbar, as opposed to clicking on the map itself.
        if (mClickDisabled)
            return;

        // A click inside the sibling FrameMinimizedRight button goes to that button's
        // USUserToggleMinimap script instead of opening the map. Any other click, or a button
        // without that script, opens the map.
        UIButton button = widget.parent.FindWidget("FrameMinimizedRight") as UIButton;

        if (button != null)
        {
            if (button.region.rect.Contains(pos))
            {
                USUserToggleMinimap minimapButton = button.GetScript<USUserToggleMinimap>();
                
                if (minimapButton != null)
                {
                    minimapButton.OnMouseButton(key, pos, false);
                    
                    return;
                }
            }
        }
        CreateCamera();
    }

    //correcting the background, if it is not 16:9, then rotate 90deg.
    //Rotation of image to 90deg for width > height
    void CorrectMiniMapBackground()
    {
        GameObject bgMapGameObject = GameObject.Find("map_home001");
        if (!bgMapGameObject)
            return;

        // Acts only when the background is taller than it is wide in local scale. Its x and y
        // scale are swapped, and a new rotation is built from the old quaternion's components
        // reordered as (y, -x, w, z).
        if ( bgMapGameObject.transform.localScale.y > bgMapGameObject.transform.localScale.x)
        {
            bgMapGameObject.transform.localScale = new Vector3(bgMapGameObject.transform.localScale.y, bgMapGameObject.transform.localScale.x, bgMapGameObject.transform.localScale.z);
            bgMapGameObject.transform.rotation = new Quaternion(bgMapGameObject.transform.rotation.y, -bgMapGameObject.transform.rotation.x, bgMapGameObject.transform.rotation.w, bgMapGameObject.transform.rotation.z);

            GameObject zoneTerrain = GameObject.Find("SpringtimeZoneTerrain");

            if (zoneTerrain)
            {
                // Sets the background's z to the terrain's z plus 50 times its own z scale plus 2.
                // For a z scale of 1 that is terrain z + 52.
                bgMapGameObject.transform.position = new Vector3(bgMapGameObject.transform.position.x, bgMapGameObject.transform.position.y, zoneTerrain.transform.position.z + bgMapGameObject.transform.localScale.z * 50f + 2f);
            }
        }
    }
}
