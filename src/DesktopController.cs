/*
 * Reads desktop keyboard and mouse state for movement queries and forwards jump-key and
 * mouse-button events to the owning Controller. OnEnable subscribes OnKey and OnMouseButton and
 * stores the parent they report to, and OnDisable unsubscribes them.
 */
using UnityEngine;

public class DesktopController : IEnvironmentController
{
	private bool mJumpEnabled = false;
	private Controller parent;
	
	public bool ForwardMovement()
	{
		// Holding both mouse buttons together also counts as moving forward.
		return Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow) || (Input.GetMouseButton(0) && Input.GetMouseButton(1));
	}
	public bool BackwardMovement()
	{
		return Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow);
	}
	public bool LeftMovement()
	{
		return Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
	}
	public bool RightMovement()
	{
		return Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);
	}
	public bool LeftRotation()
	{
		// Rotation reads the same A/D and arrow keys as sideways movement, so both report true
		// together.
		return LeftMovement();
	}
	public bool RightRotation()
	{
		return RightMovement();
	}
	public bool StrafeButton()
	{
		return Input.GetMouseButton(1);
	}
	public bool JumpEnabled()
	{
		return mJumpEnabled;
	}

	public void OnEnable(Controller parent)
	{
		Keyboard.Instance.AddOnKey(1, OnKey);
		Mouse.Instance.AddOnButton(1, OnMouseButton);
		this.parent = parent;
	}

	public void OnDisable()
	{
		Keyboard.Instance.RemoveOnKey(OnKey);
		Mouse.Instance.RemoveOnButton(OnMouseButton);
	}

	public float OnUpdate()
	{
		return Time.deltaTime;
	}

	public bool HasTurningFactor()
	{
		return false;
	}

	bool OnKey(KeyCode key, bool isDown)
	{
		// space or 'z' is the jump key
		if (key == KeyCode.Space || key == KeyCode.Z)
		{
			// Jump stays enabled while Space or Z is held and clears on release.
			mJumpEnabled = isDown;

			// propogate event up stack
			return parent.OnInputEvent(isDown, Controller.InputEventType.Jump, key);
		}
		// Any other key is reported as unhandled.
		return false;
	}

	/// <summary>
	/// Each button event received here becomes a camera-rotation event that carries the button's
	/// key.
	/// </summary>
	bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		// propogate event up stack
		return parent.OnInputEvent(isDown, Controller.InputEventType.RotateCamera, key);
	}

	#region IEnvironmentController Methods
	public bool HasMovingDirection ()
	{
		return false;
	}

	public Vector3 GetMovingDirection ()
	{
		return Vector3.zero;
	}

	public float GetTurningFactor ()
	{
		return 0;
	}
	
	public float GetAxis (string axisType)
	{
		return Input.GetAxis (axisType);
	}
	#endregion
}
