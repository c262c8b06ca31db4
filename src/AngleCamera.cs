/*
 * Frames a close-up camera shot of focusGO. OnInit pauses the player and the mini-game, creates a
 * temporary object at positionGO's pose, hides the Avatar layer and calls Move. OnContinue reuses
 * that object by name to reframe the shot without pausing again or touching the culling mask. Move
 * works out a target camera pose that puts focusGO at a set horizontal screen fraction, then
 * restores the camera and places the player; Update blends the camera from the saved pose to that
 * target and sends "AngleCameraEnd" once. OnClose undoes the pause and the culling change and
 * destroys the temporary object, and OnDestroy calls it while that object still exists.
 */
using UnityEngine;

public class AngleCamera : CameraScript 
{
	public GameObject positionGO;
	public float speed = 0.1f;
	/// <summary>
	/// Temporary object named "tempAngleCamera". Its transform is also mNewCoordinates, so rotating
	/// it changes the pose the next Move reads.
	/// </summary>
	private GameObject go;
	public GameObject focusGO;
	public float rotationOffset = 30;

	/// <summary>
	/// Camera pose captured before each Move. Update blends from it, and Move puts the camera back
	/// to it after probing.
	/// </summary>
	private Quaternion mSaveCamRot;
	private Vector3 mSaveCamPos = Vector3.zero;
	
	private Vector3 mPlayerRotationTo;
	private Vector3 mPlayerPositionTo;
	/// <summary>
	/// To rotation of the camera
	/// </summary>
	public Quaternion mRotationTo;
	/// <summary>
	/// To position of the camera
	/// </summary>
	public Vector3 mPositionTo;
	/// <summary>
	/// Blend parameter advanced by speed once per frame, not per second. With speed 0.1 the camera
	/// arrives after about ten frames, and the end notification fires once the value passes 1.6,
	/// about sixteen frames in.
	/// </summary>
	private float mPositionTime = 0.0f;
	/// <summary>
	/// Degrees of yaw added by CheckRaycast since the last OnInit or OnContinue; rotating stops
	/// once this reaches 360.
	/// </summary>
	private float mTotalRotation = 0.0f;

	/// <summary>
	/// Position where the camera should move to.
	/// </summary>
	private Transform mNewCoordinates = null;
	/// <summary>
	/// Culling mask saved in OnInit so that OnClose can restore it exactly.
	/// </summary>
	private int mCullingMask = 0;
	private bool notified;
	/// <summary>
	/// Fraction of the screen width where focusGO's screen x should land after Move's sideways
	/// search.
	/// </summary>
	private float screenOffset = 0.23f;

	/// <summary>
	/// Sync with MiniGameManager for player and npc disappearance
	/// </summary>
	public void OnContinue()
	{ 
		// Requires OnInit to have created the object first; otherwise the lookup finds nothing and
		// go is null.
		go = GameObject.Find("tempAngleCamera");
		go.transform.position = positionGO.transform.position;
		go.transform.rotation = positionGO.transform.rotation;	
		mSaveCamPos = CameraManager.Instance.activeCamera.transform.position;
		mSaveCamRot = CameraManager.Instance.activeCamera.transform.rotation;
		mNewCoordinates = go.transform;

		// Zeroing mPositionTime restarts Update's blend from the newly saved pose.
		rotationOffset = 0;
		mPositionTime = 0;
		mTotalRotation = 0;

		Move();
	}

	/// <summary>
	/// Sync with MiniGameManager for player and npc disappearance
	/// </summary>
	public void OnInit()
	{ 
		PlayerController.IsUIPaused = true;
		MiniGameManager.Instance.PauseGame();

		go = new GameObject("tempAngleCamera");
		go.transform.position = positionGO.transform.position;
		go.transform.rotation = positionGO.transform.rotation;	
		mSaveCamPos = CameraManager.Instance.activeCamera.transform.position;
		mSaveCamRot = CameraManager.Instance.activeCamera.transform.rotation;
		mNewCoordinates = go.transform;

		rotationOffset = 0;
		mPositionTime = 0;
		mTotalRotation = 0;
		// The mask is saved before the Avatar bit is cleared, so OnClose can put back the exact
		// earlier value.
		mCullingMask = CameraManager.Instance.activeCamera.GetComponent<Camera>().cullingMask;
		CameraManager.Instance.activeCamera.cullingMask &= ~(1 << RaycastLayer.Avatar);
		Move();
	}

	/// <summary>
	/// Move the camera and player.
	/// </summary>
	void Move()
	{
		CalculatePlayer();
		// Copies the temporary object's pose as the camera target. Later rotation of that object
		// does not change these values.
		mPositionTo = new Vector3(mNewCoordinates.position.x, mNewCoordinates.position.y, mNewCoordinates.position.z);
		mRotationTo = new Quaternion(mNewCoordinates.rotation.x, mNewCoordinates.rotation.y, mNewCoordinates.rotation.z, mNewCoordinates.rotation.w);
		
		// Snaps the camera to the target for now, so WorldToScreenPoint measures from the target
		// pose.
		CameraManager.Instance.activeCamera.transform.position = mPositionTo;
		CameraManager.Instance.activeCamera.transform.rotation = mRotationTo;
		
		//	Shift the camera sideways until the focus object sits at the target screen position
		Vector3 screenPoint = CameraManager.Instance.activeCamera.WorldToScreenPoint(focusGO.transform.position); 
		float DISTANCE = 0.1f;
		float oldx = screenPoint.x;
		
		int count = 0;
		int MAX_LOOP = 240;
		int UPPER = 240 + 10;

		// Example: a width of 1920 with 0.23 gives MAX_LOOP (int)441.6 - 5 = 436 and UPPER 446, so
		// the search stops once focus x is within 436 to 446 pixels. With screenOffset at zero the
		// band stays 240 to 250.
		if(screenOffset != 0)
		{
			MAX_LOOP = (int)(Screen.width * screenOffset) - 5;
			UPPER = MAX_LOOP + 10;
		}
		
		// Takes up to 100 steps along the camera's right vector, starting at 0.1 world units, and
		// halves the step on overshoot.
		while(count < 100)
		{
			count++;
			//	Move left
			if(screenPoint.x < MAX_LOOP)
			{
				// Focus was right of the band last step and is now left of it, so it jumped across
				// the band; halving the step lets it settle inside. On the first pass oldx equals
				// the current x, so no halving happens.
				if(oldx > UPPER)
				{
					DISTANCE = DISTANCE/2;
				}
				
				Vector3 lastPosition = mPositionTo;
				Vector3 lastScreenPoint = screenPoint;
				mPositionTo -= CameraManager.Instance.activeCamera.transform.right.normalized * DISTANCE;
				CameraManager.Instance.activeCamera.transform.position = mPositionTo;
				screenPoint = CameraManager.Instance.activeCamera.WorldToScreenPoint(focusGO.transform.position);
				// If the step pushes focus off screen horizontally, the step is undone and halved.
				if((int)screenPoint.x < 0 || (int)screenPoint.x > Screen.width)
				{
					mPositionTo = lastPosition;
					screenPoint = lastScreenPoint;
					DISTANCE /= 2;
				}
				oldx = screenPoint.x;
			}			
			//	Move right
			else if(screenPoint.x > UPPER)
			{
				if (oldx < MAX_LOOP)
				{
					DISTANCE = DISTANCE / 2;
				}

				Vector3 lastPosition = mPositionTo;
				Vector3 lastScreenPoint = screenPoint;
				mPositionTo += CameraManager.Instance.activeCamera.transform.right.normalized * DISTANCE;
				CameraManager.Instance.activeCamera.transform.position = mPositionTo;
				screenPoint = CameraManager.Instance.activeCamera.WorldToScreenPoint(focusGO.transform.position);
				if((int)screenPoint.x < 0 || (int)screenPoint.x > Screen.width)
				{
					mPositionTo = lastPosition;
					screenPoint = lastScreenPoint;
					DISTANCE /= 2;
				}
				oldx = screenPoint.x;
			}
			else
			{
				break;
			}
		}
		
		// The probe only produced mPositionTo; the camera goes back to its saved pose so Update
		// can blend from there.
		CameraManager.Instance.activeCamera.transform.position = mSaveCamPos;
		
		// Copies view settings from the active camera's CameraScript, adding one if absent, into
		// this object's inherited fields.
		CameraScript cs = CameraManager.Instance.activeCamera.gameObject.GetComponent<CameraScript>();
		if(cs == null)
		{
			cs = CameraManager.Instance.activeCamera.gameObject.AddComponent<CameraScript>();
		}
		fov = cs.fov;
		orthoSize = cs.orthoSize;
		range = cs.range;
		
		if(UIManager.Instance != null)
		{
			view = UIManager.Instance.centerFrameRec;
		}
		
		// Cleared so Update sends the end notification again for this move.
		notified = false;
		
		CameraManager.Instance.activeCamera.transform.rotation = mSaveCamRot;
		CameraManager.Instance.activeCamera.transform.position = mSaveCamPos;		
		
		//Rotate the player towards the focusGO
		MovePlayer();
		
		// With y zeroed, LookRotation gives a level heading from focusGO toward positionGO. Its
		// pitch is kept while LookAt turns the temporary object toward the target camera position.
		Vector3 targetDir = positionGO.transform.position - focusGO.transform.position;
		targetDir.y = 0;
		Quaternion targetRot = Quaternion.LookRotation(targetDir);
		go.transform.rotation = targetRot;
		float rotX = go.transform.rotation.eulerAngles.x;
		go.transform.LookAt(mPositionTo);
		Vector3 euler = go.transform.rotation.eulerAngles;
		euler.x = rotX;
		go.transform.eulerAngles = euler;
	}	
	
	void OnDestroy()
	{
		if (go != null)
		{
			OnClose();
		}
	}

	public void OnClose()
	{
		CameraManager.Instance.activeCamera.cullingMask = mCullingMask;
		PlayerController.IsUIPaused = false;
		MiniGameManager.Instance.UnpauseGame();
		Destroy(go);
	}
	
	void Update()
	{
		if(mPositionTime >= 0.0f && mPositionTime <= 1.0f)
		{
			mPositionTime += speed;

			// Vector3.Slerp treats both positions as vectors from the world origin, so the camera
			// path can arc instead of running straight.
			CameraManager.Instance.activeCamera.transform.position = Vector3.Slerp(mSaveCamPos, mPositionTo, mPositionTime);
			CameraManager.Instance.activeCamera.transform.rotation = Quaternion.Slerp(mSaveCamRot, mRotationTo, mPositionTime);
		}

		// Past 1 the camera is pinned at the target each frame, while the counter keeps running to
		// time the notification.
		if(mPositionTime > 1.0f)
		{
			mPositionTime += speed;
			CameraManager.Instance.activeCamera.transform.position = mPositionTo;
			CameraManager.Instance.activeCamera.transform.rotation = mRotationTo;		
		}
		
		if (mPositionTime > 1.6f && !notified)
		{
			NotificationService<bool>.Notify("AngleCameraEnd", true);
			notified = true;
		}
	}
	
	/// <summary>
	/// Checks to see if anything is obstructing the player from view
	/// </summary>
	private void CheckRaycast()
	{
		// Set if any of four line casts is blocked.
		bool check = false;
		RaycastHit hit;
		//	ignore hitting npc's, sync player and yourself
		int mask = CameraManager.Instance.activeCamera.cullingMask;
		// Tests only layers the camera renders, minus NPC, Avatar and NPCSyncPlayer.
		int phymask = mask & ~(1 << RaycastLayer.NPC) & ~(1 << RaycastLayer.Avatar) & ~(1 << RaycastLayer.NPCSyncPlayer);

		// Line from the target camera position to a point 0.1 above the player's target position.
		if(Physics.Linecast(mPositionTo, mPlayerPositionTo + new Vector3(0.0f, 0.1f, 0.0f), out hit, phymask))
		{
			check = true;
		}
		
		// Radius of the player's capsule, or 0 without one; at 0 the three side casts collapse
		// onto the temporary object's centre line.
		float radius = 0f;
		CapsuleCollider playerCollider = PlayerController.Instance.gameObject.GetComponent<CapsuleCollider>();
		if (playerCollider != null)
		{
			radius = playerCollider.radius;
		}
		
		if(Physics.Linecast(go.transform.position + (Vector3.up * radius), mPlayerPositionTo - (PlayerController.Instance.gameObject.transform.forward * radius) + (Vector3.up * radius), out hit, phymask))
		{
			check = true;
		}
		
		Vector3 rightOffset = (PlayerController.Instance.gameObject.transform.right * radius) + (Vector3.up * radius);
		
		if(Physics.Linecast(go.transform.position + rightOffset, mPlayerPositionTo + rightOffset, out hit, phymask))
		{
			check = true;
		}
		
		Vector3 leftOffset = (-PlayerController.Instance.gameObject.transform.right * radius) + (Vector3.up * radius);
		
		if(Physics.Linecast(go.transform.position + leftOffset, mPlayerPositionTo + leftOffset, out hit, phymask))
		{
			check = true;
		}

		// When blocked and short of a full turn, yaws the temporary object by rotationOffset and
		// reruns Move, which recomputes both the camera and player targets.
		if(check && mTotalRotation < 360)
		{
			Vector3 rot = go.transform.rotation.eulerAngles;
			rot.y += rotationOffset;
			mTotalRotation += rotationOffset;
			go.transform.rotation = Quaternion.Euler(rot);		
			Move();	
		}
		else
		{
			MovePlayer();
		}
	}
	
	/// <summary>
	/// Calculates the target position and rotation of the player
	/// </summary>
	private void CalculatePlayer()
	{	
		// Player target takes the temporary object's x and z but keeps the player's current
		// height.
		mPlayerPositionTo = mNewCoordinates.position;
		mPlayerPositionTo.y = PlayerController.Instance.transform.position.y;
		mPlayerRotationTo = new Vector3(mNewCoordinates.rotation.eulerAngles.x, mNewCoordinates.rotation.eulerAngles.y, mNewCoordinates.rotation.eulerAngles.z);
	}
	
	/// <summary>
	/// Moves the player.
	/// </summary>
	private void MovePlayer()
	{
		//	Limit player to be above terrain
		PlayerController.Instance.transform.position = new Vector3(mPlayerPositionTo.x, FindTerrain(mPlayerPositionTo), mPlayerPositionTo.z);
		// Player faces the temporary object's full rotation, pitch and roll included.
		PlayerController.Instance.transform.rotation = Quaternion.Euler(mPlayerRotationTo);
	}
	
	private float FindTerrain(Vector3 pos)
	{
		//	Ignore sync player, npc's, and yourself
		RaycastHit hit;
		// Searches from 1 unit above to 5 below pos, skipping sync players and avatars. It returns
		// the hit height, or pos.y when nothing is hit.
		if(Physics.Linecast(pos + Vector3.up, pos + (Vector3.down * 5), out hit, CameraManager.Instance.activeCamera.cullingMask & ~(1 << RaycastLayer.NPCSyncPlayer) & ~(1 << RaycastLayer.Avatar)))
		{
			return hit.point.y;
		}
		return pos.y;
	}
}
