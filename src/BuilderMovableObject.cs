/*
 * Lets the player drag, rotate, pick up or upgrade placeable items while building, snapping them
 * to floors, walls, roofs or matching mount points. A static active object, shared by all
 * instances, marks the one item being handled. Mouse handlers are registered once, by the first
 * enabled instance. They raycast under the cursor and call StartInteraction on the hit object,
 * which sets up physics, footprint and type flags according to the current movement mode. While
 * the object is active, FixedUpdate calls Move each physics step in Move mode, and Update turns it
 * with the mouse in Rotate mode. StopInteraction restores physics and calls Drop, and OnDestroy
 * settles the final placement, mount occupancy and any item that was displaced from a mount.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// The static fields below (active object, instance count, last used mount) are shared by every
/// instance and every subclass of this component, so changes on one object affect how all others
/// behave.
/// </summary>
[AddComponentMenu("Scripts/Builder/Movable Object")]
public class BuilderMovableObject : MonoBehaviour
{
    #region Public Variables
    /// <summary>
    /// Layer the object had when Start ran. StopInteraction restores it outside Builder edit mode;
    /// in Builder mode the object goes to the Spawned layer instead.
    /// </summary>
    private int mLayer;
    /// <summary>
    /// Signature for the callback stored by SetMountPointCallBack and invoked by CallMountPoint.
    /// </summary>
    public delegate void MountPointCallback();

    /// <summary>
    /// The single object currently being handled. StartInteraction and SetActive set it and
    /// StopInteraction clears it. FixedUpdate and Update do nothing unless it is this instance, and
    /// OnMouseMove will not start a new drag while it is set.
    /// </summary>
    private static BuilderMovableObject mActive = null;
    protected Vector2 mMousePos = Vector2.zero;
    protected Vector2 mPrevMousePos = Vector2.zero;
    /// <summary>
    /// Mouse position when StartInteraction ran. OnMouseButton compares it with the current
    /// position and clears MouseState.mFirstClick once the mouse has moved.
    /// </summary>
    public Vector2 mSavedMousePos = Vector2.zero;
    protected Vector3 mStartPos = Vector3.zero;
    protected Vector3 mStartRot = Vector3.zero;
    /// <summary>
    /// Screen offset from the cursor to the object's projected position. Rays are cast from cursor
    /// plus this offset, so the object keeps its grab offset instead of jumping under the cursor.
    /// For example, with the object drawn at (400,300) and the cursor at (390,310), the shift is
    /// (10,-10). It stays zero for items coming from the dock.
    /// </summary>
    public Vector3 mMousePosShift = Vector3.zero;

	/// <summary>
	/// Filled by OnEnable only when the current parent's name contains "MOUNT"; otherwise it keeps
	/// its previous value.
	/// </summary>
	protected GameObject mStartParent = null;

	/// <summary>
	/// Extra distance added by Move: straight up for ordinary placement, or along the object's
	/// forward axis after snapping to a wall, floor or roof surface.
	/// </summary>
	public float floatDistance
	{
		get { return mFloatDistance; }
		set { mFloatDistance = value; }
	}

	/// <summary>
	/// Offset added to the destination in Move's non-wall placement, after the vertical offsets.
	/// </summary>
	public Vector3 mountPosition
	{ get { return mMountPosition; } set { mMountPosition = value; } }

    /// <summary>
    /// Categories Move and Rotate use to look for matching mount points. When the list is empty,
    /// FixedUpdate assigns the PlaceableMazeItem parent object's categories list to it.
    /// </summary>
    public List<ItemType> itemTypes = new List<ItemType>();
    /// <summary>
    /// Number of enabled instances. The shared mouse handlers are registered when it goes from 0 to
    /// 1 and removed when it returns to 0.
    /// </summary>
    private static int mInstanceCount = 0;

    private BuilderMovableObject.MountPointCallback pointCallBack = null;
    public ItemBase item = null;
    protected float mFloatDistance = 0f;
    protected Vector3 mMountPosition = Vector3.zero;
    protected Vector3 mUp = Vector3.up;
    /// <summary>
    /// Candidate mount objects gathered once in Start. GetClosestMountPoint(ItemType) drops entries
    /// that have become null.
    /// </summary>
    protected List<GameObject> mMountPoints = new List<GameObject>();
    /// <summary>
    /// PlaceMazeItemIfPlaceable places the item only when this flag and the footprint's isPlaceable
    /// are both true.
    /// </summary>
    private bool mCanBePlaced = true;
    private bool mFromDock = false;
    private GameObject mMountParent = null;
    /// <summary>
    /// Reset to false at the start of every Move. It becomes true when the object snaps to a wall,
    /// floor or roof surface, and it selects how Move computes the final position.
    /// </summary>
    protected bool mWall = false;

    /// <summary>
    /// Amount of accumulated horizontal mouse delta RotateUsingMouse needs before it turns the
    /// object by one step.
    /// </summary>
    public float mouseRotationDeadzone = 25f;
    public float mouseRotationDegrees = 5.0f;
    /// <summary>
    /// Step used once by StartInteraction in Rotate mode when isRotating is already set.
    /// </summary>
    public float mouseRotationSnapDegrees = 45.0f;
    public bool fromDock
    { 
        get { return mFromDock; }
        set {mFromDock = value;}
    }
    public bool canBePlaced { get { return mCanBePlaced;} set { mCanBePlaced = value; } }
    public GameObject mountParent { get { return mMountParent; } set { mMountParent = value; } }
    public bool wall { get { return mWall; } set { mWall = value; } }
	#endregion

	#region Protected Variables
	/// <summary>
	/// Set when StartInteraction makes sure the object has a FootPrint. OnDestroy then tries to
	/// place the item through that footprint.
	/// </summary>
	private bool mFootprint = false;
    protected GameObject mMount = null;
    /// <summary>
    /// Mount most recently snapped to, shared across instances. Move frees it when the object moves
    /// to a different mount, Drop parents to the yard only while it is null, and OnDestroy clears
    /// it.
    /// </summary>
    protected static GameObject mStaticMount = null;
    /// <summary>
    /// Another yard item already sitting at the mount the object is hovering over (within 0.1
    /// units). It is moved to the OffScreen layer while hovered, then put back on Spawned or picked
    /// up in OnDestroy.
    /// </summary>
    protected GameObject mReplacedMountObject = null;
	/// <summary>
	/// Small lift added to floor, terrain and play-area hit points so the object rests just above
	/// the surface.
	/// </summary>
	private float mVerticalOffset = 0.01f;
    protected GameObject mParent = null;
    protected bool mIsWallDecoration = false;
    protected bool mIsRoofDecoration = false;
    protected bool mIsDoorOrWindow = false;
    /// <summary>
    /// OnDestroy treats only an explicit true as dropped outside; null and false both leave the
    /// inventory-panel check in charge.
    /// </summary>
    public bool? isDropedOutside = null;
    /// <summary>
    /// Running sum of horizontal mouse delta. RotateUsingMouse resets it to zero after each
    /// rotation step.
    /// </summary>
    private float mTotalMouseDistance = 0;
    public bool isRotating = false;
    public bool wasRotating = false;
    private bool mStarted;
    public bool isItemMoving = false;
    /// <summary>
    /// Results of the latest raycast in Move, sorted nearest first.
    /// </summary>
    private RaycastHit[] hits;
    public Vector3 startPos { get { return mStartPos; } set { mStartPos = value; } }
    public Vector3 startRot { get { return mStartRot; } set { mStartRot = value; } }
    public GameObject parent { get { return mParent; } }
    public GameObject startParent { get { return mStartParent; } }
    public bool startedOutside
    {
        get { return mStartedOutside; }
        set { mStartedOutside = value; }
    }
    private bool mStartedOutside = false;
	#endregion

	#region Accessors
	public  static BuilderMovableObject Active
    {
        get { return mActive; }
        set { mActive = value; }
    }

    public bool IsWallDecoration { set { mIsWallDecoration = value; } }
    public bool IsRoofDecoration { set { mIsRoofDecoration = value; } }

    /// <summary>
    /// True when the mouse, divided by the UI resolution scale to get UI units, lies inside the
    /// inventory dock's region. It is false when there is no dock.
    /// </summary>
    private bool IsInInventoryPanelRegion
    {
        get
        {
            bool result = false;
            if (InventoryManager.InventoryDock != null)
                result = InventoryManager.InventoryDock.region.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale);
            return result;
        }
    }
	#endregion

	#region Unity Interface
	/// <summary>
	/// Guarded by mStarted because StartInteraction may run it before Unity does, so mount points
	/// are gathered only once. A USDecoration counts as a mount point when it has a Collider and is
	/// not Placable. In an outdoor maze every such category qualifies; elsewhere only Fish mounts
	/// do.
	/// </summary>
	protected virtual void Start()
    {
        if (mStarted)
            return;
        mLayer = gameObject.layer;
        mUp = transform.up;
        UnityEngine.Object[] objects = FindObjectsOfType(typeof(USDecoration));
        foreach (USDecoration mountPoint in objects)
        {
            if (mountPoint.GetComponent<Collider>() != null && mountPoint.category != ItemType.Placable)
            {
                if (BuilderOptions.Instance.isInOutdoorMaze || mountPoint.category == ItemType.Fish)
                {
                    mMountPoints.Add(mountPoint.gameObject);
                }
            }
        }
        mStarted = true;
    }

    /// <summary>
    /// Each enable resets the remembered mouse position and records the object's position and
    /// rotation as the start state.
    /// </summary>
    protected virtual void OnEnable()
    {
        // The handlers are bound to whichever instance is enabled first, and all instances share
        // this one registration.
        if ((mInstanceCount += 1) == 1)
        {
            Mouse.Instance.AddOnButton(10011, OnMouseButton);
            Mouse.Instance.AddOnMove(100012, OnMouseMove);
        }
        mMousePos = Input.mousePosition;
        mStartPos = this.transform.position;
        mStartRot = this.transform.rotation.eulerAngles;
        this.mPrevMousePos = mMousePos;

        // Store parent in case the user never moves the object
        if (transform.parent != null)
        {
            // Only parents whose name contains "MOUNT" are remembered, so an item under any other
            // parent keeps mStartParent unchanged.
            if (transform.parent.gameObject.name.Contains("MOUNT"))
            {
                mStartParent = transform.parent.gameObject;
            }
        }
    }

    protected virtual void OnDisable()
    {
        // Handlers are removed by their registration ids once the last enabled instance is
        // disabled.
        if ((mInstanceCount -= 1) == 0)
        {
            Mouse.Instance.RemoveOnButton(10011);
            Mouse.Instance.RemoveOnMove(100012);
        }
    }

    public void SetMountPointCallBack(BuilderMovableObject.MountPointCallback callback)
    {
        pointCallBack = callback;
    }

    /// <summary>
    /// Returns whether a callback was set and invoked.
    /// </summary>
    public bool CallMountPoint()
    {
        if (pointCallBack != null)
        {
            pointCallBack();
            return true;
        }
        return false;
    }
	#endregion

	#region Public Methods
	/// <summary>
	/// Begins handling this object according to BuilderOptions.movementMode: Move sets up dragging,
	/// Rotate prepares a footprint and can rotate once, Pickup hands the item to MazeManager, and
	/// Upgrade opens a house upgrade in the yard. Most of the shared setup, including becoming the
	/// active object, runs before the mode branch.
	/// </summary>
	public virtual void StartInteraction()
    {
        if (!mStarted)
        {
            Start();
        }
        CollisionDetectionItem collisionObj = GetComponent<CollisionDetectionItem>();
        if (collisionObj != null)
        {
            // CheckArea updates isInArea. An item outside its area is ignored unless it comes from
            // the dock, and in that case the method returns before the object becomes active.
            collisionObj.CheckArea();
            if (!collisionObj.isInArea && !fromDock)
            {
                return;
            }
           
        }
        if (collisionObj!= null)
        {
            collisionObj.isActive = true;
        }
        UIWidget inventoryFrame = UIManager.Instance.root.FindWidget("InventoryFrame");
        Rect inventoryFrameRect = inventoryFrame.region.rect;
        
 
        // Does nothing if this object is already active or the cursor is over the inventory frame.
        // The frame is looked up by name and its rectangle is tested in UI units.
        if (mActive == this || inventoryFrameRect.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale))
            return;
        mActive = this;
        mActive.mSavedMousePos = Mouse.Instance.position;
        if(mActive.fromDock)
        {
            mActive.mMousePosShift = Vector3.zero;
        }
        else
        {
            // Projects the object into screen space and stores the difference from the cursor as
            // mMousePosShift.
            Vector2 _direction = Camera.main.WorldToScreenPoint(mActive.transform.position);
            mActive.mMousePosShift = new Vector3(_direction.x, _direction.y, 0f) - Input.mousePosition;
        }
        isItemMoving = true;
        if (mActive.gameObject.GetComponent<PlaceableMazeItem>() != null)
        {
            mActive.gameObject.GetComponent<PlaceableMazeItem>().moved = true;
        }
        if (mActive.gameObject.GetComponent<PlaceableYardObject>() != null)
        {
            mActive.gameObject.GetComponent<PlaceableYardObject>().moved = true;
        }
        // Turns off gravity, freezes rotation and moves the object to IgnoreRaycast, so the drag
        // raycasts in Move and the mouse handlers do not hit the object itself.
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().freezeRotation = true;
        gameObject.layer = RaycastLayer.IgnoreRaycast;
        if(collisionObj!= null)
        {
            // Flooring and wallpaper are detached from their parent so they move freely and can be
            // reparented to the surface they snap to.
            if(collisionObj.itemTypes.Contains(ItemType.Flooring) || collisionObj.itemTypes.Contains(ItemType.Wallpaper))
            {
                this.transform.parent = null;
                mParent = null;
            }
        }
        if(GetComponent<BoxCollider>() != null)
        {
            // As a trigger, the box collider passes through other colliders instead of pushing
            // them while the object is dragged.
            GetComponent<BoxCollider>().isTrigger = true;
        }
        if (BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Move)
        {
            // fitsNoMount stays true only when the item has a collision component, is not a door or
            // window, and no mount point category matches its types; only such items, and wall
            // decorations, get a FootPrint, and wallpaper and flooring never do.
            bool fitsNoMount = true;
            if (collisionObj != null)
            {
                if (collisionObj.itemTypes.Contains(ItemType.Door) || collisionObj.itemTypes.Contains(ItemType.Window))
                {
                    fitsNoMount = false;
                }
                else
                {
                    // Null entries are skipped here, as in the matching loops in the Rotate and
                    // Pickup branches below.
                    foreach (GameObject go in mMountPoints)
                    {
                        if (go != null)
                        {
                            if (go.gameObject.GetComponent<USDecoration>() != null)
                            {
                                if (collisionObj.itemTypes.Contains(go.gameObject.GetComponent<USDecoration>().category))
                                {
                                    fitsNoMount = false;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                fitsNoMount = false;
            }
            if(collisionObj!= null)
            {
                // The FootPrint component is reused if present, and added otherwise.
                if (fitsNoMount || collisionObj.itemTypes.Contains(ItemType.WallDecoration))
                {
                    if (!collisionObj.itemTypes.Contains(ItemType.Wallpaper) && !collisionObj.itemTypes.Contains(ItemType.Flooring))
                    {
                        FootPrint footprint = gameObject.GetComponent<FootPrint>();
                        if (footprint == null)
                        {
                            footprint = (FootPrint)gameObject.AddComponent(typeof(FootPrint));
                        }
                        mFootprint = true;
                    }
                }
            }
            if (collisionObj != null)
            {
                // These flags are only ever set to true here; they switch on the wall and roof
                // snapping paths in Move.
                if (collisionObj.itemTypes.Contains(ItemType.Window) || collisionObj.itemTypes.Contains(ItemType.Door))
                {
                    mIsDoorOrWindow = true;
                }
            }
            if (collisionObj != null)
            {
                if (collisionObj.itemTypes.Contains(ItemType.WallDecoration) || collisionObj.itemTypes.Contains(ItemType.Door) || collisionObj.itemTypes.Contains(ItemType.Window))
                {
                    mIsWallDecoration = true;
                }
            }
            if (collisionObj != null && collisionObj.itemTypes.Contains(ItemType.RoofDecoration))
            {
                    mIsRoofDecoration = true;
            }
            // Move runs at once so the object snaps this frame, before FixedUpdate takes over.
            // Other components on the object get ItemPickedUp, and it is no error if none handles
            // it.
            Move();
            SendMessage("ItemPickedUp", SendMessageOptions.DontRequireReceiver);
            USAWCursor uiCursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
            if(uiCursor != null)
                uiCursor.SetFaces(CursorManager.moveOverFace, CursorManager.moveClickFace);
        }
        else if (BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Rotate)
        {
            // Same mount test as in Move mode, but without the door and window exclusion.
            // Wallpaper and flooring can also receive a footprint here.
            bool fitsNoMount = true;
            if (collisionObj!= null)
            {
                foreach (GameObject go in mMountPoints)
                {
                    if (go != null && go.gameObject.GetComponent<USDecoration>() != null)
                    {
                        if (collisionObj.itemTypes.Contains(go.gameObject.GetComponent<USDecoration>().category))
                        {
                            fitsNoMount = false;
                        }
                    }
                }
            }
            else
            {
                fitsNoMount = false;
            }
            if(collisionObj != null)
            {
                if (fitsNoMount || collisionObj.itemTypes.Contains(ItemType.WallDecoration))
                {

                    FootPrint footprint = gameObject.GetComponent<FootPrint>();
                    if (footprint == null)
                    {
                        footprint = (FootPrint)gameObject.AddComponent(typeof(FootPrint));
                    }
                    mFootprint = true;
                }
            }
            // One snap-sized rotation is applied only when a rotation is already in progress.
            if(isRotating)
            {
                Rotate(mouseRotationSnapDegrees);
            }
        }
        else if (BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Pickup && !MazeManager.Instance.pickingUpMazeItem)
        {
            // In EditRoom every item is picked up. In Builder mode only items with no matching
            // mount category, or wall decorations, are picked up. Without a collision component,
            // only windows are picked up.
            if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditRoom)
            {
                MazeManager.Instance.PickupItem(gameObject, true);
            }
            else if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Builder)
            {
                bool fitsNoMount = true;
                if (collisionObj != null)
                {
                    foreach (GameObject go in mMountPoints)
                    {
                        if (go != null && go.gameObject.GetComponent<USDecoration>() != null)
                        {
                            if (collisionObj.itemTypes.Contains(go.gameObject.GetComponent<USDecoration>().category))
                            {
                                fitsNoMount = false;
                            }
                        }
                    }
                }
                else
                {
                    fitsNoMount = false;
                }
                if(collisionObj!= null)
                {
                    if (fitsNoMount || collisionObj.itemTypes.Contains(ItemType.WallDecoration))
                    {
                        MazeManager.Instance.PickupItem(gameObject, true);
                    }
                }
                else
                {
                    if (GetComponent<PlaceableMazeItem>() != null)
                    {
                        if (GetComponent<PlaceableMazeItem>().parentObject.categories.Contains(ItemType.Window))
                        {
                            MazeManager.Instance.PickupItem(gameObject, true);
                            // after picking up item currentMountPoint needs to not be occupied
                            mMount = GetCurrentMountPoint(ItemType.Window);
                            if (mMount != null)
                            {
                                mMount.GetComponent<USDecoration>().SetOccupied(false);
                            }
                        }
                    }
                }
            }
        }
        else if (BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Upgrade && BuilderOptions.Instance.isInYard)
        {
            // Opens the upgrade only when no BuilderUpgradeHouse exists yet.
            if (BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Upgrade && mActive && BuilderUpgradeHouse.Instance == null)
            {
                UpgradeHouse();
            }
        }
    }

    /// <summary>
    /// Does nothing while MazeManager is picking up an item, or when another object is active.
    /// Otherwise it releases the active slot and, when the item cannot rest through its footprint,
    /// gives control back to physics.
    /// </summary>
    public void StopInteraction()
    {
        if (MazeManager.Instance.pickingUpMazeItem)
        {
            return;
        }
        if (mActive == this)
        {
            mActive = null;
            FootPrint footPrint = GetComponent<FootPrint>();
            // Gravity, layer and Drop are restored only when there is no footprint, or the
            // footprint says the item is not placeable. A placeable item keeps its drag state here
            // and is settled later through its footprint.
            if (footPrint == null || (footPrint != null && !footPrint.isPlaceable))
            {
                Rigidbody rb = GetComponent<Rigidbody>();
                if (rb == null)
                {
                    // Without a Rigidbody the method returns before the cursor faces are reset and
                    // before isItemMoving is cleared.
                    return;
                }
                rb.useGravity = true;
                rb.freezeRotation = false;
                rb.WakeUp();
                if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Builder)
                {
                    gameObject.layer = RaycastLayer.Spawned;
                }
                else
                {
                    gameObject.layer = mLayer;
                }
                // Drop runs after the layer is set, and it may reparent the object or destroy it.
                Drop();
            }
            USAWCursor uiCursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
            if(uiCursor != null)
                uiCursor.ResetFaces();
            isItemMoving = false;
        }
    }//StopInteraction

    public void SetActive()
    {
        mActive = this;
    }

	#endregion

	#region Private Methods
	/// <summary>
	/// Searches the yard items for the one whose placed object is this GameObject and stops at the
	/// first match. It warns when the house has no upgrades or cannot upgrade further; otherwise it
	/// adds a BuilderUpgradeHouse bound to that house.
	/// </summary>
	void UpgradeHouse()
    {
        foreach (GSFOID gsfoid in BuilderOptions.Instance.yardItems)
        {
            ItemBase yardItem = InventoryManager.Instance.GetItemById(gsfoid);
            if(yardItem != null)
            {
                if (yardItem.placeableObject == gameObject)
                {
                    House house = InventoryManager.Instance.GetHouseById(gsfoid);
                    if (house != null)
                    {
                        if (!house.HasUpgrades())
                        {
                            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning,
                                "Cannot upgrade",
                                Localization.Instance.Get("LOC_No_Upgrades")	);
                        }
                        else if (!house.CanUpgrade())
                        {
                            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning,
                                "Cannot upgrade",
                                Localization.Instance.Get("LOC_No_More_Upgrades")	);
                        }
                        else
                        {
                            BuilderUpgradeHouse upgradeHouse = gameObject.AddComponent<BuilderUpgradeHouse>();
                            upgradeHouse.houseScript = house;
                        }
                    }
                    break;
                }
            }
		}
    }

    /// <summary>
    /// Starts a drag by moving the mouse: with the left button held, no UI widget under the mouse
    /// and isItemMoving set on the handler's instance, it casts a 100-unit ray from the shifted
    /// cursor. It returns true once StartInteraction has been called, and it returns false at once
    /// while any object is active or in Play mode.
    /// </summary>
    private bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {
        if (mActive != null)
            return false;
        if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play)
            return false;
       

        if ((Mouse.Instance.IsButtonDown(KeyCode.Mouse0) && UIManager.Instance.widgetUnderMouse == null) && isItemMoving)
        {
            if (isItemMoving)
            {
                float distance = 100.0f;
                Ray mouse = Camera.main.ScreenPointToRay(Input.mousePosition + mMousePosShift);
                RaycastHit[] hits = Physics.RaycastAll(mouse, distance);

                Vector3 camera_pos = Camera.main.transform.position;
                BuilderMovableObject mo = null;
                foreach (RaycastHit hit in hits)
                {
                    float _distance = Vector3.Magnitude(hit.point - camera_pos);
                    // Only hits closer than the nearest accepted one so far are considered;
                    // distance is measured from the camera to the hit point.
                    if (_distance < distance)
                    {
                        Transform t = hit.collider.gameObject.transform;
                        GameObject objToSearch = hit.collider.gameObject;
                        // Walks all the way up the hierarchy and keeps the topmost ancestor that
                        // carries a BuilderMovableObject, so a child collider selects its movable
                        // root.
                        while(t != null && t.gameObject.transform.parent != null)
                        {
                            t = t.gameObject.transform.parent;
                            if(t.gameObject.GetComponent<BuilderMovableObject>() != null)
                            {
                                objToSearch = t.gameObject;
                            }
                        }
                        if(objToSearch.GetComponent<BuilderMovableObject>() != null)
                        {
                            BuilderMovableObject[] components = objToSearch.GetComponents<BuilderMovableObject>();
                            // With several movable components on one object, the first whose type
                            // is a subclass is chosen, found by its type name.
                            if (components.Length > 1)
                            {
                                foreach (BuilderMovableObject movableObject in components)
                                {
                                    if (movableObject.GetType().Name != "BuilderMovableObject")
                                    {
                                        mo = (objToSearch).GetComponent(movableObject.GetType().Name) as BuilderMovableObject;
                                        break;
                                    }
                                    
                                }
                            }
                            else
                            {
                                mo = objToSearch.GetComponent<BuilderMovableObject>();
                                // In the single-component case this stops the scan at this hit.
                                break;
                            }
                        }
                        if (mo != null)
                        {
                            distance = _distance;
                        }
                    }
                }
                if (mo != null)
                {
                    mo.StartInteraction();
                    return true;
                }
            }
        }
        else
        {
            if (mActive != null)
            {
                mActive.StopInteraction();
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Handles left-button presses outside Play mode with no UI widget under the mouse. It picks
    /// the nearest hit collider that carries a movable component itself (ancestors are not
    /// searched) and starts its interaction. When several subclasses are present, the last non-base
    /// one wins. Every path returns false.
    /// </summary>
    private bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        if (MouseOverPortraitFrame.isMouseOver)
        {
            return false;
        }
        if (key == KeyCode.Mouse0 && BuilderOptions.Instance.editMode != BuilderOptions.EditMode.Play && isDown && UIManager.Instance.widgetUnderMouse == null)
        {
            float distance = 100.0f;
            Ray mouse = Camera.main.ScreenPointToRay(Input.mousePosition + mMousePosShift);
            RaycastHit[] hits = Physics.RaycastAll(mouse, distance);

            Vector3 camera_pos = Camera.main.transform.position;
            BuilderMovableObject mo = null;
            foreach (RaycastHit hit in hits)
            {
                float _distance = Vector3.Magnitude(hit.point - camera_pos);
                if (_distance < distance)
                {
                    if (hit.collider.gameObject.GetComponent<BuilderMovableObject>() != null)
                    {
                        BuilderMovableObject[] components = hit.collider.gameObject.GetComponents<BuilderMovableObject>();
                        if (components.Length > 1)
                        {
                            foreach (BuilderMovableObject movableObject in components)
                            {
                                if (movableObject.GetType().Name != "BuilderMovableObject")
                                {
                                    mo = (hit.collider.gameObject.GetComponent(movableObject.GetType().Name)) as BuilderMovableObject;
                                }
                            }
                        }
                        else
                        {
                            mo = hit.collider.gameObject.GetComponent<BuilderMovableObject>();
                        }
                    }
                    if (mo != null)
                    {
                        distance = _distance;
                    }
                }
            }
            if (mo != null)
            {
                mo.StartInteraction();
                return false;
            }
         }
        else
        {
            if (mActive != null)
            {
                // On any other button event while an object is active, the first-click flag is
                // cleared once the mouse has left the position saved at StartInteraction.
                if (mActive.mSavedMousePos != Mouse.Instance.position)
                {
                    MouseState.mFirstClick = false;
                }
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Runs only for the active object. In Move mode it drags the object with each physics step,
    /// after filling itemTypes from the PlaceableMazeItem when the list is empty.
    /// </summary>
    private void FixedUpdate()
    {
        if (mActive != this)
        {
            return;
        }
        BuilderOptions builder = BuilderOptions.Instance;
        if (builder == null)
        {
            return;
        }
        PlaceableMazeItem pmz = null;
        pmz = GetComponent<PlaceableMazeItem>();
        if (itemTypes.Count == 0 && pmz != null)
        {
            itemTypes = pmz.parentObject.categories;
        }
        if (builder.movementMode == BuilderOptions.MovementMode.Move)
        {
            Move();
        }
    }
    /// <summary>
    /// Runs only for the active object, and only Rotate mode does anything here: mouse-driven
    /// rotation happens each frame.
    /// </summary>
    void Update()
    {
        BuilderOptions builder = BuilderOptions.Instance;
        if (builder == null)
        {
            return;
        }
        if (mActive != this)
        {
            return;
        }

        PlaceableMazeItem pmz = null;

        if (itemTypes.Count == 0 && pmz != null)
        {
            itemTypes = pmz.parentObject.categories;
        }

        if (builder.movementMode == BuilderOptions.MovementMode.Rotate)
        {
            RotateUsingMouse();
        }
    }

    /// <summary>
    /// Adds horizontal mouse movement until it passes the deadzone in either direction, then
    /// rotates one step and discards the remainder. For example, with a deadzone of 25, deltas of
    /// 10, 10 and 10 reach 30, so Rotate(5) runs and the sum resets to 0. Because Rotate subtracts
    /// from the yaw, moving right lowers the y angle by 5 degrees.
    /// </summary>
    void RotateUsingMouse() {
        mTotalMouseDistance += Mouse.Instance.delta.x;
        if (mTotalMouseDistance > mouseRotationDeadzone) {
            mTotalMouseDistance = 0;
            Rotate(mouseRotationDegrees);
            wasRotating = true;
        }
        else if (mTotalMouseDistance < -mouseRotationDeadzone) {
            mTotalMouseDistance = 0;
            Rotate(-mouseRotationDegrees);
            wasRotating = true;
        }
    }

    /// <summary>
    /// When the footprint allows placement and mCanBePlaced is set, it places the item through
    /// PlaceableMazeItem. Otherwise it releases the footprint, and an item from the dock is
    /// destroyed. If that item started outside and has a player item, it is first returned to the
    /// inventory and removed from the maze and yard lists.
    /// </summary>
    void PlaceMazeItemIfPlaceable(bool isFromDock)
    {
        FootPrint footPrint = GetComponent<FootPrint>();
        if (footPrint != null)
        {
            if (footPrint.isPlaceable && mCanBePlaced)
            {
                PlaceableMazeItem pm = GetComponent<PlaceableMazeItem>();
                if (pm != null)
                {
                    pm.PlaceItem();
                }
                return;
            }
            else
            {
                footPrint.MouseRelease();
                if (isFromDock)
                {
                    PlaceableMazeItem pmi = this.gameObject.GetComponent<PlaceableMazeItem>();
                    if (mStartedOutside && pmi != null && pmi.parentObject != null && pmi.parentObject.playerItem != null)
                    {
                        InventoryManager.Instance.AddToInventoryList(pmi.parentObject);
                        MazeManager.Instance.RemoveMazeItem(pmi.inventoryId);
                        BuilderOptions.Instance.yardItems.Remove(pmi.parentObject.playerItem.oid);
                    }
                    Destroy(gameObject);
                }

            }
        }
        else
        {
            Debug.LogWarning("Maze Item has no footprint");
        }


    }
    /// <summary>
    /// Climbs from go to the nearest ancestor, go itself included, whose name contains "OID=". If
    /// none is found it returns go unchanged, and it returns null for null input.
    /// </summary>
    GameObject GetParentObject(GameObject go)
    {
        if (go == null)
        {
            return null;
        }
        GameObject pt = go;
        while (!go.name.Contains("OID=") && go.transform.parent != null)
        {
            go = go.transform.parent.gameObject;
        }
        if (go.name.Contains("OID="))
        {
            return go;
        }
        return pt;
    }

    /// <summary>
    /// Orders raycast hits by distance in hundredths of a unit, cut to an int. Hits less than 0.01
    /// apart compare equal; for example distances 2.004 and 2.0 give 0. Non-hit objects also
    /// compare equal.
    /// </summary>
    class CompareRaycasts : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            if (x is RaycastHit && y is RaycastHit)
            {
                return (int)(100.0f * (((RaycastHit)x).distance - ((RaycastHit)y).distance));
            }
            return 0;
        }
    }

    /// <summary>
    /// Settles the item when the component or object is destroyed. It deactivates collision
    /// detection and returns an unmounted door or window to the inventory. It places footprint
    /// items, attaches mount-matching items to their mount, and restores or picks up the item
    /// displaced from that mount. It also frees an unused mount.
    /// </summary>
    void OnDestroy()
    {
        CollisionDetectionItem cd = gameObject.GetComponent<CollisionDetectionItem>();
        if(cd != null)
        {
            cd.isActive = false;
        }
        // A door or window that never reached a mount is returned to the inventory, and the method
        // ends there.
        if(mMount == null && mIsDoorOrWindow)
        {
            foreach (GSFOID gsfoid in BuilderOptions.Instance.yardItems)
                {
                   ItemBase	yardItem = InventoryManager.Instance.GetItemById(gsfoid);
                   if (yardItem != null)
                   {
                        if (yardItem.placeableObject == gameObject)
                        {
                           InventoryManager.Instance.AddToInventoryList(yardItem);
                           Destroy(gameObject);
                           return;
                        }
                    }
                }
        }
        // Placement is attempted when this object had a footprint, or when the builder is in
        // Rotate mode.
        if (mFootprint || (BuilderOptions.Instance != null && BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Rotate))
        {
            PlaceableMazeItem pm = GetComponent<PlaceableMazeItem>();
            if (pm != null)
            {
                
                    if (fromDock)
                    {
                        PlaceMazeItemIfPlaceable(true);
                    }
                    else
                    {
                        // An item that did not come from the dock is placed only if it was not
                        // dropped over the inventory panel, unless isDropedOutside is explicitly
                        // true.
                        if (!IsInInventoryPanelRegion || isDropedOutside == true)
                        {
                            PlaceMazeItemIfPlaceable(false);
                        }
                    }
            }
        }
        CollisionDetectionItem cdi = GetComponent<CollisionDetectionItem>();
        bool fitsNoMount = true;
        if (cdi != null)
        {
            foreach (GameObject go in mMountPoints)
            {
                if (go != null && go.GetComponent<USDecoration>() != null)
                {
                    if (cdi.itemTypes.Contains(go.gameObject.GetComponent<USDecoration>().category))
                    {
                        fitsNoMount = false;
                    }
                }
            }
        }
        else
        {
            fitsNoMount = false;
        }
        bool attached = false;
        // Attaching happens only for items whose category matches a mount point and that are not
        // wall decorations, and only when the cursor is outside the inventory dock.
        if (!fitsNoMount && (cdi == null || !cdi.itemTypes.Contains(ItemType.WallDecoration)))
        {
            if (!(InventoryManager.InventoryDock.region.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale)))
            {
                PlaceableMazeItem pm = GetComponent<PlaceableMazeItem>();
                if (pm != null)
                {
                    // The item is attached to mMount unless this object is itself the displaced
                    // one.
                    if (gameObject != mReplacedMountObject && mMount != null)
                    {
                        pm.AttachAndPlaceItem(mMount);
                    }
                }
                // The item that previously occupied the mount is picked up so the new item takes
                // its place.
                if (mReplacedMountObject != null)
                {
                    if (mReplacedMountObject.GetComponent<PlaceableMazeItem>() != null)
                    {
                        MazeManager.Instance.PickupItem(mReplacedMountObject, false);
                    }
                }
                attached = true;
            }
        }
        if (!attached)
        {
            // When nothing was attached, a displaced item is made visible to raycasts again on the
            // Spawned layer. Only when there was none is the mount marked free.
            if (mReplacedMountObject != null)
            {
                mReplacedMountObject.layer = RaycastLayer.Spawned;
                MeshRenderer[] renderers = mReplacedMountObject.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer rend in renderers)
                {
                    rend.gameObject.layer = RaycastLayer.Spawned;
                }
            }
            else if (mMount != null)
            {
                mMount.GetComponent<USDecoration>().SetOccupied(false);
            }
            mReplacedMountObject = null;
        }
        // Syncs the Rigidbody with the final transform, then clears the shared mount so the next
        // object starts without one.
        UpdateRigidbodyPosition(GetComponent<Rigidbody>());
        mStaticMount = null;
    }

    /// <summary>
    /// Moves the Rigidbody to the transform's current pose so physics matches transform edits. If
    /// the inertia tensor's x and z differ, z is set to x and the tensor rotation is reset; for
    /// example (2,1,3) becomes (2,1,2).
    /// </summary>
    protected static void UpdateRigidbodyPosition(Rigidbody rb)
    {
        if (rb != null)
        {
            rb.MovePosition(rb.transform.position);
            rb.MoveRotation(rb.transform.rotation);
            if (rb.inertiaTensor.x != rb.inertiaTensor.z)
            {
                rb.inertiaTensor = new Vector3(rb.inertiaTensor.x, rb.inertiaTensor.y, rb.inertiaTensor.x);
                rb.inertiaTensorRotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Rotates by one degree.
    /// </summary>
    public virtual void Rotate()
    {
        Rotate(1.0f);
    }

    /// <summary>
    /// Looks for the closest matching mount for any of the item's types and records it as the
    /// shared mount. The rotation itself is applied only when no mount point category matches the
    /// item's collision types. Degrees are subtracted from the y angle: a yaw of 90 with degrees 5
    /// becomes 85.
    /// </summary>
    public virtual void Rotate(float degrees)
    {
        foreach (ItemType type in itemTypes)
        {
            mMount = GetClosestMountPoint(type);
            if (mMount != null)
            {
                break;
            }
        }

        if (mMount != null)
        {
            mStaticMount = mMount;
        }
        CollisionDetectionItem cdi = GetComponent<CollisionDetectionItem>();
        bool fitsNoMount = true;
        if (cdi != null)
        {
            foreach (GameObject go in mMountPoints)
            {
                if (go != null && go.gameObject.GetComponent<USDecoration>() != null)
                {
                    if (cdi.itemTypes.Contains(go.GetComponent<USDecoration>().category))
                    {
                        fitsNoMount = false;
                    }
                }
            }
        }
        else
        {
            fitsNoMount = false;
        }
        if (!fitsNoMount)
        {
            return;
        }
        Vector3 cur = this.transform.rotation.eulerAngles;
        cur.y -= degrees;
        this.transform.rotation = Quaternion.Euler(cur);
        UpdateRigidbodyPosition(this.gameObject.GetComponent<Rigidbody>());
    }

    /// <summary>
    /// Rebuilds the mount candidates with the same filter as Start and returns the Window mount
    /// nearest to this object in world space. It returns null when there is none.
    /// </summary>
    GameObject GetCurrentMountPoint(ItemType type)
    {
        float minDistance = float.PositiveInfinity;
        GameObject mount = null;
        List<GameObject> mountPoints = new List<GameObject>();
        UnityEngine.Object[] objects = FindObjectsOfType(typeof(USDecoration));
        foreach (USDecoration mountPoint in objects)
        {
            if (mountPoint.GetComponent<Collider>() != null && mountPoint.category != ItemType.Placable)
            {
                if (BuilderOptions.Instance.isInOutdoorMaze || mountPoint.category == ItemType.Fish)
                {
                    mountPoints.Add(mountPoint.gameObject);
                }
            }
        }
        if (mountPoints != null)
        {
            foreach (GameObject go in mountPoints)
            {
                if(go.GetComponent<USDecoration>().category == ItemType.Window)
                {
                    float d = Vector3.Distance(go.transform.position, transform.position);
                    if (minDistance > d)
                    {
                        minDistance = d;
                        mount = go;
                    }
                }
            }
        }
        return mount;
    }

    /// <summary>
    /// Returns the mount whose screen position is nearest the mouse among those whose name contains
    /// the given text. It returns null if none matches.
    /// </summary>
    protected GameObject GetClosestMountPoint(string contains)
    {
        float minDistance = float.PositiveInfinity;
        GameObject mount = null;
        if (mMountPoints != null)
        {
            foreach (GameObject go in mMountPoints)
            {
                float d = Vector3.Distance(Camera.main.WorldToScreenPoint(go.transform.position), Input.mousePosition);
                if (minDistance > d && go.name.Contains(contains))
                {
                    minDistance = d;
                    mount = go;
                }
            }
        }


        return mount;
    }

    /// <summary>
    /// Returns the mount of the given category whose screen position is nearest the mouse. It
    /// accepts only mounts whose up axis is less than 90 degrees from the active camera's up axis.
    /// </summary>
    protected GameObject GetClosestMountPoint(ItemType mounttype)
    {
        float minDistance = float.PositiveInfinity;
        GameObject mount = null;
        if (mMountPoints != null)
        {
            foreach (GameObject go in mMountPoints)
            {
                // Fish mounts are used only when their OID-named parent matches the inventory's
                // active mountable; with no active mountable every Fish mount is skipped.
                if (go != null && mounttype == ItemType.Fish) {
                    GSFOID activeMountableOID = InventoryManager.Instance.activeMountable;
                    if (activeMountableOID == null || GetParentObject(go).name != activeMountableOID.ToString()) {
                        continue;
                    }
                }

                if (go == null)
                {
                    // A destroyed entry is removed from the list and the search ends with null for
                    // this call.
                    mMountPoints.Remove(go);
                    return null;
                }
                USDecoration deco = go.GetComponent<USDecoration>();
                if (deco == null)
                {
                    continue;
                }
                float d = Vector3.Distance(Camera.main.WorldToScreenPoint(go.transform.position), Input.mousePosition);
                float angle = Vector3.Angle(go.transform.up, CameraManager.Instance.activeCamera.transform.up);
                if (minDistance > d && deco.category == mounttype)
                {
                    if (angle < 90 || angle > 270)
                    {
                        minDistance = d;
                        mount = go;
                    }

                }
            }
        }

        return mount;
    }

    /// <summary>
    /// Drags the object to the surface under the shifted cursor. Hits are walked nearest first:
    /// floor, terrain and play-area hits set a destination, a matching mount overrides everything
    /// and stops the walk, and wall, floor and roof surfaces stop the walk for the item kinds that
    /// snap to them. The chosen point is then applied to the transform and synced to the Rigidbody.
    /// </summary>
    public virtual void Move()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        mWall = false;
        Ray mouse = Camera.main.ScreenPointToRay(Input.mousePosition + mMousePosShift);
        // Only colliders on the Default, Terrain, MazeWalls and Spawned layers are hit, within 100
        // units.
        hits = Physics.RaycastAll(mouse, 100.0f, (1 << RaycastLayer.Default | 1 << RaycastLayer.Terrain | 1 << RaycastLayer.MazeWalls | 1 << RaycastLayer.Spawned));
        Array.Sort(hits, new CompareRaycasts());

        Vector3 dest = Vector3.zero;
        mParent = null;
        bool mountFound = false;
        foreach (RaycastHit hit in hits)
        {
            Transform t = hit.collider.gameObject.transform.parent;
            while(t != null && t.gameObject.transform.parent != null)
            {
                t = t.gameObject.transform.parent;
            }
            // These destinations are only candidates: a later hit may overwrite them unless the
            // loop breaks first.
            if(hit.collider.gameObject.name.Contains("Floor"))
            {
                dest = hit.point + Vector3.up * mVerticalOffset;
            }
            else if (hit.collider.gameObject.name.Contains("Terrain"))
            {
                dest = hit.point + Vector3.up * mVerticalOffset;
            }
            else if (hit.collider.gameObject == BuilderState.GetPlayerArea() || (!BuilderOptions.Instance.isInOutdoorMaze && !hit.collider.gameObject.transform.IsChildOf(transform)))
            {
                dest = hit.point + Vector3.up * mVerticalOffset;
            }
           
            // Checked again for every hit, but the result depends only on the mouse and the mount
            // list, so a mount found at the first hit ends the loop there.
            foreach(ItemType type in itemTypes)
            {
                mMount = GetClosestMountPoint(type);
                if(mMount != null)
                {
                    break;
                }
            }

            if (mMount != null)
            {
                // The object takes the mount's position and rotation exactly.
                dest = mMount.transform.position;
                transform.rotation = mMount.transform.rotation;
                // hadReplaced is true when a displaced item was already being hidden from the previous
                // frame; the mount is marked occupied only when nothing was displaced before, so a
                // mount is not marked twice.
                bool hadReplaced = false;
                if (mReplacedMountObject != null)
                {
                    // Reset Replaced mount to proper colliders
                    mReplacedMountObject.layer = RaycastLayer.Spawned;
                    MeshRenderer[] renderers = mReplacedMountObject.GetComponentsInChildren<MeshRenderer>();
                    foreach (MeshRenderer rend in renderers)
                    {
                        rend.gameObject.layer = RaycastLayer.Spawned;
                    }
                    hadReplaced = true;
                }

                mReplacedMountObject = null;
                // Any other yard item within 0.1 units of the mount is treated as the current
                // occupant and hidden from raycasts on the OffScreen layer.
                foreach(GSFOID gsfoid in BuilderOptions.Instance.yardItems)
                {
                    ItemBase item = InventoryManager.Instance.GetItemById(gsfoid);
                    if (item.placeableObject != null)
                    {
                        if ((Vector3.Distance(item.placeableObject.transform.position, dest) < 0.1f) && (item.placeableObject != gameObject))
                        {
                            mReplacedMountObject = item.placeableObject;
                            mReplacedMountObject.layer = RaycastLayer.OffScreen;
                            MeshRenderer[] renderers = mReplacedMountObject.GetComponentsInChildren<MeshRenderer>();
                            foreach (MeshRenderer rend in renderers)
                            {
                                rend.gameObject.layer = RaycastLayer.OffScreen;
                            }
                        }
                    }
                }
                if (!hadReplaced)
                {
                    mMount.GetComponent<USDecoration>().SetOccupied(true);
                }

                // When the object moves from one mount to another, the previous mount is freed
                // unless another yard item still sits within 0.1 units of it.
                if (mStaticMount != null && mStaticMount != mMount && gameObject != null)
                {
                    bool _occupied = false;
                    foreach (GSFOID gsfoid in BuilderOptions.Instance.yardItems)
                    {
                        if (mStaticMount != null)
                        {
                            ItemBase item = InventoryManager.Instance.GetItemById(gsfoid);
                            if (item.placeableObject == null)
                                continue;
                            if ((Vector3.Distance(item.placeableObject.transform.position, mStaticMount.transform.position) < 0.1f) && (item.placeableObject != gameObject))
                            {
                                _occupied = true;
                                break;
                            }
                        }
                    }
                    if (!_occupied)
                    {
                        mStaticMount.GetComponent<USDecoration>().SetOccupied(false);
                    }
                }
                mStaticMount = mMount;
                mountFound = true;
                break;
            }
            // A hit counts as a wall by its name, the MazeWalls layer, a wallpaper PaperMaterial
            // or a WallDecoration USDecoration; "PLACEMENT" objects count as walls and as floors.
            bool isWallDecoration = false;
            if (hit.collider.gameObject.name.Contains("_Wall") || hit.collider.gameObject.name.Contains("_wall") || hit.collider.gameObject.name.Contains(".wall") || hit.collider.gameObject.name.Contains(".Wall")
                || hit.collider.gameObject.layer == LayerMask.NameToLayer("MazeWalls") || hit.collider.gameObject.name.Contains("PLACEMENT"))
            {
                isWallDecoration = true;
            }
            else if (hit.collider.gameObject.GetComponent<PaperMaterial>() != null)
            {
                if (hit.collider.gameObject.GetComponent<PaperMaterial>().category == ItemType.Wallpaper)
                {
                    isWallDecoration = true;
                }
            }
            else if (hit.collider.gameObject.GetComponent<USDecoration>() != null)
            {
                if (hit.collider.gameObject.GetComponent<USDecoration>().category == ItemType.WallDecoration)
                {
                    isWallDecoration = true;
                }
            }
            if (mIsWallDecoration || itemTypes.Contains(ItemType.Wallpaper) || itemTypes.Contains(ItemType.Flooring))
            {
                if (isWallDecoration)
                {
                    dest = hit.point;
                    this.mParent = hit.collider.gameObject;
                    Vector3 normal = hit.normal;
                    // The object's forward axis points out along the surface normal, which lets
                    // the wall placement below push it away from the wall by floatDistance.
                    Quaternion wallRotation = Quaternion.LookRotation(normal);
                    this.transform.rotation = wallRotation;
                    mWall = true;
                    break;
                }
            }
            bool isFloorDecoration = false;
            if (hit.collider.gameObject.name.Contains("_floor") || hit.collider.gameObject.name.Contains("_Floor") || hit.collider.gameObject.name.Contains(".floor") || hit.collider.gameObject.name.Contains(".Floor")
              || hit.collider.gameObject.name.Contains("PLACEMENT"))
            {
                isFloorDecoration = true;
            }
            else if (hit.collider.gameObject.GetComponent<PaperMaterial>() != null)
            {
                if (hit.collider.gameObject.GetComponent<PaperMaterial>().category == ItemType.Flooring)
                {
                    isFloorDecoration = true;
                }
            }
            // Flooring and wallpaper snap to floor-like hits and become children of that surface.
            if (itemTypes.Contains(ItemType.Flooring) || itemTypes.Contains(ItemType.Wallpaper))
            {
                if (isFloorDecoration)
                {
                    dest = hit.point;
                    this.mParent = hit.collider.gameObject;
                    this.transform.rotation = Quaternion.LookRotation(dest);
                    mWall = true;
                    break;
                }
            }
            if (mIsRoofDecoration)
            {
                if (hit.collider.gameObject.name.Contains("PLACEMENT"))
                {
                    dest = hit.point;
                    this.mParent = hit.collider.gameObject;
                    Vector3 normal = hit.normal;
                    // Rotates the up axis recorded in Start onto the roof normal, so the object
                    // stands out from the slope.
                    Quaternion roofRotation = Quaternion.FromToRotation(mUp, normal);

                    this.transform.rotation = roofRotation;
                    mWall = true;
                    break;
                }
            }
        }

        if (!rb.isKinematic)
        {
            // Clears any velocity from earlier physics so a non-kinematic body does not drift
            // while dragged.
            rb.velocity = Vector3.zero;
        }

        // A zero destination means no usable surface was hit, so the position is left unchanged.
        if (dest.magnitude != 0.0f)
        {
            // Without a mount this step, a displaced item is restored to the Spawned layer, or
            // else the last mount is marked free.
            if (!mountFound)
            {
                if (mReplacedMountObject != null)
                {
                    mReplacedMountObject.layer = RaycastLayer.Spawned;
                    MeshRenderer[] renderers = mReplacedMountObject.GetComponentsInChildren<MeshRenderer>();
                    foreach (MeshRenderer rend in renderers)
                    {
                        rend.gameObject.layer = RaycastLayer.Spawned;
                    }
                }
                else if (mMount != null)
                {
                    mMount.GetComponent<USDecoration>().SetOccupied(false);
                }
                mReplacedMountObject = null;
            }
            if (!mWall)
            {
                // For example, a floor hit at (2,0,3) already includes the 0.01 offset, giving
                // (2,0.01,3). With floatDistance 0.5 and a zero mountPosition, the object ends at
                // (2,0.511,3).
                this.transform.position = dest + Vector3.up * 0.001f + Vector3.up * mFloatDistance + mMountPosition; 
            }
            else
            {
                // Surface-snapped objects are offset along their forward axis, which now points
                // along the surface normal.
                this.transform.position = dest + transform.forward * mFloatDistance;
            }
        }
        UpdateRigidbodyPosition(rb);
    }
    
    /// <summary>
    /// Reparents the released object. A set mount parent comes first, then the selected maze piece,
    /// and otherwise the yard parent, which is used only when no shared mount is recorded. In the
    /// edit modes, an item dropped while a category-matching mount is recorded goes back to the
    /// inventory and is destroyed at once, as long as its drag-back renderers are not toggled.
    /// </summary>
    public virtual void Drop()
    {
        bool destroyed = false;
        if (mMountParent != null)
        {
            transform.parent = mMountParent.transform;
        }
        else if (BuilderOptions.selectedMazePiece != null)
        {
            transform.parent = BuilderOptions.selectedMazePiece.transform;
        }
        else
        {
            if ((BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Builder) || (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditRoom)
                || (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditIntro))
            {
                PlaceableMazeItem pmi = gameObject.GetComponent<PlaceableMazeItem>();
                GameObject yard_parent = GameObject.Find("_Yard_Parent");
                if (yard_parent != null && mStaticMount == null)
                {
                    this.transform.parent = yard_parent.transform;
                }
                if (pmi != null && pmi.parentObject != null)
                {
                    if (mStaticMount != null && pmi.parentObject.categories.Contains(mStaticMount.GetComponent<USDecoration>().category))
                    {
                        if (this.gameObject.GetComponent<ItemDragBack>() != null)
                        {
                            if (!this.gameObject.GetComponent<ItemDragBack>().RenderersToggled)
                            {
                                InventoryManager.Instance.AddToInventoryList(pmi.parentObject);
                                MazeManager.Instance.RemoveMazeItem(pmi.inventoryId);
                                BuilderOptions.Instance.yardItems.Remove(pmi.parentObject.playerItem.oid);
                                // Destroyed immediately, and flagged so the layer is not set on
                                // the removed object below.
                                DestroyImmediate(this.gameObject);
                                destroyed = true;
                            }
                        }
                    }
                }

            }
            else
            {
                Debug.LogWarning("nope: " + BuilderOptions.Instance.editMode);
            }
        }
        // An object that survives returns to the Spawned layer so later raycasts can pick it
        // again.
        if (!destroyed)
        {
            gameObject.layer = RaycastLayer.Spawned;
        }
    }
	#endregion
}
