using UnityEngine;

/// <summary>
/// Mobile scheme: the left joystick moves forward and back, the right joystick turns the camera,
/// and a single tap on it jumps.
/// </summary>
public class JoystickAndJoystickMobileController : IEnvironmentController
{
	private Controller  parent; 
	private Joystick moveJoystick; 
	private Joystick cameraJoystick;
	private float lastAngle = 0;
	private float mJumpDelayTimer;
	private bool jumpWasEnabled;
	private int mPreviousTapCount = 0;
	private float cMinFloat = .01f;
	private float cJumpDelayWindow = 0.2f; // arbitrary number, seems to be a good, short delay to ensure short single taps don't count as double taps

	#region IEnvironmentController Methods
	public bool ForwardMovement ()
	{ 
		return this.moveJoystick.position.y > cMinFloat;
	}
 
	public bool BackwardMovement ()
	{ 
		return this.moveJoystick.position.y < - cMinFloat;
	}
 
	public bool LeftMovement ()
	{ 
		return false;
	}
 
	public bool RightMovement ()
	{
		 return false;
	}
 
	public bool RightRotation ()
	{ 
		return this.cameraJoystick.position.x > cMinFloat;
	}
 
	public bool LeftRotation ()
	{ 
		return this.cameraJoystick.position.x < - cMinFloat;
	}

	public void OnEnable (Controller parent)
	{
		GameObject leftJoyStickObject = GameObject.Find ("LeftJoystick");
		this.moveJoystick = leftJoyStickObject.GetComponent<Joystick> ();

		GameObject rightJoystickObject = GameObject.Find ("RightJoystick");
		this.cameraJoystick = rightJoystickObject.GetComponent<Joystick>();		
		this.parent = parent;
		// Vertical only: the move stick cannot drive sideways here.
		this.moveJoystick.SetOptions (true, false);
	}

	public void OnDisable()
	{
		cameraJoystick = null;
		moveJoystick = null;
	}
	
	public float OnUpdate ()
	{
		this.mJumpDelayTimer -= Time.deltaTime;
		if (this.JumpEnabled()) {
			// The first argument is true only on the first frame jump goes active, so the parent
			// sees one start and then one end.
			parent.OnInputEvent (!this.jumpWasEnabled, Controller.InputEventType.Jump, KeyCode.Space);
			this.jumpWasEnabled = true;
		} else if (this.jumpWasEnabled) {
			parent.OnInputEvent (false, Controller.InputEventType.Jump, KeyCode.Space);
			this.jumpWasEnabled = false;
		}

		// A screen press that touches neither stick and no UI widget is treated as a click: the
		// whole mouse event sequence goes once, as the press starts, to the collider hit within 50.
		if (Input.GetMouseButton (0) && moveJoystick.tapCount == 0 && cameraJoystick.tapCount == 0 && !UIManager.Instance.isMouseOverWidget) {
			Ray	r = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast( r.origin, r.direction, out hit, 50)) {
				if (hit.collider != null && Input.GetMouseButtonDown (0)) {
					hit.collider.SendMessage ("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
					hit.collider.SendMessage ("OnMouseDownAsButton", null, SendMessageOptions.DontRequireReceiver);
					hit.collider.SendMessage ("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
					hit.collider.SendMessage ("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		float angle = 0.0f;
		// on first frame of tap, reset the lastAngle, otherwise will get big delta...
		if (cameraJoystick.tapCount == 0) {
			lastAngle = (int)cameraJoystick.position.x;
		}
		
		// Whole units only, so small finger wobble gives no rotation.
		float angleDelta = (int)cameraJoystick.position.x - lastAngle;
		// workaround -- constraining angle so can test the new fading in between angle more easily 
		if (angleDelta != 0 && cameraJoystick.tapCount == 1) { 
			angle = angleDelta;
			lastAngle = (int)cameraJoystick.position.x; 
		}
		if (this.mPreviousTapCount != this.cameraJoystick.tapCount) {
			this.mPreviousTapCount = this.cameraJoystick.tapCount;
			if (this.cameraJoystick.tapCount == 1) {
				// A fresh single tap opens a 0.2 second window; if the finger lifts within it,
				// JumpEnabled reports a jump.
				this.mJumpDelayTimer = this.cJumpDelayWindow;
			}
		} 	 

		return angle;
	}
	
	public bool StrafeButton ()
	{
		return false;
	}
 
	public float GetTurningFactor ()
	{
		return this.LeftRotation() || this.RightRotation() ? 1 : 0;
	}
 
	public bool JumpEnabled ()
	{
		// Jump means the finger has lifted after exactly one tap, inside the delay window.
		return this.cameraJoystick.tapCount == 0 && this.mPreviousTapCount == 1 && this.mJumpDelayTimer > 0;
	}
 
	public bool HasTurningFactor ()
	{
		return true;
	}
	
	public bool HasMovingDirection ()
	{
		return false;
	}
	
	public Vector3 GetMovingDirection ()
	{
		return Vector3.zero;
	}
	
	public float GetAxis (string axisType)
	{
		if (axisType == "Vertical")
		{
			return this.moveJoystick.position.y;
		}
		else if (axisType == "Horizontal")
		{
			return this.cameraJoystick.position.x;
		}
		return 0f;
	}
	#endregion
}
