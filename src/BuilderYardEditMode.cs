/*
 * Runs the yard decorating mode. SetupBuilderMode finds the area the player stands in and, only if
 * one exists, marks itself set up and lowers the volume. It then makes each yardMovable collider
 * solid while remembering its trigger flag, and swaps chat and portrait for the editing HUD.
 * Finally it adds radial menus for yard items and starts the decoration camera. EndBuilderMode
 * restores volume and camera mask only after a full setup, restores recorded trigger flags and
 * returns to the player camera. It also removes radial menus and the selected object's edit
 * components, then saves moved and attached items.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuilderYardEditMode : BuilderState
{
	/// <summary>
	/// Each yardMovable collider's trigger flag from before editing, restored to it when editing ends.
	/// </summary>
	public Dictionary<Collider, bool> mOldTrigger = new Dictionary<Collider, bool>();

	public  BuilderYardEditMode()
		{
        modeType=BuilderOptions.EditMode.Yard;
	}
	public static bool initUI = false;
	public static Vector2 mZoomInPosition=Vector2.zero;
	public static Vector2 mZoomOutPosition=Vector2.zero;
	public static Vector2 mSnapTogglePosition=Vector2.zero;

    /// <summary>
    /// Camera view direction, normalized before use: (-1, -1, 0) becomes about (-0.707, -0.707, 0).
    /// </summary>
    public static Vector3 direction = new Vector3(-1, -1, 0);

    int mCullingMask;
    /// <summary>
    /// Set once setup passes the player-area check; EndBuilderMode restores the volume and culling
    /// mask only then.
    /// </summary>
    bool mSetUp;

    public override void SetupBuilderMode()
	{
        // The updater is installed before the area check, so it runs even when setup returns
        // early.
        BuilderOptions.Instance.builderUpdateUI = new BuilderUpdateHomeInvite();

		mPlayerArea = GetPlayerArea();

		// Without an area nothing is set up, so EndBuilderMode leaves the volume and camera mask.
		if( mPlayerArea == null )
		{
			Debug.LogError("NO PLAYER AREA");
			return;
		}

        mSetUp = true;
        ChangeVolumeByFactor(false);

        ObjectIdentifier[] objectIdentifiers =  UnityEngine.Object.FindObjectsOfType(typeof(ObjectIdentifier)) as ObjectIdentifier[];

        foreach (ObjectIdentifier oi in objectIdentifiers)
        {
            if (oi.objectType == ObjectIdentifier.ObjectType.yardMovable)
            {
                // Each collider's trigger flag is saved before it is switched off, so
                // EndBuilderMode can put it back.
                mOldTrigger[oi.gameObject.GetComponent<Collider>()] = oi.gameObject.GetComponent<Collider>().isTrigger;
                oi.gameObject.GetComponent<Collider>().isTrigger = false;
                
            }
        }

		ChatManager.Instance.ShowChat(false);

		HUDManager.Instance.HidePortraitAndMiniMap();
        HUDManager.Instance.ToggleYardEditHUD( true );
        USHomeEditInterface.IsVisible = true;

		itemList.Clear();

		// itemList drops duplicate ids so each item gets one radial menu; an id the inventory does
		// not know gets none.
		foreach (var item in BuilderOptions.Instance.yardItems)
		{
			if (!itemList.Contains (item))
			{
				itemList.Add (item);
				ItemBase m = InventoryManager.Instance.GetItemById(item);
				if (m != null)
					MazeManager.Instance.AddMazeItemRadialMenu(m.playerItem.oid);
			}
			
		}
		
		Vector3 direction = BuilderYardEditMode.direction.normalized;

		Vector3 center = Vector3.zero;

		if (mPlayerArea != null)
		{
			BuilderOptions.Instance.SetupEditorCamera();

            DecorationCamera editorCamera = BuilderOptions.Instance.editorCamera.GetComponent<DecorationCamera>();

			// Set the item filter
			if (BuilderOptions.Instance.isInOutdoorMaze)
			{
                USHUDInterface.Instance.SelectFilter(ItemFilterType.Yard, true);
			}
			else if (BuilderOptions.Instance.isInMaze)
			{
                USHUDInterface.Instance.SelectFilter(ItemFilterType.Decoration, true);
			}

			USUserToggleDock.MaximizeDock();

			if (seamlessTransition)
			{
				editorCamera.InitializeFromPlayerCamera();
			}

			BuilderOptions.Instance.HideAvatar();

            if (BuilderOptions.Instance.mode == BuilderOptions.InteractionMode.None)
            {
                BuilderOptions.Instance.mode = BuilderOptions.InteractionMode.Normal;
            }

		    if (BuilderOptions.Instance.currentDoor != null && BuilderOptions.Instance.currentDoor.GetComponent<Properties>() != null)
		    {
		       BuilderOptions.Instance.currentDoor.GetComponent<Properties>().clickable = false;
		    }

			// Without a seamless transition, the editor camera is centered on the area collider's
			// bounds instead of starting from the player camera's view.
			if (!seamlessTransition)
			{
                center = mPlayerArea.GetComponent<Collider>().bounds.center;
				editorCamera.Initialize(20, direction, center, new Vector2(2.4f, 25), new Vector2(20, 75), 0.015f, 0.2f);
			}
		}
		else
		{
			if (BuilderOptions.Instance.editMode != BuilderOptions.EditMode.EditRoom) 
			{
				UIWidget mHomeEditWidget = UIManager.Instance.root.FindWidget("root uiwidget HomeEdit_Layout");

				if (mHomeEditWidget != null)
				{
					EventReceiver.TriggerEvent("PlayMode: Click");
				}

				EventReceiver.TriggerEvent("PlayMode: Click");
			}

			Debugger.LogError("Cannot find home in yard");
		}

        // The mask is saved before the Helpers layer bit is added. & 31 keeps the shift within
        // 0..31; layer 9, for example, adds 1 << 9 = 512.
        mCullingMask = CameraController.Instance.GetComponent<Camera>().cullingMask;
        CameraController.Instance.GetComponent<Camera>().cullingMask |= 1 << (RaycastLayer.Helpers & 31);
  	}

	public override void EndBuilderMode()
	{

        BuilderOptions.Instance.builderUpdateUI = null;

        if (mSetUp)
        {
            ChangeVolumeByFactor(true);

            CameraController.Instance.GetComponent<Camera>().cullingMask = mCullingMask;
        }

        ObjectIdentifier[] objectIdentifiers = UnityEngine.Object.FindObjectsOfType(typeof(ObjectIdentifier)) as ObjectIdentifier[];

        foreach (ObjectIdentifier oi in objectIdentifiers)
        {
            bool oldTrigger;
            // Only colliders recorded at setup get their flag back; objects that appeared during
            // editing keep theirs.
            if (oi.objectType == ObjectIdentifier.ObjectType.yardMovable && mOldTrigger.TryGetValue(oi.gameObject.GetComponent<Collider>(), out oldTrigger))
                oi.gameObject.GetComponent<Collider>().isTrigger = oldTrigger;
        }

		BuilderOptions.Instance.ShowAvatar();
		BuilderOptions.Instance.SetUI(true);

		if (BuilderOptions.Instance.editorCamera != null){
			CameraController.Instance.Deactivate(BuilderOptions.Instance.editorCamera.GetComponent<DecorationCamera>());

        }

        // A cloned player camera is preferred; otherwise the scene's Player Camera object is
        // activated.
        GameObject playerCameraClone = GameObject.Find("PlayerCamera(Clone)");

        if ( playerCameraClone != null )
        {
            CameraController.Instance.Activate(playerCameraClone.GetComponent<PlayerControllerCamera>());
        }
		else
		{
			CameraController.Instance.Activate(GameObject.Find ("Player Camera").GetComponent<PlayerControllerCamera>());
		}
			
		PlayerController.isPaused=false;		

        // Remove the item's radial menus.
        foreach (var item in BuilderOptions.Instance.yardItems)
        {
            ItemBase m=InventoryManager.Instance.GetItemById(item);
            // Radial menus are removed only for items the inventory knows that also have a
            // placeable object.
            if(m != null && RadialMenuManager.Instance != null && m.placeableObject != null )
            {
                RadialMenuManager.Instance.RemoveRadialMenu(m.placeableObject);
            }
           
        }
        // Remove the moveabaleObject Component
        if(RadialMenuManager.Instance != null && RadialMenuManager.Instance.selectedObj != null && RadialMenuManager.Instance.selectedObj.GetComponent<BuilderMovableObject>())
        {
            UnityEngine.Object.Destroy(RadialMenuManager.Instance.selectedObj.GetComponent<BuilderMovableObject>());
            UnityEngine.Object.Destroy(RadialMenuManager.Instance.selectedObj.GetComponent<EditCameraTarget>());
            RadialMenuManager.Instance.selectedObj =null;
        }

		// Saving runs on every exit, including one after a setup that returned early for lack of
		// an area.
		MazeManager.Instance.SaveMovedItems();
        MazeManager.Instance.SaveAttachedItems(true);

		itemList.Clear();

        HUDManager.Instance.ToggleYardEditHUD( false );

        USHomeEditInterface.IsVisible = false;
	}

 	public override void HandleMouseClick()
	{}

    public override void HandleMouseDrag( Vector2 pos,  Vector2 delta, bool dragging )
	{}

	public override void HandleMouseMove()
	{}
}
