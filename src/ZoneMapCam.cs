/*
 * Runs an orthographic top-down camera that renders only the MiniMap layer over a zone map object,
 * and lets the user pan it by mouse drag or directional UI commands and zoom it by mouse wheel or
 * UI commands. OnEnable sets up the camera, finds the map and registers mouse handlers, and
 * CreateMarkers must then build the user marker before any marker update runs. Each frame, Update
 * re-reads the usable screen rectangle from UIManager, applies moves, throttled zooms and
 * dragging, and clamps the view using the Left/Right/Top/Bottom offset helpers. After every camera
 * change, UpdateMarkersLocation keeps the user marker and area icons in step, and ZoneMapUIManager
 * is told which moves and zooms are still possible.
 */
using UnityEngine;

/// <summary>
/// Camera component for zone map
/// </summary>
public class ZoneMapCam : MonoBehaviour {
	
	/// <summary>
	/// The map whose edges bound every pan and zoom; Reset returns false and the offset helpers
	/// cannot run while it is null.
	/// </summary>
	private GameObject		mMapObject;
	private GameObject		mMiniMapMask;
	private GameObject		mNpcParent;
	private GameObject		mNearestNpc;
	
	public float			maxZoomDistance = 95f;
	public float			minZoomDistance = 65f;

    /// <summary>
    /// Compared against a squared planar distance in OnMouseMove, so 100 means an NPC must be
    /// within 10 world units of the cursor's map point.
    /// </summary>
    private float			mMinClickDistance = 100f;

	/// <summary>
	/// Usable screen area in pixels, set by UpdateScreenParameters; every edge clamp and fit check
	/// compares against these four values.
	/// </summary>
	private float			mScreenWidth;
	private float			mScreenHeight;
	private float			mScreenXOffset;
	private float			mScreenYOffset;
	
	/// <summary>
	/// Created only by CreateMarkers, and UpdateMarkersLocation and OnDisable use it without a null
	/// check, so CreateMarkers has to run before any zoom, move or drag.
	/// </summary>
	private ZoneMapAvatarMarker		mUserMarker;
	
	/// <summary>
	/// Set by drag and by MoveMap, cleared by Reset; while true, ZoomIn no longer re-centres on the
	/// player.
	/// </summary>
	private bool			mMapMoved;		// indicates the map has been moved
	private bool			mAdditionalMove;	// needs additional movement to take in screen
	private bool			mAdjustedZoomIn;	// last zoom in was adjusted for screen
	private bool			mAdjustedZoomOut;	// last zoom out was adjusted for screen
	
	/// <summary>
	/// Re-arranged after every camera change through UpdateMarkersLocation, and once in
	/// CreateMarkers.
	/// </summary>
	private ArrangeAreaIcons	mArrangeAreaIcons = new ArrangeAreaIcons();
	
	public float			initialZoomPercentage = 0.5f;		// initial location of camera
	public int				mapZoomAmount = 15;					// how much zoom in one step
	
	/// <summary>
	/// Time of the last wheel or UI zoom; a new zoom is accepted only once mapZoomDelay seconds
	/// have passed since it.
	/// </summary>
	private float			mZoomCurrentTime = 0f;		// how fast the map zoom in/out
	public float			mapZoomDelay = 0.03f;
	/// <summary>
	/// Camera position minus the world point under screen pixel (0,0), i.e. the half-extent of the
	/// view; the drag snap code depends on it, and only ZoomIn and ZoomOut refresh it after
	/// changing the size.
	/// </summary>
	private Vector3			mLeftTopSceenTo3D;
	
	/////////////////////////////////////////////////////////////////////////////
	// Start dragging

	private bool			mStartDragging;
	private Vector2			mDragPrevPos;			// cursor position, 2D, previous sampling
	private Vector3			mDragPrevPos3d;			// cursor position, 3D, previous sampling
	
	/// <summary>
	/// Mirrors the flag into ZoneMapUIManager.MapDragging so the UI side always sees the same drag
	/// state.
	/// </summary>
	public bool			StartDragging
	{
		set 
		{ 
			mStartDragging = value; 
			ZoneMapUIManager.Instance.MapDragging = value;
		}
		
		get { return mStartDragging; }
	}
	
	///////////////////////////////////////////////////////////////////////////
	// Zoom command
	public bool		canZoomIn
	{
		get {
				// False right after a zoom-in had to be scaled to fit the screen, even when the
				// size is still above the minimum; the next zoom call clears the flag.
				return (GetComponent<Camera>().orthographicSize > minZoomDistance) && !mAdjustedZoomIn;
			}
	}

	/// <summary>
	/// Same rule as canZoomIn, against maxZoomDistance and the zoom-out adjustment flag.
	/// </summary>
	public bool		canZoomOut
	{
		get {
				return (GetComponent<Camera>().orthographicSize < maxZoomDistance) && !mAdjustedZoomOut;
			}
	}

	///////////////////////////////////////////////////////////////////////////
	// collects information
	void OnEnable()
	{
		// name camera
		GetComponent<Camera>().name = "Zone Map Camera";
		
		// orthographic
		GetComponent<Camera>().orthographic = true;
		// With the defaults this gives 95 × (1 − 0.5) = 47.5; Reset later steps the size from
		// here.
		GetComponent<Camera>().orthographicSize = maxZoomDistance * (1f - initialZoomPercentage);
		
		// culling only minimap cull layer
		GetComponent<Camera>().cullingMask = 1 << RaycastLayer.MiniMap;
		
		// far clip
		GetComponent<Camera>().farClipPlane = 15f;
		
		// clear flags
		GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;

		// specify camera at marker
		ZoneMapMarker.camera = GetComponent<Camera>();
		
		// find the map object, in singletown it is named map_home001
		mMapObject = GameObject.Find("map_home001");
		// Falls back to a second scene object when the first name is absent; if neither exists,
		// the map setup below is skipped.
		if (mMapObject == null) {
			mMapObject = GameObject.Find("SpringTimeZone_Collision");
		}
		// The z scale is forced equal to the x scale, so the Top/Bottom helpers, which read
		// localScale.z, use the same half-extent as Left/Right.
		if (mMapObject != null) {
			// scale z-axis to 1
			mMapObject.transform.localScale = new Vector3(mMapObject.transform.localScale.x, mMapObject.transform.localScale.y, mMapObject.transform.localScale.x);
			
			// above on map
			GetComponent<Camera>().transform.position = new Vector3(mMapObject.transform.position.x, 10f, mMapObject.transform.position.z);
			
			// make rotation forward
			GetComponent<Camera>().transform.rotation = new Quaternion(1, 0, 0, 1);
		}

		// get info on npcs
		PlayerInstancesManager.Instance.CalculateByBin();

		/////////////////////////////////////////////////////////////////////////
		// mouse commands
		Mouse.Instance.AddOnButton(900, OnMouseButton);
		// The ids 900, 901 and 902 are the keys OnDisable removes the handlers by, so registration
		// and removal must use the same numbers.
		Mouse.Instance.AddOnMove(901, OnMouseMove);
		Mouse.Instance.AddOnClick(902, OnMouseClick);

		// Called here so the first Update compares against current values and does not see a
		// change just from the fields starting at zero.
		UpdateScreenParameters();
	}
	
	/// <summary>
	/// update screen parameters
	/// </summary>
	/// <returns>parameter has changed</returns>
	private bool UpdateScreenParameters()
	{
		// width/height of usable screen excluding menu & hmenu
		bool changed = false;
		// Without a UIManager the previous values are kept and false is returned, so Update never
		// resets the zoom.
		if (UIManager.Instance != null) {
			// remember
			float w = mScreenWidth;
			float h = mScreenHeight;
			float xoff = mScreenXOffset;
			float yoff = mScreenYOffset;
			
			// update
			mScreenWidth = Screen.width * UIManager.Instance.centerFrameRec.width;
			// centerFrameRec is used as a fraction of the full screen; for example 0.8 × 1000 px
			// gives a usable width of 800 px.
			mScreenHeight = Screen.height * UIManager.Instance.centerFrameRec.height;

			mScreenXOffset = UIManager.Instance.padding.x;
			// The vertical offset is the negated padding.w, so the usable rectangle can start
			// below screen y = 0.
			mScreenYOffset = - UIManager.Instance.padding.w;
			
			// Any difference in the four values counts; Update answers a change with Reset and
			// skips the rest of that frame.
			changed = ((mScreenWidth != w) || (mScreenHeight != h) || (mScreenXOffset != xoff) || (mScreenYOffset != yoff));
		}
		return changed;
	}

	/// <summary>
	/// Create markers
	/// </summary>
	public void CreateMarkers()
	{
		// create rotation dictionary		
		ZoneMapAvatarMarker.CreateRotationDicitionary();

		// replicate user marker
		mUserMarker = new ZoneMapAvatarMarker();

		// collect npc positions
		mArrangeAreaIcons.Arrange();
	}

	// mouse button handler
	private bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		// A press starts a drag and records the cursor in both screen and world space, which the
		// drag code in Update subtracts from; it returns false on press and true on release.
		if (isDown) {
			// start dragging
			StartDragging = true;
			mDragPrevPos = Mouse.Instance.position;
			mDragPrevPos3d = GetComponent<Camera>().ScreenToWorldPoint(Mouse.Instance.position);
			return false;
		}
		
		// stop dragging
		StartDragging = false;
		return true;
	}
	
	// mouse move handler
	private bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		// NPC hover detection runs only when not dragging; during a drag the last hovered NPC is
		// kept.
		if (!dragging) {
			Vector2 p = Mouse.Instance.position;
			// The y coordinate is flipped before the world lookup, so this point is measured from
			// the top of the screen.
			p.y = Screen.height - p.y;
			Vector3 x = GetComponent<Camera>().ScreenToWorldPoint(p);
			// The NPC parent is looked up by name only until it is found, then cached.
			if (mNpcParent == null) {
				mNpcParent = GameObject.Find("_NPC_Parent");
			}
			if (mNpcParent != null) {
				mNearestNpc = null;
				int npcNum = mNpcParent.transform.GetChildCount();
				// The loop stops at the first child in range, so the hit is the first NPC by child
				// order, not the closest one.
				for (int i = 0; i < npcNum && mNearestNpc == null; i++) {
					GameObject g = mNpcParent.transform.GetChild(i).gameObject;
					NPCController c = g.GetComponent<NPCController>();
					Vector3 p1;
					// The NPC's initial location is used when it has one, otherwise the child's
					// own position; only x and z are compared.
					if (c != null && c.initialLocation != null) {
						p1 = c.initialLocation.transform.position;
					}
					else {
						p1 = g.transform.position;
					}
					float dx = p1.x - x.x;
					float dy = p1.z - x.z;
					float r = dx * dx + dy * dy;
					// dx² + dz² < 100: an NPC 6 units across and 7 units down gives 36 + 49 = 85,
					// which counts as a hit.
					if (r < mMinClickDistance) {
						mNearestNpc = g;
					}
				}
			}
			// The cursor shows button faces while an NPC is hovered and goes back to its default
			// faces otherwise.
			USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
			if (cursor != null) {
				if (mNearestNpc != null) {
					cursor.SetFaces(CursorManager.buttonOverFace, CursorManager.buttonClickFace);
				} else {
					cursor.ResetFaces();
				}
			}
		}
		return true;
	}
	
	// mouse click
	private bool OnMouseClick(KeyCode key, Vector2 pos)
	{
		// Relies on the NPC found by the last OnMouseMove, so a click picks whatever was hovered
		// when the cursor last moved.
		if (mNearestNpc != null) {
			// GetComponentInChildren also checks the object itself, so it matches both the root
			// and a nested controller.
			NPCController c = mNearestNpc.GetComponentInChildren<NPCController>();
			if (c != null) {
				USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
				if (cursor != null) {
					cursor.ResetFaces();
				}
				ZoneMapNPCCardHandler cardHandler = new ZoneMapNPCCardHandler();
				cardHandler.ShowCard(c.currentNpc);
			}
			// Returns false when an NPC was hovered, even if it had no controller, and true
			// otherwise.
			return false;
		}
		return true;
	}

	public bool InitLocation()
	{
		return Reset();
	}

	///////////////////////////////////////////////////////////////////////////
	// reset to initial zoom setting
	public bool Reset()
	{
		// Without a map object nothing can be measured, so the zoom is left as it is.
		if (mMapObject == null) {
			return false;
		}

		// Clearing this first makes the ZoomIn calls below re-centre on the player.
		mMapMoved = false;

		// maximum zoom out
		while (ZoomOut()) ;

		// maximum zoom in
		while (ZoomIn()) ;
		
		// enable movement from user
		ZoneMapUIManager.Instance.EnableMove(true);
		// Worked with the defaults (min 65, max 95, step 15, start 47.5) and no fit adjustment:
		// ZoomOut goes 62.5, 77.5, then 92.5 and returns false; ZoomIn then goes to 77.5, and 77.5
		// < 80 stops it, so Reset settles at 77.5, not at the minimum.
		return true;
	}

	/// <summary>
	/// update offset between 3d coordinates and screen coordinates
	/// </summary>
	private void UpdateLeftTopScreenTo3D()
	{
		// Projects screen pixel (0,0) into the world and takes the camera's offset from it.
		mLeftTopSceenTo3D = GetComponent<Camera>().transform.position - GetComponent<Camera>().ScreenToWorldPoint(new Vector2(0, 0));
	}

	/// <summary>
	/// scalable offsets
	/// </summary>
	/// <returns></returns>
	private float LeftOffset()
	{
		return LeftOffset(Vector2.zero);
	}
	private float LeftOffset(Vector2 delta)
	{
		// The map edges are taken to lie localScale × 50 world units from the map centre; delta
		// shifts the map before projecting, the reverse of moving the camera by delta.
		Vector3 x = new Vector3(mMapObject.transform.position.x + delta.x - mMapObject.transform.localScale.x * 50f, 0f, mMapObject.transform.position.z + delta.y);
		Vector2 s = GetComponent<Camera>().WorldToScreenPoint(x);
		return s.x;
	}
	
	private float RightOffset()
	{
		return RightOffset(Vector2.zero);
	}
	private float RightOffset(Vector2 delta)
	{
		Vector3 x = new Vector3(mMapObject.transform.position.x + delta.x + mMapObject.transform.localScale.x * 50f, 0f, mMapObject.transform.position.z + delta.y);
		Vector2 s = GetComponent<Camera>().WorldToScreenPoint(x);
		return s.x;
	}

	private float TopOffset()
	{
		return TopOffset(Vector2.zero);
	}

	private float TopOffset(Vector2 delta)
	{
		Vector3 x = new Vector3(mMapObject.transform.position.x + delta.x, 0f, mMapObject.transform.position.z + delta.y + mMapObject.transform.localScale.z * 50f);
		Vector2 s = GetComponent<Camera>().WorldToScreenPoint(x);
		// Subtracting from mScreenHeight measures from the top of the usable area, so Bottom − Top
		// is the map's on-screen height in pixels.
		return mScreenHeight - s.y;
	}
	private float BottomOffset()
	{
		return BottomOffset(Vector2.zero);
	}
	private float BottomOffset(Vector2 delta)
	{
		// Only delta.y shifts this point; the x offset does not affect a vertical screen position
		// anyway.
		Vector3 x = new Vector3(mMapObject.transform.position.x, 0f, mMapObject.transform.position.z + delta.y - mMapObject.transform.localScale.z * 50f);
		Vector2 s = GetComponent<Camera>().WorldToScreenPoint(x);
		return mScreenHeight - s.y;
	}

	/// <summary>
	/// zooming in by one step
	/// </summary>
	/// <returns>true if zoom was successful</returns>
	public bool ZoomIn()
	{
		// Returns false without any change at or below the minimum; Reset's loop relies on this to
		// end.
		if (GetComponent<Camera>().orthographicSize <= minZoomDistance) {
			return false;
		}
		
		// enable movement from user
		ZoneMapUIManager.Instance.EnableMove(true);

		// calculate pixel distance of player from the current center screen
		float dz = transform.position.z - PlayerController.Instance.gameObject.transform.position.z;
		Vector2 playerPos = GetComponent<Camera>().WorldToScreenPoint(new Vector3(PlayerController.Instance.gameObject.transform.position.x, 1f, transform.position.z + dz));
		
		// amount of zoom
		GetComponent<Camera>().orthographicSize -= mapZoomAmount;

		// determine zoom-in/out by the longer side
		float wLength = RightOffset() - LeftOffset();
		// Map extent in pixels after the new size; orthographic size is inversely proportional to
		// pixels per world unit.
		float hLength = BottomOffset() - TopOffset();
		
		// zoom checker flags
		mAdjustedZoomIn = false;
		mAdjustedZoomOut = false;

		// If the map no longer covers the usable area, the size is multiplied by the smaller
		// coverage ratio. For example, with 800 px of map over 1000 px of screen, the scale is 0.8
		// and size 80 becomes 64, which makes the map exactly 1000 px wide.
		if (wLength < mScreenWidth || hLength < mScreenHeight) {
			// undo zoom in
			float scale = Mathf.Min(wLength / mScreenWidth, hLength / mScreenHeight);
			GetComponent<Camera>().orthographicSize = scale * GetComponent<Camera>().orthographicSize;
			
			// raise adjustment flag
			mAdjustedZoomIn = true;
		}

		// update screen pos after new zoom factor
		UpdateMarkersLocation();

		// After a user move, ZoomIn keeps the current centre. It returns true only if one more
		// full step still stays at or above the minimum (min 65, step 15: 80 yes, 79 no).
		if (mMapMoved) {
			// update lefttop point offset
			UpdateLeftTopScreenTo3D();
			// keep central after zoom in
			return GetComponent<Camera>().orthographicSize >= minZoomDistance + mapZoomAmount;
		}
		
		// initiaze flag
		mAdditionalMove = false;

		// The player's z is reflected about the camera's z (2·camZ − playerZ) before projecting,
		// and the four branches below act on that screen point.
		dz = (transform.position.z - PlayerController.Instance.gameObject.transform.position.z);
		playerPos = GetComponent<Camera>().WorldToScreenPoint(new Vector3(PlayerController.Instance.gameObject.transform.position.x, 1f, transform.position.z + dz));
		// Each half-screen test moves the camera by lerp = clamp01(deltaTime × size), for example
		// 0.01 s × 62.5 = 0.625 of the way to the player. If the view edge then passes the map
		// edge, it moves back by the overshoot and marks an additional move.
		if (playerPos.x < mScreenWidth / 2) {
			// player is nearmost to left, move left
			float	lerp = Mathf.Clamp01(Time.deltaTime * GetComponent<Camera>().orthographicSize);
			// move camera closer to player
			// hide outside of deleted area
			Vector3 modifiedMapPositionNew;
			Vector3 modifiedMapPositionPast;
			if (true) {
				// The `if (true)` block always runs; the left and right branches lerp both x and z
				// toward the player, the top and bottom branches only z.
				modifiedMapPositionNew = new Vector3(PlayerController.Instance.gameObject.transform.position.x, transform.position.y, PlayerController.Instance.gameObject.transform.position.z);
				transform.position = Vector3.Lerp(transform.position, modifiedMapPositionNew, lerp);
				Vector3 modifiedCameraPos = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(0f, playerPos.y));
				// compare boundary
				modifiedMapPositionPast = new Vector3(mMapObject.transform.position.x - mMapObject.transform.localScale.x * 50f, 0f, mMapObject.transform.position.z );
				// Compares the world point at the left of the screen at the player's row with the
				// map's left edge.
				if (modifiedCameraPos.x < modifiedMapPositionPast.x) {
					// deletable, move back
					modifiedMapPositionNew = new Vector3(transform.position.x + (modifiedMapPositionPast.x - modifiedCameraPos.x), transform.position.y, transform.position.z);
					transform.position = Vector3.Lerp(transform.position, modifiedMapPositionNew, lerp);
					UpdateMarkersLocation();

					mAdditionalMove = true;
				}
			}
		}
		// A player exactly at mid-screen on an axis takes neither branch of that axis.
		if (playerPos.x > mScreenWidth / 2) {
			// player is nearmost to right, move right
			float	lerp = Mathf.Clamp01(Time.deltaTime * GetComponent<Camera>().orthographicSize);
			// move camera closer to player
			// hide outside of deleted area
			Vector3 modifiedMapPositionNew;
			Vector3 modifiedMapPositionPast;
			if (true) {
				modifiedMapPositionNew = new Vector3(PlayerController.Instance.gameObject.transform.position.x, transform.position.y, PlayerController.Instance.gameObject.transform.position.z);
				transform.position = Vector3.Lerp(transform.position, modifiedMapPositionNew, lerp);
				Vector3 modifiedCameraPos = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(mScreenWidth, playerPos.y));
				// compare boundary
				modifiedMapPositionPast = new Vector3(mMapObject.transform.position.x + mMapObject.transform.localScale.x * 50f, 0f, mMapObject.transform.position.z );
				if (modifiedCameraPos.x > modifiedMapPositionPast.x) {
					// deletable, move back
					modifiedMapPositionNew = new Vector3(transform.position.x - (modifiedCameraPos.x - modifiedMapPositionPast.x), transform.position.y, transform.position.z);
					transform.position = Vector3.Lerp(transform.position, modifiedMapPositionNew, lerp);
					UpdateMarkersLocation();

					mAdditionalMove = true;
				}
			}
		}
		// The vertical branches test the view's top or bottom row against the map's far or near z
		// edge in the same way.
		if (playerPos.y < mScreenHeight / 2) {
			// player is nearmost to bottom, move bottom
			float	lerp = Mathf.Clamp01(Time.deltaTime * GetComponent<Camera>().orthographicSize);
			// move camera closer to player
			Vector3 modifiedMapPositionNew;
			Vector3 modifiedMapPositionPast;
			if (true) {
				modifiedMapPositionNew = new Vector3(transform.position.x, transform.position.y, PlayerController.Instance.gameObject.transform.position.z);
				transform.position = Vector3.Lerp(transform.position, modifiedMapPositionNew, lerp);
				Vector3 modifiedCameraPos = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(playerPos.x, mScreenHeight));
				// compare boundary
				modifiedMapPositionPast = new Vector3(mMapObject.transform.position.x, 0f, mMapObject.transform.position.z + mMapObject.transform.localScale.z * 50f );
				if (modifiedCameraPos.z > modifiedMapPositionPast.z) {
					// deletable, move back
					modifiedMapPositionNew = new Vector3(transform.position.x, transform.position.y, transform.position.z - (modifiedCameraPos.z - modifiedMapPositionPast.z));
					transform.position = Vector3.Lerp(transform.position, modifiedMapPositionNew, lerp);
					UpdateMarkersLocation();

					mAdditionalMove = true;
				}
			}
		}
		if (playerPos.y > mScreenHeight / 2) {
			// player is nearmost to top, move top
			float	lerp = Mathf.Clamp01(Time.deltaTime * GetComponent<Camera>().orthographicSize);
			// move camera closer to player
			Vector3 modifiedMapPositionNew;
			Vector3 modifiedMapPositionPast;
			if (true) {
				modifiedMapPositionNew = new Vector3(transform.position.x, transform.position.y, PlayerController.Instance.gameObject.transform.position.z);
				transform.position = Vector3.Lerp(transform.position, modifiedMapPositionNew, lerp);
				Vector3 modifiedCameraPos = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(playerPos.x, 0));
				// compare boundary
				modifiedMapPositionPast = new Vector3(mMapObject.transform.position.x, 0f, mMapObject.transform.position.z - mMapObject.transform.localScale.z * 50f );
				if (modifiedCameraPos.z < modifiedMapPositionPast.z) {
					// deletable, move back
					modifiedMapPositionNew = new Vector3(transform.position.x, transform.position.y, transform.position.z + (modifiedMapPositionPast.z - modifiedCameraPos.z));
					transform.position = Vector3.Lerp(transform.position, modifiedMapPositionNew, lerp);
					UpdateMarkersLocation();

					mAdditionalMove = true;
				}
			}
		}
		
		// If no branch had to pull back from a map edge, the lerps above are replaced by a direct
		// jump over the player at height 10.
		if (mAdditionalMove) {
			// update lefttop point offset
			UpdateLeftTopScreenTo3D();

			// keep central after zoom in
			return GetComponent<Camera>().orthographicSize >= minZoomDistance + mapZoomAmount && !mAdjustedZoomIn;
		} else {
			// if not deletable, go back to initial position
			transform.position = new Vector3(PlayerController.Instance.gameObject.transform.position.x, 10f, PlayerController.Instance.gameObject.transform.position.z);
			// The return condition matches the other branch: another step must fit above the
			// minimum, and this one must not have been fit-adjusted.
			UpdateMarkersLocation();
			
			// update lefttop point offset
			UpdateLeftTopScreenTo3D();

			// keep central after zoom in
			return GetComponent<Camera>().orthographicSize >= minZoomDistance + mapZoomAmount && !mAdjustedZoomIn;
		}
	}
	
	/// <summary>
	/// zooming out by one step
	/// </summary>
	/// <returns>true if zoom was successful</returns>
	public bool ZoomOut()
	{
		// Mirrors ZoomIn's guard so Reset's zoom-out loop ends at the maximum.
		if (GetComponent<Camera>().orthographicSize >= maxZoomDistance) {
			return false;
		}

		// amount of zoom
		GetComponent<Camera>().orthographicSize += mapZoomAmount;

		// determine zoom-in/out by the longer side
		float wLength = RightOffset() - LeftOffset();
		// The same fit check as ZoomIn; if enlarging the view has made the map smaller than the
		// usable area, the size is scaled back down to fit.
		float hLength = BottomOffset() - TopOffset();

		// zoom checker flags
		mAdjustedZoomIn = false;
		mAdjustedZoomOut = false;
		
		// correct zoom out if outside screen
		if (wLength < mScreenWidth || hLength < mScreenHeight) {
			// undo zoom out
			float scale = Mathf.Min(wLength / mScreenWidth, hLength / mScreenHeight);
			// The min ratio picks whichever side is short; it is applied before the edge clamps
			// below so they measure the final view.
			GetComponent<Camera>().orthographicSize = scale * GetComponent<Camera>().orthographicSize;
			
			// raise adjustment flag
			mAdjustedZoomOut = true;
		}

		// new coordinates
		Vector3 modified1 = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(0f, 0f));
		Vector3 modified1MapPositionPast = new Vector3(mMapObject.transform.position.x - mMapObject.transform.localScale.x * 50f, 0f, mMapObject.transform.position.z);
		// The four checks push the camera back inside the map one edge at a time, each by exactly
		// the overshoot in world units, with no lerp.
		if (modified1.x < modified1MapPositionPast.x) {
			transform.position = new Vector3(transform.position.x + (modified1MapPositionPast.x - modified1.x), transform.position.y, transform.position.z);
		}
		// Right edge: the world point at pixel x = mScreenWidth is compared with the map's right
		// edge.
		Vector3 modified2 = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(mScreenWidth, 0f));
		Vector3 modified2MapPositionPast = new Vector3(mMapObject.transform.position.x + mMapObject.transform.localScale.x * 50f, 0f, mMapObject.transform.position.z);
		if (modified2.x > modified2MapPositionPast.x) {
			transform.position = new Vector3(transform.position.x - (modified2.x - modified2MapPositionPast.x), transform.position.y, transform.position.z);
		}
		// Pixel row mScreenHeight is checked against the map's upper z edge, and row 0 below
		// against its lower z edge.
		Vector3 modified3 = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(0f, mScreenHeight));
		Vector3 modified3MapPositionPast = new Vector3(mMapObject.transform.position.x, 0f, mMapObject.transform.position.z + mMapObject.transform.localScale.z * 50f);
		if (modified3.z > modified3MapPositionPast.z) {
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - (modified3.z - modified3MapPositionPast.z));
		}
		Vector3 modified4 = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(0f, 0f));
		Vector3 modified4MapPositionPast = new Vector3(mMapObject.transform.position.x, 0f, mMapObject.transform.position.z - mMapObject.transform.localScale.z * 50f);
		if (modified4.z < modified4MapPositionPast.z) {
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + (modified4MapPositionPast.z - modified4.z));
		}

		// update screen pos
		UpdateMarkersLocation();
		
		// update lefttop point offset
		UpdateLeftTopScreenTo3D();

		// True only if one more full step fits under the maximum (max 95, step 15: 80 yes, 80.5
		// no) and this step was not fit-adjusted.
		return GetComponent<Camera>().orthographicSize <= maxZoomDistance - mapZoomAmount && !mAdjustedZoomOut;
	}
	
	/// <summary>
	/// moving left
	/// </summary>
	private void MoveLeft(Vector2 delta, bool movedFlag)
	{
		// The camera moves only if the map's left edge, after the shift, would still be at or left
		// of the usable area's left bound; otherwise this direction is disabled in the UI.
		if (LeftOffset(-delta) <= mScreenXOffset) {
			MoveMap(delta, movedFlag);
			ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Right, true);
		} else {
			ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Left, false);
		}
	}

	/// <summary>
	/// moving right
	/// </summary>
	private void MoveRight(Vector2 delta, bool movedFlag)
	{
		// Moving right requires the map's right edge to stay at or beyond the usable area's right
		// bound; a successful move re-enables the opposite direction.
		if (RightOffset(-delta) >= mScreenWidth + mScreenXOffset) {
			MoveMap(delta, movedFlag);
			ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Left, true);
		} else {
			ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Right, false);
		}
	}

	/// <summary>
	/// moving top
	/// </summary>
	private void MoveTop(Vector2 delta, bool movedFlag)
	{
		// Top and bottom compare against mScreenYOffset the same way Left and Right compare
		// against mScreenXOffset.
		if (TopOffset(-delta) <= mScreenYOffset) {
			MoveMap(delta, movedFlag);
			ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Bottom, true);
		} else {
			ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Top, false);
		}
	}
	
	/// <summary>
	/// moving bottom
	/// </summary>
	private void MoveBottom(Vector2 delta, bool movedFlag)
	{
		// The bottom edge must stay at or past mScreenHeight + mScreenYOffset for the move to
		// happen.
		if (BottomOffset(-delta) >= mScreenHeight + mScreenYOffset) {
			MoveMap(delta, movedFlag);
			ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Top, true);
		} else {
			ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Bottom, false);
		}
	}

	/// <summary>
	/// move the map to direction delta
	/// </summary>
	/// <param name="delta"></param>
	private void MoveMap(Vector2 delta, bool movedFlag)
	{
		// The same frame-time lerp as in ZoomIn, so each call moves the camera by lerp × delta,
		// not the full delta.
		float lerp = Mathf.Clamp01(Time.deltaTime * GetComponent<Camera>().orthographicSize);
		Vector3 x = new Vector3(GetComponent<Camera>().transform.position.x + delta.x, GetComponent<Camera>().transform.position.y, GetComponent<Camera>().transform.position.z + delta.y);
		GetComponent<Camera>().transform.position = Vector3.Lerp(GetComponent<Camera>().transform.position, x, lerp);
		UpdateMarkersLocation();
		// Passing true stops later ZoomIn calls from re-centring on the player.
		mMapMoved = movedFlag;
	}

	///////////////////////////////////////////////////////////////////////////
	// update maps after camera changed
	public void UpdateMarkersLocation()
	{
		// update user marker
		mUserMarker.UpdateLocation();

		// update area icon
		mArrangeAreaIcons.Arrange();
	}
	
	///////////////////////////////////////////////////////////////////////////
	// continuous camera motion by UI activity
	private void Update()
	{
		// A resize or layout change resets the zoom and refreshes the UI zoom buttons, then ends
		// this frame's work.
		if (UpdateScreenParameters()) {
			Reset();
			ZoneMapUIManager.Instance.OnZoom(canZoomIn, canZoomOut);
			return;
		}
		// move if move command
		switch (ZoneMapUIManager.Instance.moveCommand) {
		case ZoneMapUIManager.MoveCommand.Left:
			// The horizontal step is the usable aspect ratio, so for 1600 × 900 px the camera aims
			// 1.78 units left per frame against 1 unit for vertical moves.
			MoveLeft(new Vector2(-(mScreenWidth / mScreenHeight), 0), true);
			break;
		case ZoneMapUIManager.MoveCommand.Right:
			MoveRight(new Vector2(mScreenWidth / mScreenHeight, 0), true);
			break;
		case ZoneMapUIManager.MoveCommand.Top:
			// Positive y is world +z; the helpers read it as the map moving the other way on
			// screen.
			MoveTop(new Vector2(0, 1), true);
			break;
		case ZoneMapUIManager.MoveCommand.Bottom:
			MoveBottom(new Vector2(0, -1), true);
			break;
		}
		
		// mouse wheel control
		if (Mouse.Instance.scroll < 0f) {
			// zoom out
			if (Time.time >= mZoomCurrentTime + mapZoomDelay) {
				// Wheel and UI zooms share mZoomCurrentTime, so with a positive delay at most one
				// zoom happens per frame.
				ZoomOut();
				mZoomCurrentTime = Time.time;

				ZoneMapUIManager.Instance.OnZoom(canZoomIn, canZoomOut);
			}
		} else if (Mouse.Instance.scroll > 0f) {
			// zoom in
			if (Time.time >= mZoomCurrentTime + mapZoomDelay) {
				ZoomIn();
				mZoomCurrentTime = Time.time;

				ZoneMapUIManager.Instance.OnZoom(canZoomIn, canZoomOut);
			}
		}
		
		// zoom if zoom command
		switch (ZoneMapUIManager.Instance.zoomCommand) {
		case ZoneMapUIManager.ZoomCommand.ZoomIn:
			// Holding the UI zoom command repeats a step every mapZoomDelay seconds, 0.03 s by
			// default.
			if (Time.time >= mZoomCurrentTime + mapZoomDelay) {
				ZoomIn();
				mZoomCurrentTime = Time.time;
				ZoneMapUIManager.Instance.OnZoom(canZoomIn, canZoomOut);
			}
			break;
		case ZoneMapUIManager.ZoomCommand.ZoomOut:
			if (Time.time >= mZoomCurrentTime + mapZoomDelay) {
				ZoomOut();
				mZoomCurrentTime = Time.time;
				ZoneMapUIManager.Instance.OnZoom(canZoomIn, canZoomOut);
			}
			break;
		}

		// blink user marker
		if (mUserMarker != null) {
			// Skipped until CreateMarkers has made the marker.
			mUserMarker.Blink();
		}
		
		// veil for mouse out of the screen
		if (IsCursorOutOfScreen()) {
			// Leaving the usable rectangle ends a drag, which also clears the UI flag through the
			// property.
			StartDragging = false;
		}

		// dragging control
		if (StartDragging) {
			// A drag with no world movement returns early and keeps the previous samples.
			Vector3 pos3d = GetComponent<Camera>().ScreenToWorldPoint(Mouse.Instance.position);
			Vector3 delta3D = pos3d - mDragPrevPos3d;
			if (delta3D.x == 0 && delta3D.z == 0) {
				return;
			}

			// reverse motion
			delta3D = new Vector3(-delta3D.x, 0, delta3D.z);
			
			// The allowance is judged on the screen delta, while the move itself uses the world
			// delta with x negated and z kept.
			bool actuallyMoving = DraggingAllowed(Mouse.Instance.position - mDragPrevPos);
			
			// move
			if (actuallyMoving) {
				// Any real drag counts as a user move and disables re-centring on zoom-in.
				transform.position += delta3D;
				mMapMoved = true;
			}
			
			// resample
			mDragPrevPos = Mouse.Instance.position;
			// Both samples are refreshed even when the move was refused, so a refused drag does
			// not build up.
			mDragPrevPos3d = GetComponent<Camera>().ScreenToWorldPoint(Mouse.Instance.position);
			
			// prohibit out-of-screen area
			if (!actuallyMoving) {
				return;
			}
			// Only the first exposed edge is handled each frame. For the left edge, the camera x
			// becomes the map's left edge + half view width − the world width of mScreenXOffset,
			// which puts that edge at pixel mScreenXOffset; the drag then stops and left moves are
			// disabled.
			if (LeftOffset() > mScreenXOffset) {
				// move to right
				Vector3 pos1 = GetComponent<Camera>().ScreenToWorldPoint(Vector2.zero);
				Vector3 pos2 = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(mScreenXOffset, 0));
				float deltaX = (pos2 - pos1).x - mLeftTopSceenTo3D.x;
				float x = mMapObject.transform.position.x - deltaX - mMapObject.transform.localScale.x * 50f;
				transform.position = new Vector3(x, transform.position.y, transform.position.z);
				ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Left, false);
				StartDragging = false;
			} else if (RightOffset() < mScreenWidth + mScreenXOffset) {
				// move to left
				Vector3 pos1 = GetComponent<Camera>().ScreenToWorldPoint(Vector2.zero);
				Vector3 pos2 = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(mScreenXOffset, 0));
				// The right-edge snap mirrors the left one with the signs reversed, then disables
				// right moves.
				float deltaX = (pos2 - pos1).x - mLeftTopSceenTo3D.x;
				float x = mMapObject.transform.position.x + deltaX + mMapObject.transform.localScale.x * 50f;
				transform.position = new Vector3(x, transform.position.y, transform.position.z);
				ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Right, false);
				StartDragging = false;
			} else if (TopOffset() > mScreenYOffset) {
				// move to bottom
				Vector3 pos1 = GetComponent<Camera>().ScreenToWorldPoint(Vector2.zero);
				Vector3 pos2 = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(0, mScreenYOffset));
				// The vertical snaps do the same along z, using the world height of mScreenYOffset
				// and the z half-extent from mLeftTopSceenTo3D.
				float deltaZ = (pos2 - pos1).z - mLeftTopSceenTo3D.z;
				float z = mMapObject.transform.position.z + deltaZ + mMapObject.transform.localScale.z * 50f;
				transform.position = new Vector3(transform.position.x, transform.position.y, z);
				ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Top, false);
				StartDragging = false;
			} else if (BottomOffset() < mScreenHeight + mScreenYOffset) {
				// move to top
				Vector3 pos1 = GetComponent<Camera>().ScreenToWorldPoint(Vector2.zero);
				Vector3 pos2 = GetComponent<Camera>().ScreenToWorldPoint(new Vector2(0, mScreenYOffset));
				float deltaZ = (pos2 - pos1).z - mLeftTopSceenTo3D.z;
				float z = mMapObject.transform.position.z - deltaZ - mMapObject.transform.localScale.z * 50f;
				transform.position = new Vector3(transform.position.x, transform.position.y, z);
				ZoneMapUIManager.Instance.EnableMove(ZoneMapUIManager.MoveCommand.Bottom, false);
				StartDragging = false;
			} else {
				// With no edge exposed, every move direction is enabled again.
				ZoneMapUIManager.Instance.EnableMove(true);
			}

			UpdateMarkersLocation();
		}
	}
	
	///////////////////////////////////////////////////////////////////////////
	// veil for mouse out of the screen
	private bool IsCursorOutOfScreen()
	{
		Vector2 pos = Mouse.Instance.position;
		// The bounds are the usable rectangle set by UpdateScreenParameters, not the full window.
		return (pos.x < mScreenXOffset || pos.y < mScreenYOffset || pos.x > mScreenWidth + mScreenXOffset || pos.y > mScreenHeight + mScreenYOffset);
	}
	
	///////////////////////////////////////////////////////////////////////////
	// veil in dragging action
	private bool DraggingAllowed(Vector2 delta)
	{
		// Each test blocks the drag when the screen delta points toward an already exposed edge; a
		// zero component counts both ways, so a purely vertical drag is refused while the left or
		// right edge is exposed.
		if (delta.x >= 0 && LeftOffset() > mScreenXOffset) {
			return false;
		}
		
		if (delta.x <= 0 && RightOffset() < mScreenWidth + mScreenXOffset) {
			return false;
		}
		
		if (delta.y >= 0 && TopOffset() > mScreenYOffset) {
			return false;
		}

		if (delta.y <= 0 && BottomOffset() < mScreenHeight + mScreenYOffset) {
			return false;
		}
		
		// Reached only when no exposed edge matches the drag direction.
		return true;
	}

	///////////////////////////////////////////////////////////////////////////
	// on disable
	public void OnDisable()
	{
		// hide user marker
		mUserMarker.visible = false;
		
		// mouse stop
		Mouse.Instance.RemoveOnButton(900);
		// The same three ids that OnEnable registered.
		Mouse.Instance.RemoveOnMove(901);
		Mouse.Instance.RemoveOnClick(902);

		// pass user instance to local world
		if (PlayerInstancesManager.Instance != null) {
			// Recalculates player instances as OnEnable does, but only when the manager still
			// exists.
			PlayerInstancesManager.Instance.CalculateByBin();
		}
	}
}
