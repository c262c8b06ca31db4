/*
 * Drives an orbiting edit camera that circles a target point (mPos) at a distance (mDolly) along a
 * view direction (mDir). Input sets target values (finalPos, finalDolly, mRotateAngle), and
 * DoUpdate eases toward them each frame before placing the transform at mPos - mDir * mDolly.
 * Initialize or InitializeFromPlayerCamera must run first to store the reset values; Reset then
 * snaps or eases back to them. Panning and edge scrolling go through CalculatePan, which projects
 * the view onto the ground plane and rejects moves that would drift away from the maze pieces'
 * colliders. The same check sets the enabled state of the on-screen move buttons, and DoUpdate
 * also lifts the camera off the ground and hides parts of the selected piece that face away.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/Cameras/Decoration")]
public class DecorationCamera : CameraScript
{
	/// <summary>
	/// Least height, in world units, the camera may sit above a ground hit in DoUpdate before it is
	/// pitched up.
	/// </summary>
	private float minDistance = 0.7f;
	public float dollyMinDistance = 2.4f;
	public float dollyMaxDistance = 25.0f;
	public float dollyMinPitchAngle = 15.0f;
	public float dollyMaxPitchAngle = 80.0f;
	/// <summary>
	/// Position of the active moved object at the last edge-scroll check, so ScreenCheck runs only
	/// after the object has moved again.
	/// </summary>
	private Vector3 movingPos = Vector3.zero;
	
	private const float MAX_TILT_ANGLE = 40f;
	/// <summary>
	/// Current orbit state used to place the transform; DoUpdate moves mDolly and mPos toward the
	/// final values below.
	/// </summary>
	private float mDolly;
	private Vector3 mDir;
	private Vector3 mPos;

	/// <summary>
	/// Targets set by Pan, Zoom, ScreenCheck and Reset.
	/// </summary>
	private float finalDolly;
	private Vector3 finalDir;
	private Vector3 finalPos;
	
	/// <summary>
	/// Values Reset returns to, stored by either initializer.
	/// </summary>
	private float mOriginalDolly;
	private Vector3 mOriginalDir;
	private Vector3 mOriginalPos;
	private Vector3 lookAtTarget;
	public float currentPitch;
	private UIWidget camNav;
	/// <summary>
	/// mRotateAngle is the requested yaw around mRotateAxis in degrees and mOldRotateAngle the yaw
	/// already applied; DoUpdate turns the camera by the step between them.
	/// </summary>
	private float mRotateAngle;
	private float mOldRotateAngle;
	private Vector3 mRotateAxis = Vector3.up;
	private float mOriginalAngle;
	/// <summary>
	/// When true, DoUpdate eases at a Time.deltaTime-based speed; when false, it moves in steps of
	/// 10 units per frame.
	/// </summary>
	private bool mSnapRotate;
	private bool mInitialToggle;
	/// <summary>
	/// mInitialization and mIsReset make DoUpdate refresh the buttons once the target has arrived.
	/// </summary>
	private bool mInitialization = true;
	private bool mIsReset;
	private Vector2 mMousePos;
	private GameObject mCameraCalculator;

    public float panSensitivity = .03f;
    public float rotateSensitivity = .2f;
    public float rotationSnapDegrees = 45f;
    public float horizontalPortion = .15f;
    public float verticalPortion = .15f;
    public bool isDraggedFromDock = false;
    public bool isMovingCamera = false;
	
    public float rotateAngle
    {
        get { return mRotateAngle; }
    }

    public float dolly
    {
        get { return mDolly; }
    }

    public void OnEnable()
    {
        range = new Vector3(0.1f, 54f, 52f);
    }

    /// <summary>
    /// Takes over from the player camera. It starts at that camera's position and aims at a point 2
    /// units beyond the player, along the horizontal direction from camera to player. The clamped
    /// distance becomes the dolly: a distance of 30 becomes 25 with the default range. Needs a
    /// PlayerControllerCamera in the scene and PlayerController.Instance.
    /// </summary>
    public void InitializeFromPlayerCamera()
    {
        camNav = null;
        PlayerControllerCamera playerCamera = FindObjectOfType(typeof(PlayerControllerCamera)) as PlayerControllerCamera;

        Camera player = Camera.main;
        transform.position = playerCamera.gameObject.transform.position;
        lookAtTarget = PlayerController.Instance.position;

        Vector3 forward = lookAtTarget - player.transform.position;
        forward.y = 0; forward.Normalize();

        //Pull away from the character slightly so you aren't looking at their face
        lookAtTarget = lookAtTarget + forward * 2;
        Vector3 targetPos = PlayerController.Instance.position + forward * 2;
        targetPos.y += (PlayerController.Instance.bounds.y * playerCamera.focusHeight);
        // The reset direction points from the camera to the shifted target, so the stored orbit
        // reproduces the current view.
        mOriginalDir = (lookAtTarget - transform.position).normalized;

        transform.LookAt(lookAtTarget);
        mOriginalPos = lookAtTarget;

        // Copy current orbital camera distance
        mOriginalDolly = Vector3.Distance(lookAtTarget, transform.position);
        mOriginalDolly = Mathf.Clamp(mOriginalDolly, dollyMinDistance, dollyMaxDistance);
        RefreshZoomButton();
        // Reset(false) copies the original values into both current and final state, so the camera
        // jumps there without easing.
        Reset(false);

        Vector3 flat = mOriginalDir;
        flat.y = 0;
        // Pitch is the unsigned angle between the direction and its horizontal projection; a
        // direction of (0, -0.5, 0.866) gives 30 degrees.
        mOriginalAngle = Vector3.Angle(mOriginalDir, flat);
        currentPitch = mOriginalAngle;
        mInitialToggle = false;
        mInitialization = true;
    }

    /// <summary>
    /// Sets the reset view and limits explicitly: dollyRange and pitchRange are (min, max) pairs,
    /// and the sensitivities scale Pan and mouse rotation.
    /// </summary>
    public void Initialize(float dolly, Vector3 dir, Vector3 targetPos, Vector2 dollyRange, Vector2 pitchRange, float inPanSensitivity, float inRotateSensitivity)
    {
        mOriginalDolly = dolly;
        mOriginalDir = dir;
        mOriginalPos = targetPos;
        dollyMinDistance = dollyRange.x;
        dollyMaxDistance = dollyRange.y;
        dollyMinPitchAngle = pitchRange.x;
        dollyMaxPitchAngle = pitchRange.y;
        panSensitivity = inPanSensitivity;
        rotateSensitivity = inRotateSensitivity;
        RefreshZoomButton();
		
        Reset(false);

        Vector3 flat = mOriginalDir;
        flat.y = 0;
		
        mOriginalAngle = Vector3.Angle(mOriginalDir, flat);
        currentPitch = mOriginalAngle;
        mInitialization = true;
    }

    /// <summary>
    /// Reset this camera to its initial state.
    /// </summary>
    public void Reset(bool smoothChange)
    {
        finalDolly = mOriginalDolly;
        finalDir = mOriginalDir;
        finalPos = mOriginalPos;

        // With smoothChange, only the final targets are set and DoUpdate eases position and
        // distance toward them; mDir keeps its current value in that case.
        if (!smoothChange)
        {
            mDolly = finalDolly;
            mDir = finalDir;
            mPos = finalPos;
        }
        
        // Positioning is skipped while no direction is set, as LookRotation needs a nonzero
        // vector.
        if (mDir != Vector3.zero)
        {
            transform.position = mPos - mDir * mDolly;
            transform.rotation = Quaternion.LookRotation(mDir);
        }

        currentPitch = mOriginalAngle;
        mRotateAxis = Vector3.up;
        // Clearing both yaw angles leaves DoUpdate nothing to rotate.
        mRotateAngle = mOldRotateAngle = 0f;

        RefreshZoomButton();
        mIsReset = true;
    }

    /// <summary>
    /// Intersects the line through R1 and R2 with the plane through P1, P2 and P3, and returns the
    /// hit in plane coordinates. Points are expressed by their dot products with the two edge
    /// vectors and the normal, and the line is followed to where the normal component is zero. With
    /// P1 at the origin and the unit vectors right and forward as edges, the result is the (world
    /// x, world z) of the ground hit. A line parallel to the plane returns Vector2.zero.
    /// </summary>
    Vector2 VectorIntersectPlane(Vector3 P1, Vector3 P2, Vector3 P3, Vector3 R1, Vector3 R2)
    {
        Vector3 p12 = P2 - P1;
        Vector3 p13 = P3 - P1;
        Vector3 normal = Vector3.Cross(p12, p13);

        Vector3 r1D = new Vector3(
        Vector3.Dot(p12, R1 - P1),
        Vector3.Dot(p13, R1 - P1),
        Vector3.Dot(normal, R1 - P1));

        Vector3 r2D = new Vector3(
        Vector3.Dot(p12, R2 - P1),
        Vector3.Dot(p13, R2 - P1),
        Vector3.Dot(normal, R2 - P1));

        if (r1D.z == r2D.z)
            return Vector2.zero;

        // u is the negated line parameter, so r1D + (r1D - r2D) * u lands where z is zero: z
        // values 10 and 8 give u = -5 and the point r1D + (r2D - r1D) * 5.
        float u = r1D.z / (r2D.z - r1D.z);
        Vector3 intR = r1D + (r1D - r2D) * u;

        return new Vector2(intR.x, intR.y);
    }

    /// <summary>
    /// Decides whether the orbit target may move to newPos, returning newPos if allowed and
    /// previousTarget otherwise. It compares the ground rectangle seen by a helper copy of the
    /// editor camera with the x/z bounds of the player area, or of every active BuilderPiece.
    /// </summary>
    public Vector3 CalculatePan(Vector3 newPos, Vector3 previousTarget, bool dragMazePiece)
    {
        Quaternion originalCameraQ = CameraManager.Instance.activeCamera.transform.rotation;
        // The helper object is created once and reused on later calls.
        if (mCameraCalculator == null)
        {
            mCameraCalculator = new GameObject("TempCamera");
        }

        float fov = CameraManager.Instance.activeCamera.fov;

        mCameraCalculator.transform.position = BuilderOptions.Instance.editorCamera.transform.position;
        mCameraCalculator.transform.rotation = BuilderOptions.Instance.editorCamera.transform.rotation;

        Vector3 euler = mCameraCalculator.transform.rotation.eulerAngles;
        // A camera flatter than 40 degrees of pitch is tilted down to 40 so the sample rays meet
        // the ground; a pitch of 25 is rotated a further 15 degrees. The tilted rotation then
        // becomes the one each sample resets to.
        if (euler.x < MAX_TILT_ANGLE)
        {
            mCameraCalculator.transform.RotateAroundLocal(mCameraCalculator.transform.right, (MAX_TILT_ANGLE - euler.x) * Mathf.Deg2Rad);
            Quaternion q = mCameraCalculator.transform.rotation;
            originalCameraQ = new Quaternion(q.x, q.y, q.z, q.w);
        }

        // Upper Left Corner
        mCameraCalculator.transform.RotateAroundLocal(mCameraCalculator.transform.right, fov / 2.5f * Mathf.Deg2Rad);
        // Four sample directions are taken by tilting the helper about its local right axis by
        // plus and minus fov/2.5 and turning it about its local up axis by plus and minus fov/1.5.
        // RotateAroundLocal takes these in radians, and the rotation is restored between samples.
        Vector3 topLeft = mCameraCalculator.transform.forward;
        mCameraCalculator.transform.rotation = originalCameraQ;

        // Upper Right
        mCameraCalculator.transform.RotateAroundLocal(mCameraCalculator.transform.right, -fov / 2.5f * Mathf.Deg2Rad);
        Vector3 topRight = mCameraCalculator.transform.forward;
        mCameraCalculator.transform.rotation = originalCameraQ;

        // Lower Left Corner
        mCameraCalculator.transform.RotateAroundLocal(mCameraCalculator.transform.up, fov / 1.5f * Mathf.Deg2Rad);
        Vector3 bottomLeft = mCameraCalculator.transform.forward;
        mCameraCalculator.transform.rotation = originalCameraQ;

        // Lower Right
        mCameraCalculator.transform.RotateAroundLocal(mCameraCalculator.transform.up, -fov / 1.5f * Mathf.Deg2Rad);
        Vector3 bottomRight = mCameraCalculator.transform.forward;

        // Intersect with plane, result is 2D mapped to plane from 3D space
        Vector2 top = VectorIntersectPlane(Vector3.zero, Vector3.right, Vector3.forward, mCameraCalculator.transform.position, mCameraCalculator.transform.position + topLeft);
        Vector2 left = VectorIntersectPlane(Vector3.zero, Vector3.right, Vector3.forward, mCameraCalculator.transform.position, mCameraCalculator.transform.position + bottomLeft);
        Vector2 bottom = VectorIntersectPlane(Vector3.zero, Vector3.right, Vector3.forward, mCameraCalculator.transform.position, mCameraCalculator.transform.position + bottomRight);
        Vector2 right = VectorIntersectPlane(Vector3.zero, Vector3.right, Vector3.forward, mCameraCalculator.transform.position, mCameraCalculator.transform.position + topRight);

        // xMax and xMin take the smallest and largest z of the four hits, and yMin and yMax the
        // smallest and largest x, so r spans the seen ground in world x and z.
        float xMax = top.y;
        if (xMax > left.y) xMax = left.y;
        if (xMax > right.y) xMax = right.y;
        if (xMax > bottom.y) xMax = bottom.y;
        
        float xMin = top.y;
        if (xMin < left.y) xMin = left.y;
        if (xMin < right.y) xMin = right.y;
        if (xMin < bottom.y) xMin = bottom.y;

        float yMin = top.x;
        if (yMin > left.x) yMin = left.x;
        if (yMin > right.x) yMin = right.x;
        if (yMin > bottom.x) yMin = bottom.x;

        float yMax = top.x;
        if (yMax < left.x) yMax = left.x;
        if (yMax < right.x) yMax = right.x;
        if (yMax < bottom.x) yMax = bottom.x;
		
        Rect r = new Rect(yMin, xMax, Mathf.Abs(yMin-yMax), Mathf.Abs(xMax - xMin));
        Vector2 rectCenter = new Vector2(r.xMin + r.width / 2f, r.yMin + r.height / 2f);

		// The piece bounds start inverted so the first collider sets them.
		float mpTop = float.NegativeInfinity;
		float mpBottom = float.PositiveInfinity;
		float mpLeft = float.PositiveInfinity;
		float mpRight = float.NegativeInfinity;
		Vector3 posMove = new Vector3(0, 0, 0);

		// A player area, when set, is the only region checked; otherwise each active BuilderPiece
		// is.
		if (BuilderState.mPlayerArea != null)
		{
			setRegion(BuilderState.mPlayerArea, r, newPos, ref posMove, ref mpTop, ref mpBottom, ref mpLeft, ref mpRight);
		}
		else
		{
	        BuilderPiece[] mazePieces = FindObjectsOfType(typeof(BuilderPiece)) as BuilderPiece[];        
	        if (mazePieces != null)
	        {
	        	foreach (BuilderPiece mazePiece in mazePieces)
	        	{
	        		if (mazePiece.gameObject.active == true)
	        		{
	        			setRegion(mazePiece.gameObject, r, newPos, ref posMove, ref mpTop, ref mpBottom, ref mpLeft, ref mpRight);
	        		}
	        	}
	        }
		}

		// Any region whose position lies inside the seen rectangle accepts the move at once.
		if (posMove != Vector3.zero)
		{
			return posMove;
		}
		
		// Otherwise the seen rectangle's center is shifted by the x/z step. The move is accepted
		// if that center stays within the pieces' bounds or gets no farther from their center, so
		// a view that has drifted off can always move back.
		Vector2 visible = new Vector2((mpLeft + Mathf.Abs(mpRight-mpLeft)/2f), (mpBottom + Mathf.Abs(mpTop - mpBottom)/2f));		
		Vector2 move = new Vector2(newPos.x, newPos.z) - new Vector2(previousTarget.x, previousTarget.z);
		Rect visibleRect = new Rect(mpLeft, mpBottom, Mathf.Abs(mpRight-mpLeft), Mathf.Abs(mpTop-mpBottom));
		if (visibleRect.Contains(rectCenter + move))
		{
			return newPos; // return the newPosition if the precalculated one is within the bounds
		}
			
		if (Vector2.Distance(visible, rectCenter + move) <= Vector2.Distance(visible, rectCenter))
		{
			return newPos; // return the newPosition if the precalculated one is closer to the center of the bounds than the original	
		}
		return previousTarget;
    }
	
	/// <summary>
	/// Widens the four bounds with every collider under go, by 0.8 times the length of the
	/// collider's extents on each side of its center. Extents (3, 0, 4) have length 5, giving 4, so
	/// a center at x = 10 reaches from x 6 to 14. Sets posMove to newPos when go's own x/z position
	/// lies inside reg.
	/// </summary>
	private void setRegion(GameObject go, Rect reg, Vector3 newPos, ref Vector3 posMove, ref float mpTop, ref float mpBottom, ref float mpLeft, ref float mpRight)
	{
        Collider[] children = go.GetComponentsInChildren<Collider>();
        
        foreach (Collider c in children)
        {
            float bound = c.bounds.extents.magnitude * 0.8f;
            if (mpTop < (c.bounds.center + new Vector3(0, 0, 1) * bound).z)
            {
                mpTop = (c.bounds.center + new Vector3(0, 0, 1) * bound).z;
            }
            if (mpBottom > (c.bounds.center + new Vector3(0, 0, -1) * bound).z)
            {
                mpBottom = (c.bounds.center + new Vector3(0, 0, -1) * bound).z;
            }
            if (mpLeft > (c.bounds.center + new Vector3(-1, 0, 0) * bound).x)
            {
                mpLeft = (c.bounds.center + new Vector3(-1, 0, 0) * bound).x;
            }
            if (mpRight < (c.bounds.center + new Vector3(1, 0, 0) * bound).x)
            {
                mpRight = (c.bounds.center + new Vector3(1, 0, 0) * bound).x;
            }
        }
		
		Vector2 mazePieceCenter = new Vector2(go.transform.position.x, go.transform.position.z);
        if (reg.Contains(mazePieceCenter))
        {
        	posMove = newPos;
        }
	}

    /// <summary>
    /// Ignored unless this camera is active and no object is being moved. While dragging, the left
    /// button pans. The right button turns yaw by horizontal motion and pitch by vertical motion,
    /// both scaled by rotateSensitivity, so a 10 pixel drag at 0.2 gives 2 degrees.
    /// </summary>
    public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {
        if (CameraController.Instance.activeCamera != this || BuilderMovableObject.Active != null)
        {
            return;
        }

        if (dragging)
        {
            isMovingCamera = true;
            if (Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
            {
                Pan(delta * panSensitivity);
            }
            else if (Mouse.Instance.IsButtonDown(KeyCode.Mouse1))
            {
                RotateAround(Vector3.up, mRotateAngle + delta.x * -rotateSensitivity);
                AddPitch(delta.y * rotateSensitivity);
            }
            RefreshPanButtons();
            RefreshZoomButton();
        }
    }

    /// <summary>
    /// Any key release ends isMovingCamera.
    /// </summary>
    public override void OnKey(KeyCode key, bool isDown)
    {
        if (!isDown)
        {
            isMovingCamera = false;
        }
    }

    /// <summary>
    /// Turns mDir by a small rotation toward (-dx, -dy, 35), scaled by rotateSensitivity, then
    /// clamps its pitch. An Euler x above 180 is first mapped to a negative angle, so 350 becomes
    /// -10 and is then clamped up to dollyMinPitchAngle.
    /// </summary>
    public void Rotate(Vector2 delta)
    {
        Vector3 newDir = new Vector3(-delta.x * rotateSensitivity, -delta.y * rotateSensitivity, 35);
        Quaternion q = Quaternion.LookRotation(newDir);
        Quaternion prevQ = Quaternion.LookRotation(mDir);
        mDir = (prevQ * q) * Vector3.forward;

        Vector3 eulers = Quaternion.LookRotation(mDir).eulerAngles;
        eulers.x = Mathf.Clamp(eulers.x > 180 ? eulers.x - 360 : eulers.x, dollyMinPitchAngle, dollyMaxPitchAngle);
        mDir = Quaternion.Euler(eulers) * Vector3.forward;
    }
	
    /// <summary>
    /// Only records the target yaw; DoUpdate applies it gradually.
    /// </summary>
    public void RotateAround(Vector3 axis, float angle)
    {
        mOldRotateAngle = mRotateAngle;
        mRotateAxis = axis;
        mRotateAngle = angle;
    }
	
	/// <summary>
	/// Moves the target yaw to the next multiple of rotationSnapDegrees in the positive direction.
	/// With 45, a yaw of 30 goes to 45, -30 goes to 0 because C# % keeps the sign, and an exact 45
	/// goes to 90. Snapping turns on eased rotation in DoUpdate.
	/// </summary>
	public void RotateSnap()
	{
        float quo = mRotateAngle % rotationSnapDegrees;
        if (!Mathf.Approximately(quo, 0f))
        {
            if (quo > 0f)
            {
            	RotateAround(Vector3.up, mRotateAngle + rotationSnapDegrees - quo);
            }
            else
            {
            	RotateAround(Vector3.up, mRotateAngle - quo);
            }
        }
        else
        {
        	RotateAround(Vector3.up, mRotateAngle + rotationSnapDegrees);
        }
        mSnapRotate = true;
	}
    /// <summary>
    /// Tilts mDir about the camera's right axis while keeping currentPitch within the pitch range:
    /// at 70 with a maximum of 80, a request of 20 becomes 10. A negative angle is refused when the
    /// camera is at most 1.5 units above the first hit of a downward ray. Clears mSnapRotate, so
    /// DoUpdate moves in large steps again.
    /// </summary>
    public void AddPitch(float angle)
    {
        Vector3 pos = mPos - mDir * mDolly;
        RaycastHit[] hit = Physics.RaycastAll(pos + Vector3.up * 50f, Vector3.down, 100.0f, 1<<RaycastLayer.Spawned | 1<<RaycastLayer.Terrain | 1<<RaycastLayer.Trees);
        if (hit.Length > 0)
        {
            if ((pos.y - hit[0].point.y) <= 1.5f && angle < 0f)
            {
                return;
            }
        }
        angle = Mathf.Clamp(currentPitch + angle, dollyMinPitchAngle, dollyMaxPitchAngle) - currentPitch;
        currentPitch += angle;
        mDir = Quaternion.AngleAxis(angle, transform.right) * mDir;
        mSnapRotate = false;
    }

    /// <summary>
    /// Moves the target along the camera's right and its horizontal forward, scaled by 0.1 times
    /// the current dolly so farther views pan faster: at dolly 10, a delta of (1, 0) moves 1 unit
    /// to the left. CalculatePan may keep the old target, and both mPos and finalPos take its
    /// result, so panning is not eased.
    /// </summary>
    public void Pan(Vector2 delta)
    {
        float v = 1;
        Vector3 newPos = finalPos;

        newPos += transform.right * -delta.x * mDolly * 0.1f * v;

        if (delta.y != 0f)
        {
            Vector3 flatForward = transform.forward;
            flatForward.y = 0;

            newPos += flatForward * delta.y * mDolly * 0.1f * v;
        }
        mPos = finalPos = CalculatePan(newPos, finalPos, false);

        RefreshPanButtons();
        RefreshZoomButton();
    }

    public bool CanZoom(float delta)
    {
        return true;
    }

    /// <summary>
    /// Subtracts 5 times delta from the target distance within the dolly range, so a positive delta
    /// moves closer; DoUpdate eases mDolly toward it.
    /// </summary>
    public void Zoom(float delta)
    {
        float newDolly = Mathf.Clamp(finalDolly - delta * 5, dollyMinDistance, dollyMaxDistance);
        if (CanZoom(delta))
        {
            finalDolly = newDolly;
            RefreshZoomButton();
            RefreshPanButtons();
        }
    }
    /// <summary>
    /// Looks up the layout widget on first use, then probes a move of 0.001 times the dolly in each
    /// of the four pan directions through CalculatePan to set each move button. mInitialization is
    /// cleared only once the layout is found.
    /// </summary>
    private void RefreshPanButtons()
    {
        if (camNav == null)
        {
            camNav = UIManager.Instance.root.FindWidget("root uiwidget HomeEdit_Layout"); 
        }
        
        if (camNav != null)
        {
            float v = 1;
            Vector3 newPos = finalPos;
            newPos += transform.right * 0.001f * mDolly * v;
            setMoveButton("Move Right", newPos);
            
            newPos = finalPos;
            newPos += transform.right * -0.001f * mDolly * v;
            setMoveButton("Move Left", newPos);

            newPos = finalPos;
            Vector3 forward = transform.forward;
            forward.y = 0;
            newPos += forward * 0.001f * mDolly * v;
            setMoveButton("Move Up", newPos);

            newPos = finalPos;
            forward = transform.forward;
            forward.y = 0;
            newPos += forward * -0.001f * mDolly * v;
            setMoveButton("Move Down", newPos);

            mInitialization = false;
        }
    }

    /// <summary>
    /// A probe that CalculatePan rejects, returning finalPos unchanged, disables the button;
    /// otherwise the button is enabled and its highlight and press states are cleared. Expects
    /// camNav to be set.
    /// </summary>
    private void setMoveButton(string widgetName, Vector3 newPos)
    {
        UiTweenButton button = camNav.FindWidget(widgetName) as UiTweenButton;
        
        if (button != null)
        {
            if (CalculatePan(newPos, finalPos, false) == finalPos)
            {
                button.SetState(UIButton.State.Enabled, false);
                return;
            }
            else
            {
                button.SetState(UIButton.State.Highlighted, false);
                button.SetState(UIButton.State.Enabled, true);
                button.SetState(UIButton.State.Pressed, false);
            }
        }
    }
    
    /// <summary>
    /// Re-enables both zoom buttons, then disables Zoom In at the minimum distance or Zoom Out at
    /// the maximum. Exact float comparison works because Zoom's Clamp returns the bound itself, and
    /// the early returns mean at most one button is disabled per call.
    /// </summary>
    private void RefreshZoomButton()
    {
        if (camNav == null)
        {
            camNav = UIManager.Instance.root.FindWidget("root uiwidget HomeEdit_Layout"); 
        }
        if (camNav != null)
        {
            UIButton zoomInButton = camNav.FindWidget("Zoom In") as UIButton;
            UIButton zoomOutButton = camNav.FindWidget("Zoom Out") as UIButton;
            if (zoomInButton == null || zoomOutButton == null)
            {
                return;
            }

            zoomInButton.SetState(UIButton.State.Enabled, true);
            zoomOutButton.SetState(UIButton.State.Enabled, true);
            zoomInButton.SetState(UIButton.State.Pressed, false);
            zoomOutButton.SetState(UIButton.State.Pressed, false);
            if (zoomInButton != null)
            {
                if (finalDolly == dollyMinDistance || !CanZoom(0.05f))
                {
                    zoomInButton.SetState(UIButton.State.Enabled, false);
                    return;
                }
            }
            if (zoomOutButton != null)
            {
                if (finalDolly == dollyMaxDistance || !CanZoom(-0.05f))
                {
                    zoomOutButton.SetState(UIButton.State.Enabled, false);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Two Zoom calls of 0.05 each change the target distance by 0.5 per scroll event, whatever the
    /// event's size.
    /// </summary>
    public override void OnMouseScroll(float delta)
    {
        // This gives the sign of the scroll; a zero delta zooms by nothing (Abs/delta would be NaN).
        float dir = delta == 0 ? 0 : Mathf.Abs(delta) / delta;

        Zoom(0.05f * dir);
        Zoom(0.05f * dir);
    }
    
    /// <summary>
    /// Edge scrolling while an object is dragged, in steps of 0.1. When y after padding is below
    /// verticalPortion of the screen height, the camera moves along its horizontal forward; above
    /// the dock's y scaled by (1 - verticalPortion), it moves back. Near the left or right edge it
    /// moves along (forward.z, 0, -forward.x), the horizontal right. With a height of 800 and
    /// verticalPortion 0.15, the low zone is under 120 pixels.
    /// </summary>
    public void ScreenCheck(Vector2 mousePos, float factor)
    {
        Vector3 pos = Vector3.zero;
        Vector2 p = Vector2.zero;
        UIWidget w = UIManager.Instance.root.FindWidget("Dock");
        if (w != null)
        {
            p = w.position;
        }
        float f = 0.1f;
        Vector3 forward = CameraController.Instance.GetComponent<Camera>().transform.forward;
        float height = Camera.main.pixelHeight;
        float width = Camera.main.pixelWidth;
        Vector4 padding = UIManager.Instance.padding;

        if (mousePos.y - padding.y < height * verticalPortion)
        {
            pos += new Vector3(forward.x, 0, forward.z) * f;
        }
        else if (mousePos.y - padding.y > p.y * (1f-verticalPortion))
        {
            pos += new Vector3(forward.x, 0, forward.z) * -f;
        }
        if (mousePos.x - padding.x < width * horizontalPortion)
        {
            pos += new Vector3(forward.z, 0, -forward.x) * -f;
        }
        else if (mousePos.x - padding.x > width * (1f-horizontalPortion))
        {
            pos += new Vector3(forward.z, 0, -forward.x) * f;
        }

        // Leaving every edge zone clears isDraggedFromDock; while it is set, no edge scrolling
        // happens.
        if (pos.magnitude == 0f)
        {
            isDraggedFromDock = false;
        }

        if (pos.magnitude > 0f && !isDraggedFromDock)
        {
            // The camera itself moves and the orbit target is rebuilt from it, so the view offset
            // is kept.
            transform.position = CalculatePan(transform.position + pos, transform.position, true);
            finalPos = mPos = transform.position + mDir * mDolly;
        }
    }

    /// <summary>
    /// Per-frame update for the active camera: it handles edge scrolling while an object moves,
    /// lifts the camera off the ground, eases target, distance and yaw, then places the transform.
    /// </summary>
    public override void DoUpdate()
    {
        if (CameraController.Instance.activeCamera != this)
        {
            return;
        }

        // Snapped rotation moves at Time.deltaTime * 5, for example 0.1 at 50 fps, a step of 1
        // unit or degree; otherwise delta is 1 and steps are 10.
        float delta = Mathf.Clamp01(Time.deltaTime*5.0f);
        if (!mSnapRotate)
        {
            delta = 1.0f;
        }
        
        if (BuilderMovableObject.Active != null && BuilderMovableObject.Active.isItemMoving)
        {
            // Edge scrolling runs only when the moved object has changed position since the last
            // check, the mouse is still where it was last recorded, and the mouse is outside the
            // inventory dock; otherwise the mouse position is recorded.
            if (movingPos != BuilderMovableObject.Active.gameObject.transform.position && Mouse.Instance.position == mMousePos
				&& !InventoryManager.InventoryDock.region.Contains(Mouse.Instance.position/UIManager.Instance.resolutionScale))
            {
                ScreenCheck(Mouse.Instance.position, delta); 
                movingPos = BuilderMovableObject.Active.gameObject.transform.position;
            }
            else
            {
                mMousePos = Mouse.Instance.position;
            }
           
            if (!mInitialToggle)
            {
                ToggleVisibility();
            }
        }

            //Make sure point doesn't end up in dirt
        RaycastHit[] hit = Physics.RaycastAll(transform.position + Vector3.up * 50f, Vector3.down, 100.0f, 1<<RaycastLayer.Spawned | 1<<RaycastLayer.Terrain | 1<<RaycastLayer.Trees | 1 << RaycastLayer.Default);

        // The downward ray from 50 above the camera looks for a surface the camera is less than
        // minDistance above, skipping objects whose names contain walls, MOUNT or room. camAdjust
        // = mDolly * sin(pitch) is the camera's height above the target, so hitPoint is the
        // target's height; a dolly of 10 at 30 degrees gives 5.
        bool isOnDirt = false;
        float hitPoint = 0;
        foreach (RaycastHit h in hit)
        {
            if (transform.position.y < h.point.y + minDistance && !(h.collider.gameObject).name.Contains("walls") && !(h.collider.gameObject).name.Contains("MOUNT") && !(h.collider.gameObject).name.Contains("room"))
            {
                isOnDirt = true;
                Vector3 flat = mDir;
                flat.y =0;
                flat.Normalize();
                float angle = Vector3.Angle(flat, mDir.normalized);
                float camAdjust = mDolly * Mathf.Sin(angle*Mathf.Deg2Rad);
                hitPoint = transform.position.y - camAdjust;
                break;
            }
        }
        // When the camera is too low, the pitch rises by 80 degrees per second. The dolly is then
        // set so the camera's height above hitPoint equals dolly times the sine of the new pitch.
        if (isOnDirt == true)
        {
            float v = 80f;
            AddPitch(Time.deltaTime * v);
            Vector3 flat = mDir;
            flat.y =0;
            flat.Normalize();
            float angle = Vector3.Angle(flat, mDir.normalized);
            
            Vector3 pos = mPos - mDir * mDolly;
            float tmp = pos.y - hitPoint;
            mDolly = tmp / Mathf.Sin(angle*Mathf.Deg2Rad);
                
        }

        // MoveTowards keeps each step within delta * 10 and stops exactly on the target.
        mPos = Vector3.MoveTowards(mPos, finalPos, delta * 10);
        mDolly = Mathf.MoveTowards(mDolly, finalDolly, delta * 10);
        lookAtTarget = mPos;

        transform.position = mPos - mDir * mDolly;
        transform.rotation = Quaternion.LookRotation(mDir);

        // The applied yaw moves toward the requested one, and only the difference is turned around
        // the target this frame. mDir is then rebuilt from the rotated position; it is a unit
        // vector because the camera sits mDolly from mPos.
        float old = mOldRotateAngle;
        mOldRotateAngle = Mathf.MoveTowards(mOldRotateAngle, mRotateAngle, delta * 10);
        transform.RotateAround(lookAtTarget, mRotateAxis, mOldRotateAngle - old);
        mDir = -(transform.position - mPos) / mDolly;
        
        ToggleVisibility();

        // Buttons are refreshed once the eased target has arrived after a reset or initialization.
        if (mIsReset || mInitialization)
        {
        	if (finalPos == mPos)
        	{
        		RefreshPanButtons();
        		RefreshZoomButton();
        		mIsReset= false;
        	}
        }
    }

    /// <summary>
    /// Works on the children of the selected piece, only when it has a BuilderPiece. In the
    /// EditRoom and None modes, doors are hidden when their up axis points away from the camera,
    /// and exterior ceiling/floor parts are hidden while the camera looks downward; other modes
    /// show both. Children with ".floor" in their names are left alone, and decorations are hidden
    /// when they face the same way as the camera.
    /// </summary>
    private void ToggleVisibility()
    {      
        GameObject go = BuilderOptions.selectedMazePiece;
            
        if (go == null)
        {
            return;
        }
            
        BuilderPiece mazePiece = go.GetComponent<BuilderPiece>();
            
        if (mazePiece == null)
        {
            return;
        }
            
       int count = go.transform.childCount;
       for (int i = 0; i < count; i++)
       {
            
            GameObject g = go.transform.GetChild(i).gameObject;

            if (g.name.Contains(".door"))
            {
                if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditRoom || BuilderOptions.Instance.editMode == BuilderOptions.EditMode.None)
                {
                    if (Vector3.Dot((g.GetComponent<Renderer>().bounds.center)-CameraController.Instance.gameObject.GetComponent<Camera>().transform.position, g.transform.rotation*Vector3.up) > 0)
                    {
                        g.SetActiveRecursively(false);
                    }
                    else
                    {
                        g.SetActiveRecursively(true);
                    }
                }
                else
                {
                    g.SetActiveRecursively(true);
                }
            }
            else if (g.name.Contains(".exteriorCeilingFloor"))
            {
                if (BuilderOptions.Instance.editMode == BuilderOptions.EditMode.EditRoom || BuilderOptions.Instance.editMode == BuilderOptions.EditMode.None)
                {
                    if (Vector3.Dot(CameraController.Instance.gameObject.GetComponent<Camera>().transform.rotation*Vector3.forward, Vector3.down) > 0)
                    {
                        g.SetActiveRecursively(false);
                    }
                    else
                    {
                        g.SetActiveRecursively(true);
                    }
                }
                else
                {
                    g.SetActiveRecursively(true);
                }
            }
            else if (g.name.Contains(".floor"))
            {
                continue;
            }
            else if (g.GetComponent<USDecoration>() != null || g.GetComponent<PaperMaterial>() != null)
            {
                if (Vector3.Dot(g.transform.forward, CameraController.Instance.gameObject.GetComponent<Camera>().transform.rotation*Vector3.forward) > 0)
                {
                    g.SetActiveRecursively(false);
                }
                else
                {
                    g.SetActiveRecursively(true);
                }
            }
        }
    }
}
