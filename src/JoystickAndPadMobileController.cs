/*
 * Turns a left movement joystick and a right joystick into movement, turning and jump input for a
 * mobile player. The constructor's flags decide which left-stick axes move the player. OnEnable
 * must run before any query: it finds both sticks by name and stores the parent that OnUpdate
 * sends jump events to. OnUpdate also returns a per-frame turn amount taken from the left stick's
 * x.
 */
using UnityEngine;

public class JoystickAndPadMobileController : IEnvironmentController
{
	private Joystick moveJoystick; 
	private Joystick jumpJoystick;
	private float lastAngle = 0;
	private float cMinFloat = .1f;
	private const float cBaseHorizontalScalingFactor = 10;
	/// <summary>
	/// Scaled in OnEnable by the UI resolution scale: with a scale of 2 the factor becomes 5.
	/// </summary>
	private float cHorizontalScalingFactor = cBaseHorizontalScalingFactor;
	private Controller  parent;
	private bool jumpWasEnabled;
	private bool allowLateralMovement;
	private bool allowForwardMovement;
	private bool isRightJoystickNormalized;
	public JoystickAndPadMobileController (bool allowLateralMovement, bool allowForwardMovement, bool isRightJoystickNormalized)
	{
		this.allowForwardMovement   = allowForwardMovement;
		this.allowLateralMovement   = allowLateralMovement;
		this.isRightJoystickNormalized = isRightJoystickNormalized;
	}
	#region IEnvironmentController Methods
	
	public bool ForwardMovement ()
	{ 
		// A direction is reported when its axis is more than half the other's size, so diagonals
		// report two directions: y 0.5 with x 0.8 gives forward (1.0 > 0.8) and right (1.6 > 0.5).
		return this.allowForwardMovement && 2 * this.moveJoystick.position.y > Mathf.Abs (this.moveJoystick.position.x);
	}
 
	public bool BackwardMovement ()
	{ 
		return this.allowForwardMovement && 2 * this.moveJoystick.position.y < -1 * Mathf.Abs (this.moveJoystick.position.x);
	}
 
	public bool LeftMovement ()
	{ 
		return this.allowLateralMovement && 2 * this.moveJoystick.position.x < -1 * Mathf.Abs (this.moveJoystick.position.y);
		
	}
 
	public bool RightMovement ()
	{
		return this.allowLateralMovement && 2 * this.moveJoystick.position.x > Mathf.Abs (this.moveJoystick.position.y);

	}

	public void OnEnable (Controller parent)
	{
		GameObject leftJoyStickObject = GameObject.Find ("LeftJoystick");
		this.moveJoystick = leftJoyStickObject.GetComponent<Joystick> ();
		
		GameObject rightJoystickObject = GameObject.Find ("RightJoystick");
		this.jumpJoystick = rightJoystickObject.GetComponent<Joystick>();		
		this.parent = parent;
		// Locks the left stick's graphic on any axis the player may not move along.
		this.moveJoystick.SetOptions (this.allowForwardMovement, this.allowLateralMovement);
		this.jumpJoystick.normalize = this.isRightJoystickNormalized;
		// Recomputed from the base value on each OnEnable, so repeated enables give the same factor.
		cHorizontalScalingFactor = cBaseHorizontalScalingFactor / UIManager.Instance.resolutionScale;
	}

	public void OnDisable()
	{
		moveJoystick = null;
		jumpJoystick = null;
	}
	
	public float OnUpdate ()
	{
		if (this.JumpEnabled()) {
			// The first frame of a right-stick single tap passes true; later frames of the tap and
			// the frame it ends pass false.
			parent.OnInputEvent (!this.jumpWasEnabled, Controller.InputEventType.Jump, KeyCode.Space);
			this.jumpWasEnabled = true;
		} else if (this.jumpWasEnabled) {
			parent.OnInputEvent (false, Controller.InputEventType.Jump, KeyCode.Space);
			this.jumpWasEnabled = false;
		}

		//! if mouse not over a widget, poll taps as if they are a gesture
		if (Input.GetMouseButton (0) && moveJoystick.tapCount == 0 && jumpJoystick.tapCount == 0 && !UIManager.Instance.isMouseOverWidget) {
			Ray	r = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			
			// On every frame the screen is held while neither stick counts a tap and no widget is
			// under the pointer, the collider hit within 50 units receives the full mouse message
			// sequence.
			if (Physics.Raycast( r.origin, r.direction, out hit, 50)) {
				if (hit.collider != null) {
					hit.collider.SendMessage ("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
					hit.collider.SendMessage ("OnMouseDownAsButton", null, SendMessageOptions.DontRequireReceiver);
					hit.collider.SendMessage ("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
					hit.collider.SendMessage ("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		// Example: an x of 0.5 with a factor of 5 returns a turn of 2.5.
		return this.moveJoystick.position.x * this.cHorizontalScalingFactor;
	}
	
	public bool StrafeButton ()
	{
		return false;
	}
	
	public bool JumpEnabled ()
	{
		return this.jumpJoystick.tapCount == 1 ;

	}
	
	public bool LeftRotation ()
	{
		return this.moveJoystick.position.x < - cMinFloat;
	}
 
	public bool RightRotation ()
	{
		return this.moveJoystick.position.x > cMinFloat;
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
			// Without lateral movement, the horizontal axis comes from the right stick instead.
			if (allowLateralMovement) {
				return this.moveJoystick.position.x;
			}
			else {
				return this.jumpJoystick.position.x;
			}
		}
		return 0f;
	}
	
	public bool HasTurningFactor ()
	{
		return true;
	}
	
	public float GetTurningFactor ()
	{
		return this.LeftRotation() || this.RightRotation() ? 1 : 0;
	}
	#endregion
}
