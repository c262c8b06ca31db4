/*
 * Drives a builder camera that orbits a pivot point on the ground. Mouse drags and button calls
 * change the pivot (target), the view direction (mDir), the desired distance (dolly.y) and an
 * accumulated orbit angle, and DoUpdate turns that state into the transform each call. Panning
 * from a drag, from Pan, and edge-scrolling while a target object is dragged all go through
 * CalculatePan. It accepts a move while the starter room's position lies inside the ground area
 * seen by the camera, and otherwise only accepts moves that bring the pivot closer to the room.
 * After pivot or zoom changes, the Camera Nav pan buttons are refreshed by probing a tiny pan in
 * each direction through the same check, and the zoom buttons by comparing the current distance
 * with the dolly limits.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Cameras/Orbit")]
public class OrbitCamera : CameraScript
{
	#region Variables

	/// <summary>
	/// Orbit axis summed from every RotateAround call; DoUpdate rotates the camera about the pivot
	/// around it, and mOldRotateAxis holds the axis stored before the latest RotateAround call.
	/// </summary>
	private Vector3 mRotateAxis = Vector3.up;
	private Vector3 mOldRotateAxis = Vector3.up;
	
	/// <summary>
	/// Current camera-to-pivot distance, moved toward dolly.y in DoUpdate; mDir is the view
	/// direction and mPos the pivot the camera is placed behind.
	/// </summary>
	protected float mDolly;
	protected Vector3 mDir;	
	
	protected Vector3 mPos;
	public Vector3 target;

	/// <summary>
	/// lookAtTarget is created in Awake as an empty object whose position marks the pivot for the
	/// orbit; mCameraCalculator is a scratch object that CalculatePan rotates to sample view
	/// directions.
	/// </summary>
	private GameObject lookAtTarget;	
	private GameObject mCameraCalculator;
	private UIWidget camNav;
	
	/// <summary>
	/// x is the closest allowed distance, y the desired distance and z the farthest; Zoom keeps y
	/// within x..z, and Awake starts mDolly at x.
	/// </summary>
	public Vector3 dolly = new Vector3(20.0f, 30.0f, 60.0f);
	public float sensitivity = 1.0f;
	public float panSensitivity = 0.03f;
	public float rotateSensitivity = 0.25f;
	/// <summary>
	/// Allowed pitch in signed degrees, applied by Rotate after mapping 0..360 Euler values to
	/// -180..180.
	/// </summary>
	public Vector2 pitchRange = new Vector2(-60.0f, 60.0f);
	public float rotationSnapDegrees = 45;
	/// <summary>
	/// Goal orbit angle in degrees; mOldRotateAngle is the angle last applied, which DoUpdate moves
	/// toward the goal by at most 10 per call.
	/// </summary>
	private float mRotateAngle = 0;
	private float mOldRotateAngle = 0;
	/// <summary>
	/// Set by Reset so that DoUpdate refreshes the nav buttons once the pivot has reached the new
	/// target.
	/// </summary>
	private bool mReset = false;
	/// <summary>
	/// Tolerance on the dolly limits when RefreshZoomButton decides a zoom button is at its end.
	/// </summary>
	private float mOffset = 0.1f;

	/// <summary>
	/// While true, OnTargetMouseDrag does not edge-scroll; it is cleared the first time the cursor
	/// is outside every scroll band, so a target placed with the cursor already at an edge does not
	/// move the view.
	/// </summary>
	public bool initialMove = true;
	/// <summary>
	/// Fractions of the screen that form the edge-scroll bands; with a 1000-pixel width and 0.15, x
	/// below 150 or above 850 scrolls sideways.
	/// </summary>
	public float horizontalPortion = 0.15f;
	public float verticalPortion = 0.15f;
	public float translateSpeed = 0.5f;
	/// <summary>
	/// Position of the Dock widget, read once in Awake; its y sets the upper edge-scroll band.
	/// </summary>
	private Vector2 mDockPosition = Vector2.zero;
	#endregion
#region General
	void Awake()
	{
		lookAtTarget = new GameObject("_OrbitCamera Target");
		mDolly = dolly.x;
		mDir = transform.rotation * Vector3.forward;
		// The pivot starts dolly.x units along the camera's forward direction from its current
		// position.
		mPos = transform.position + mDir * mDolly;
		mDockPosition = UIManager.Instance.root.FindWidget("Dock").position;
		initialMove = true;
		RefreshPanButtons();
	}
	
	/// <summary>
	/// Intersects the line through R1 and R2 with the plane through P1, P2 and P3, and returns the
	/// hit as coordinates along the edges P2-P1 and P3-P1. Each point is projected onto those edges
	/// and their cross product, and the line is followed to where the cross-product component is
	/// zero. With the ground plane used by CalculatePan (P1 zero, edges right and forward) the
	/// result is world (x, z): R1 (0,10,0) and R2 (0,9,1) give V1 (0,0,-10), V2 (0,1,-9), mu -10
	/// and the result (0,10). The whole line is used, so hits behind R1 count too.
	/// </summary>
	private Vector2 VectorIntersectPlane(Vector3 P1, Vector3 P2, Vector3 P3, Vector3 R1, Vector3 R2) 
	{
		Vector3 A = P2 - P1;
		Vector3 B = P3 - P1;
		Vector3 C = Vector3.Cross(A, B);
		
		Vector3 V1 = new Vector3(Vector3.Dot(A, R1 - P1), Vector3.Dot(B, R1 - P1), Vector3.Dot(C, R1 - P1));
		Vector3 V2 = new Vector3(Vector3.Dot(A, R2 - P1), Vector3.Dot(B, R2 - P1), Vector3.Dot(C, R2 - P1));
		
		// A line parallel to the plane has no single hit, and (0,0) is returned in that case.
		if(V1.z == V2.z) {
			return Vector2.zero;
		}
		
		float mu = V1.z / (V2.z - V1.z);
		
		Vector3 I = V1 + (V1 - V2) * mu;
		return new Vector2(I.x, I.y);
	}
#endregion
#region Properties
	
	//-------------------------------------------------------------------------
	public Vector3 dir
	{
		get { return mDir; }
		set { mDir = value; }
	}
	
	#endregion
    #region Public Methods
    
	//-------------------------------------------------------------------------
	public void Reset(float rDolly, Vector3 rDir, Vector3 rTarget)
	{
	
		// Sets both the current and desired distance, so the change takes effect without easing;
		// dolly.x and dolly.z are left as they are.
		mDolly = dolly.y = rDolly;
		mDir = rDir;
		
		// While an OrbitCameraTarget is enabled, the current pivot is kept and rTarget is ignored.
		if (OrbitCameraTarget.mInstance != null)
		{
			mPos = target;
		}
		else
		{
			mPos = target = rTarget;
		}
	
		// Clearing both angle pairs means the next DoUpdate applies no orbit rotation.
		mOldRotateAxis = Vector3.up;
		mOldRotateAngle = 0.0f;
		
		mRotateAxis = Vector3.up;
		mRotateAngle = 0.0f;

		mReset = true;
		RefreshZoomButton();
	}
	
	//-------------------------------------------------------------------------
	public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		// Left-button drags pan by the scaled delta; right-button drags orbit around the vertical
		// axis, and positive horizontal movement gives a negative angle.
		if (dragging)
		{
			if (Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
			{
				Pan(delta * panSensitivity);
			}
			else if (Mouse.Instance.IsButtonDown(KeyCode.Mouse1))
			{
                RotateAround(Vector3.up, delta.x * -rotateSensitivity);
			}
		}
	}
	
	//-------------------------------------------------------------------------
	public Vector3 CalculatePan(Vector3 newPos, Vector3 previousTarget, bool dragMazePiece) 
	{
		
	    // The scratch object is created once and reused by every call, including the four probes
	    // in each RefreshPanButtons.
	    if(mCameraCalculator == null) {
			mCameraCalculator = new GameObject("TempCamera");
		}
		
		float fov = CameraManager.Instance.activeCamera.fov;
		
		//Bottom Left
		mCameraCalculator.transform.position = BuilderOptions.Instance.builderCamera.transform.position;
		// Four directions are sampled from the builder camera's position: tilted by fov/3 each way
		// about the right axis and turned by fov/1.5 each way about the up axis. The first starts
		// from the builder camera's rotation and the other three from the active camera's
		// rotation, and the angles are converted to radians for RotateAroundLocal.
		mCameraCalculator.transform.rotation = BuilderOptions.Instance.builderCamera.transform.rotation;
		mCameraCalculator.transform.RotateAroundLocal(mCameraCalculator.transform.right, (fov / 3f) * Mathf.Deg2Rad);
		Vector3 vectorBL = mCameraCalculator.transform.forward;
		
		//Top Left
		mCameraCalculator.transform.rotation = CameraManager.Instance.activeCamera.transform.rotation;
		mCameraCalculator.transform.RotateAroundLocal(mCameraCalculator.transform.right, (-fov / 3f) * Mathf.Deg2Rad);
		Vector3 vectorTL = mCameraCalculator.transform.forward;
		
		//Bottom Right
		mCameraCalculator.transform.rotation = CameraManager.Instance.activeCamera.transform.rotation;
		mCameraCalculator.transform.RotateAroundLocal(mCameraCalculator.transform.up, (fov / 1.5f) * Mathf.Deg2Rad);
		Vector3 vectorBR = mCameraCalculator.transform.forward;
		
		//Top Right
		mCameraCalculator.transform.rotation = CameraManager.Instance.activeCamera.transform.rotation;
		mCameraCalculator.transform.RotateAroundLocal(mCameraCalculator.transform.up, (-fov / 1.5f) * Mathf.Deg2Rad);	
		Vector3 vectorTR = mCameraCalculator.transform.forward;
		
		// Each sampled direction is cast to the ground plane y = 0, giving four (x, z) points.
		Vector2 blPos = VectorIntersectPlane(Vector3.zero, Vector3.right, Vector3.forward, mCameraCalculator.transform.position, mCameraCalculator.transform.position + vectorBL);
		Vector2 tlPos = VectorIntersectPlane(Vector3.zero, Vector3.right, Vector3.forward, mCameraCalculator.transform.position, mCameraCalculator.transform.position + vectorTL);
		Vector2 brPos = VectorIntersectPlane(Vector3.zero, Vector3.right, Vector3.forward, mCameraCalculator.transform.position, mCameraCalculator.transform.position + vectorBR);
		Vector2 trPos = VectorIntersectPlane(Vector3.zero, Vector3.right, Vector3.forward, mCameraCalculator.transform.position, mCameraCalculator.transform.position + vectorTR);
		
		//Calculate Min/Max X/Z position for constant pan zone
		float minZ = blPos.y;
		if(minZ > tlPos.y) { minZ = tlPos.y; }
		if(minZ > trPos.y) { minZ = trPos.y; }
		if(minZ > brPos.y) { minZ = brPos.y; }
		
		float maxZ = blPos.y;
		if(maxZ < tlPos.y) { maxZ = tlPos.y; }
		if(maxZ < trPos.y) { maxZ = trPos.y; }
		if(maxZ < brPos.y) { maxZ = brPos.y; }
		
		float minX = blPos.x;
		if(minX > tlPos.x) { minX = tlPos.x; }
		if(minX > trPos.x) { minX = trPos.x; }
		if(minX > brPos.x) { minX = brPos.x; }
		
		float maxX = blPos.x;
		if(maxX < tlPos.x) { maxX = tlPos.x; }
		if(maxX < trPos.x) { maxX = trPos.x; }
		if(maxX < brPos.x) { maxX = brPos.x; }
		
		float backZ = Mathf.NegativeInfinity;
		float backMinX = Mathf.Infinity;
		float backMinZ = Mathf.Infinity;
		float backMaxX = Mathf.NegativeInfinity;
		// Axis-aligned box around the four ground points, as (x, z); it comes from the camera's
		// current pose, so the same box is used whatever newPos is.
		Rect checkRect = new Rect(minX, minZ, Mathf.Abs(minX - maxX), Mathf.Abs(minZ - maxZ));
		Vector2 handlerPos;
		Vector3 finalPos = Vector3.zero;
		
		// The move is accepted outright when the starter room's (x, z) lies inside that box.
		handlerPos = new Vector2(BuilderOptions.starterRoom.transform.position.x, BuilderOptions.starterRoom.transform.position.z);
		if(checkRect.Contains(handlerPos)) 
		{
			finalPos = newPos;
		}
		Vector3 roomPos = BuilderOptions.starterRoom.transform.position;
		
		// With only one room position, these four values become the room's x and z.
		if(backZ < roomPos.z) { backZ = roomPos.z; }
		if(backMinX > roomPos.x) { backMinX = roomPos.x; }
		if(backMinZ > roomPos.z) { backMinZ = roomPos.z; }
		if(backMaxX < roomPos.x) { backMaxX = roomPos.x; }
		
		// A newPos of exactly (0,0,0) is treated as not accepted and falls through to the distance
		// test.
		if(finalPos != Vector3.zero) 
		{
		    return finalPos;
		}
		
		// With the values above, this is the room's (x, 0, z); for a room at (4, 1, -2) it is (4,
		// 0, -2), since both width terms are zero.
		Vector3 closestPos = (new Vector3((backMinX + (Mathf.Abs(backMinX - backMaxX) / 2)), 0, (backMinZ + (Mathf.Abs(backMinZ - backZ) / 2))));
		// Outside the view, a move is kept only if it brings the pivot strictly closer to the
		// room; otherwise the previous target is returned unchanged, which RefreshPanButtons reads
		// as a blocked direction.
		if (Vector3.Distance(newPos, closestPos) < Vector3.Distance(previousTarget, closestPos))
		{
			return newPos;
		}
		return previousTarget;
	}
	
	//-------------------------------------------------------------------------
	public void Pan(Vector2 delta)
	{
		Vector3 newPos = target;
		
		// Horizontal delta moves against the camera's right axis, so a positive x delta moves the
		// pivot left.
		newPos += transform.rotation * Vector3.right * -delta.x;
		
		if (delta.y != 0.0f)
		{
			// Forward is flattened onto the ground so that vertical drags never change height;
			// when the camera looks straight down, the flattened vector becomes zero after
			// Normalize and vertical panning does nothing.
			Vector3 v = transform.rotation * Vector3.forward;
			v.y = 0.0f;
			v.Normalize();
			
			newPos += v * delta.y;
		}
		
		// CalculatePan either accepts the proposed pivot or returns the old one.
		target = CalculatePan(newPos, target, false);
		
		RefreshPanButtons();
	}
	
	//-------------------------------------------------------------------------
	public void Rotate(Vector2 delta)
	{
		// A look rotation toward (dx, dy, 35) is a small turn that grows with delta; composing it
		// after LookRotation(mDir) applies it in mDir's own frame.
		Vector3 v = new Vector3(delta.x * 0.1f * sensitivity, -delta.y * 0.1f * sensitivity, 35.0f);
		
		Quaternion q0 = Quaternion.LookRotation(v);
		Quaternion q1 = Quaternion.LookRotation(mDir);
		
		mDir = (q1 * q0) * Vector3.forward;
		
        Vector3 euler = Quaternion.LookRotation(mDir).eulerAngles;
		
        // Euler x comes back in 0..360; values above 180 are made negative before clamping, so 350
        // becomes -10 and stays, while 290 becomes -70 and is clamped to -60 with the default
        // range.
        euler.x = Mathf.Clamp((euler.x > 180.0f) ? euler.x - 360.0f : euler.x, pitchRange.x, pitchRange.y);
		
        mDir = Quaternion.Euler(euler) * Vector3.forward;
	}
	
	//-------------------------------------------------------------------------
	public void RotateAround(Vector3 axis, float angle)
	{				
        // The applied angle is first set to the previous goal and then the new amount is added, so
        // the easing in DoUpdate starts from the last goal rather than from a partly eased angle.
        mOldRotateAngle = mRotateAngle;
        mOldRotateAxis = mRotateAxis;
		
		// The axis is summed rather than replaced; every call in this class passes Vector3.up, so
		// it stays vertical and only grows in length.
		mRotateAxis += axis;
		mRotateAngle += angle;
	}
	
	//-------------------------------------------------------------------------
	public void RotateSnap()
	{
		// C# % keeps the sign of mRotateAngle, so the remainder lies between -snap and snap.
		float angle = mRotateAngle % rotationSnapDegrees;
		
		// Both branches turn upward to the next multiple: 100 with 45 gives 10 and adds 35 to
		// reach 135, and -100 gives -10 and adds 10 to reach -90. An angle already on a multiple,
		// such as 90, steps a whole 45 to 135.
		if (!Mathf.Approximately(angle, 0.0f))
		{
			if (angle > 0.0f)
			{
				RotateAround(Vector3.up, rotationSnapDegrees - angle);
			}
			else
			{
				RotateAround(Vector3.up, -angle);
			}
		}
		else
		{
			RotateAround(Vector3.up, rotationSnapDegrees);
		}
	}
	
	//-------------------------------------------------------------------------
	public override void OnMouseScroll(float delta)
	{
		Zoom(delta);
	}
	
	//-------------------------------------------------------------------------
	public void Zoom(float delta)
	{
		// A positive delta shortens the distance by five units per step; with the default dolly
		// (20, 30, 60), a delta of 3 gives 15, which is clamped to 20.
		dolly.y = Mathf.Clamp(dolly.y - (delta * 5f), dolly.x, dolly.z);
		RefreshZoomButton();
		RefreshPanButtons();
	}
	
	//-------------------------------------------------------------------------
	public void OnTargetMouseDrag(Vector2 mousePos)
	{
		Vector3 forward;
		// Edge directions come from the controller camera's forward vector, not from this camera's
		// transform.
		if(CameraController.Instance != null && CameraController.Instance.GetComponent<Camera>() != null)
            forward = CameraController.Instance.GetComponent<Camera>().transform.forward;
		else
		{
		    Debug.LogError("CameraController is missing or its camera is missing.");
			return;
		}
		Vector3 v0 = Vector3.zero;
		//To make sure cursor does not go farther than place mode bounds, offset by padding.
		if (mousePos.y < UIManager.Instance.centerFrameRec.height * verticalPortion + UIManager.Instance.padding.y) 
		{
			// Forward is flattened but not renormalized, so edge-scroll speed shrinks as the
			// camera pitches down; the lower band is measured from the center frame's height and
			// the upper one from the Dock's y.
			v0 += new Vector3(forward.x,0.0f,forward.z) * translateSpeed;
		}
		else if (mousePos.y > mDockPosition.y * (1.0f - verticalPortion) + UIManager.Instance.padding.y) 
		{
			v0 += new Vector3(forward.x,0.0f,forward.z) * -translateSpeed;
		}
		if (mousePos.x < Screen.width * horizontalPortion) 
		{
			// (forward.z, 0, -forward.x) is the horizontal right of that forward, so forward
			// (0,0,1) gives (1,0,0); the left band moves the pivot left and the right band right.
			// Bands on both axes add, so corners scroll diagonally.
			v0 += new Vector3(forward.z,0.0f,-forward.x) * -translateSpeed;
		}
		else if (mousePos.x > Screen.width * (1.0f - horizontalPortion))
		{
			v0 += new Vector3(forward.z,0.0f,-forward.x) * translateSpeed;
		}
		
		//Don't move if not previously moving and still on load.
		if (initialMove && v0.magnitude == 0) 
		{
			initialMove = false;
		}
		if (initialMove == true) 
		{
			return;
		}
		
		// Edge-scroll moves go through the same view check as drags and Pan.
		target = CalculatePan(target + v0, target, true);
			
		RefreshPanButtons();
	}
	
	#endregion
    #region Camera Methods
    //-------------------------------------------------------------------------
	public override void DoUpdate()
	{	
		// With t fixed at 1, both Lerps jump straight to their goals, so the pivot and distance
		// change without easing.
		float t = 1f;
		mPos = Vector3.Lerp(mPos, target, t);
		mDolly = Mathf.Lerp(mDolly, dolly.y, t);
		
		transform.RotateAround(lookAtTarget.transform.position, mOldRotateAxis, -mOldRotateAngle);
		
		// The pivot object follows mPos, so the orbit below turns the camera around the current
		// pivot.
		lookAtTarget.transform.position = mPos;
		
		Transform trans = transform;
		// The camera sits mDolly units behind the pivot along mDir, looking along mDir; this
		// overwrites the whole transform on every call, so the orbit angle is reapplied in full
		// below.
		trans.position = mPos - (mDir * mDolly);	
        trans.rotation = Quaternion.LookRotation(mDir);		
		
		// The applied orbit angle moves at most 10 degrees per call toward the goal, so going from
		// 0 to 45 takes five calls: 10, 20, 30, 40, 45.
		mOldRotateAngle = Mathf.MoveTowards(mOldRotateAngle, mRotateAngle, t * 10.0f);
		
		transform.RotateAround(lookAtTarget.transform.position, mRotateAxis, mOldRotateAngle);
		
		// Because t is 1, mPos equals target on the first update after Reset, so the buttons
		// refresh then.
		if(mReset && (mPos == target)) 
		{
			mReset = false;
			RefreshPanButtons();
			RefreshZoomButton();
		}
	}
    #endregion
    #region Camera Nav Buttons
    /// <summary>
    /// Probes a 0.01-unit pan in each of the four directions through CalculatePan. When the result
    /// is the unchanged target, the button is reset with ResetAndSetState; otherwise it is enabled
    /// with its highlighted and pressed states cleared. The Camera Nav widget is looked up lazily
    /// and cached, and nothing happens while it cannot be found.
    /// </summary>
    private void RefreshPanButtons() 
    {
		if(camNav == null) {
			camNav = UIManager.Instance.root.FindWidget("Camera Nav");
		}
		if(camNav != null) 
		{
			//Right Button
			Vector3 newPos = target;
			newPos += transform.rotation * Vector3.right * 0.01f;
			if(CalculatePan(newPos, target, false) == target) 
			{
				UiTweenButton rightButton = camNav.FindWidget("Move Right") as UiTweenButton;
				if(rightButton != null) 
				{
					rightButton.ResetAndSetState(1u, false);
				}
			}
			else
			{
				UiTweenButton rightButton = camNav.FindWidget("Move Right") as UiTweenButton;
				if(rightButton != null) 
				{
					rightButton.SetState(UIButton.State.Highlighted, false);
					rightButton.SetState(UIButton.State.Enabled, true);
					rightButton.SetState(UIButton.State.Pressed, false);
				}
			}	

			//Left Button
			newPos = target;
			newPos += transform.rotation * Vector3.right * -0.01f;
			if(CalculatePan(newPos, target, false) == target) 
			{
				UiTweenButton leftButton = camNav.FindWidget("Move Left") as UiTweenButton;
				if(leftButton != null) 
				{
					leftButton.ResetAndSetState(1u, false);
				}
			}
			else
			{
				UiTweenButton leftButton = camNav.FindWidget("Move Left") as UiTweenButton;
				if(leftButton != null) 
				{
					leftButton.SetState(UIButton.State.Highlighted, false);
					leftButton.SetState(UIButton.State.Enabled, true);
					leftButton.SetState(UIButton.State.Pressed, false);
				}
			}	
			
			//Up Button
			newPos = target;
			// Up and down use the same flattened forward as Pan, so the probes match real panning.
			Vector3 v = transform.rotation * Vector3.forward;
			v.y = 0.0f;
			v.Normalize();
			newPos += v * 0.01f;
			if(CalculatePan(newPos, target, false) == target) 
			{
				UiTweenButton upButton = camNav.FindWidget("Move Up") as UiTweenButton;
				if(upButton != null) 
				{
					upButton.ResetAndSetState(1u, false);
				}
			}
			else
			{
				UiTweenButton upButton = camNav.FindWidget("Move Up") as UiTweenButton;
				if(upButton != null) 
				{
					upButton.SetState(UIButton.State.Highlighted, false);
					upButton.SetState(UIButton.State.Enabled, true);
					upButton.SetState(UIButton.State.Pressed, false);
				}
			}	
			
			//Down Button
			newPos = target;
			v = transform.rotation * Vector3.forward;
			v.y = 0.0f;
			v.Normalize();
			newPos += v * -0.01f;
			if(CalculatePan(newPos, target, false) == target) 
			{
				UiTweenButton downButton = camNav.FindWidget("Move Down") as UiTweenButton;
				if(downButton != null) 
				{
					downButton.ResetAndSetState(1u, false);
				}
			}
			else
			{
				UiTweenButton downButton = camNav.FindWidget("Move Down") as UiTweenButton;
				if(downButton != null) 
				{
					downButton.SetState(UIButton.State.Highlighted, false);
					downButton.SetState(UIButton.State.Enabled, true);
					downButton.SetState(UIButton.State.Pressed, false);
				}
			}	
		}
    }
    
    /// <summary>
    /// Enables both zoom buttons, then disables zoom in when the current distance mDolly is within
    /// mOffset of dolly.x, or else zoom out when it is within mOffset of dolly.z. With dolly.x at
    /// 20, any mDolly up to 20.1 counts as fully zoomed in, and at most one button is disabled per
    /// call.
    /// </summary>
    private void RefreshZoomButton() 
    {
		if(camNav == null) {
			camNav = UIManager.Instance.root.FindWidget("Camera Nav");
		}
		if(camNav != null) {
			UIButton zoomIn = camNav.FindWidget("Zoom In") as UIButton;
			UIButton zoomOut = camNav.FindWidget("Zoom Out") as UIButton;
			zoomIn.SetState(UIButton.State.Enabled, true);
			zoomOut.SetState(UIButton.State.Enabled, true);
			zoomIn.SetState(UIButton.State.Pressed, false);
			zoomOut.SetState(UIButton.State.Pressed, false);
			
			if(zoomIn != null && mDolly <= (dolly.x + mOffset)) 
			{
				zoomIn.SetState(UIButton.State.Enabled, false);
			}
			else if(zoomOut != null && mDolly >= (dolly.z - mOffset)) 
			{
				zoomOut.SetState(UIButton.State.Enabled, false);
			}
		}
    }
    #endregion
}
