/*
 * Two mobile input sources implement IEnvironmentController. They turn on-screen joysticks and
 * screen taps into the movement, rotation and jump answers a Controller reads. OnEnable must run
 * first, because it finds the sticks by object name and stores the parent whose position the tap
 * target is measured from. Each frame, OnUpdate raycasts from a held press, puts a small red
 * marker at the hit point and keeps that point as a walk target. The direction queries then report
 * which side of the parent's forward and right axes the target lies on, and the target clears once
 * the parent is close.
 */
using UnityEngine;

#region JoystickController

public class JoystickAndRaycastMobileController : IEnvironmentController
{
    private Controller parent;
    private Joystick moveJoystick;
    private Joystick cameraJoystick;
    /// <summary>
    /// Null means no tap target; while set, the movement queries follow the target instead of the
    /// move stick.
    /// </summary>
    private RaycastHit? lastHit;
    /// <summary>
    /// Dead zone: stick values between -0.01 and 0.01 count as idle.
    /// </summary>
    private float cMinFloat = 0.01f;
    private float lastAngle;

    public bool ForwardMovement()
    {
        if (lastHit != null)
        {
            // Only the sign matters, so the vector is not normalized; a target two units straight
            // behind gives a negative dot, which makes BackwardMovement true instead.
            return Vector3.Dot(parent.gameObject.transform.forward, lastHit.Value.point - parent.position) > 0;
        }

        return moveJoystick.position.y > cMinFloat;
    }

    public bool BackwardMovement()
    {
        if (lastHit != null)
        {
            return Vector3.Dot(parent.gameObject.transform.forward, lastHit.Value.point - parent.position) < 0;
        }

        return moveJoystick.position.y < -cMinFloat;
    }

    public bool LeftMovement()
    {
        if (lastHit != null)
        {
            // A target exactly ahead gives a dot of 0, so neither LeftMovement nor RightMovement
            // is true.
            return Vector3.Dot(parent.gameObject.transform.right, (lastHit.Value.point - parent.position).normalized) < 0;
        }

        // Without a target there is no strafing; the stick's x is only exposed through GetAxis.
        return false;
    }

    public bool RightMovement()
    {
        if (lastHit != null)
        {
            return Vector3.Dot(parent.gameObject.transform.right, (lastHit.Value.point - parent.position).normalized) > 0;
        }

        return false;
    }

    public bool RightRotation()
    {
        return cameraJoystick.position.x > cMinFloat;
    }

    public bool LeftRotation()
    {
        return cameraJoystick.position.x < -cMinFloat;
    }

    public void OnEnable(Controller parent)
    {
        // Needs objects named LeftJoystick and RightJoystick in the scene; if Find returns null,
        // the GetComponent call throws.
        GameObject leftJoyStick = GameObject.Find("LeftJoystick");
        moveJoystick = leftJoyStick.GetComponent<Joystick>();

        GameObject rightJoyStick = GameObject.Find("RightJoystick");
        cameraJoystick = rightJoyStick.GetComponent<Joystick>();

        this.parent = parent;
    }

    public void OnDisable()
    {
        // After this, OnEnable must run again before OnUpdate or any stick query, since both
        // dereference these fields.
        cameraJoystick = null;
        moveJoystick = null;
    }

    /// <summary>
    /// Holds last frame's jump state: the first held frame passes true, later held frames pass
    /// false, and the frame after release sends false once and resets.
    /// </summary>
    private bool jumpWasEnabled = false;
    private GameObject sphere;

    public float OnUpdate()
    {
        if (JumpEnabled())
        {
            parent.OnInputEvent(!jumpWasEnabled, Controller.InputEventType.Jump, KeyCode.Space);
            jumpWasEnabled = true;
        }
        else if (jumpWasEnabled)
        {
            parent.OnInputEvent(false, Controller.InputEventType.Jump, KeyCode.Space);
            jumpWasEnabled = false;
        }

        // Targets are taken only from presses that touch neither stick and are not over a UI
        // widget, so stick drags never set a target.
        if (Input.GetMouseButton(0) && moveJoystick.tapCount == 0 && cameraJoystick.tapCount == 0 && !UIManager.Instance.isMouseOverWidget)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray.origin, ray.direction, out hit, 50f))
            {
                if (sphere != null)
                {
                    GameObject.Destroy(sphere);
                    sphere = null;
                }

                // On the press frame the hit object gets down and up messages together;
                // DontRequireReceiver keeps objects without handlers from raising errors.
                if (hit.collider != null && Input.GetMouseButtonDown(0))
                {
                    hit.collider.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
                    hit.collider.SendMessage("OnMouseDownAsButton", null, SendMessageOptions.DontRequireReceiver);

                    hit.collider.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                    hit.collider.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
                }

                // The marker is rebuilt every held frame, with its collider off so later raycasts
                // pass through it.
                sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                sphere.GetComponent<Collider>().enabled = false;
                sphere.GetComponent<Renderer>().material.color = Color.red;
                sphere.transform.position = hit.point;
                sphere.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                lastHit = hit;
            }
            else
            {
                if (lastHit != null)
                {
                    // On a miss, the old target's collider first gets the up messages, then the
                    // target is dropped.
                    lastHit.Value.collider.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
                    lastHit.Value.collider.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
                }

                lastHit = null;
            }
        }

        // The target clears when its squared distance is under 0.1 (about 0.32 units) or when the
        // move stick leaves its dead zone, letting the stick take over.
        if ((lastHit != null && (lastHit.Value.point - parent.position).sqrMagnitude < 0.1)
            || System.Math.Abs(moveJoystick.position.y) > cMinFloat)
        {
            if (sphere != null)
            {
                GameObject.Destroy(sphere);
            }

            lastHit = null;
        }

        float deltaAngle = 0f;

        // While the camera stick is untouched, lastAngle follows its x, so the first step
        // after a touch is measured from where the touch began.
        if (cameraJoystick.tapCount == 0)
        {
            lastAngle = (int)cameraJoystick.position.x;
        }

        // The stick x is cut to whole units, so the camera only turns once the stick crosses
        // an integer step. For example, moving from 0.4 to 1.2 gives 1 - 0 = 1 on the first
        // held frame, then 0 until it reaches 2.
        float delta = (int)cameraJoystick.position.x - lastAngle;
        // Only a single-finger touch turns the camera; a tapCount of 2 is read as a jump instead.
        if ((delta != 0) && (cameraJoystick.tapCount == 1))
        {
            deltaAngle = delta;
            lastAngle = (int)cameraJoystick.position.x;
        }

        return deltaAngle;
    }

    public bool StrafeButton()
    {
        return false;
    }

    public float GetTurningFactor()
    {
        // The factor is 1 whenever the camera stick is past the dead zone on either side,
        // otherwise 0.
        return (LeftRotation() || RightRotation()) ? 1 : 0;
    }

    public bool JumpEnabled()
    {
        return cameraJoystick.tapCount == 2;
    }

    public bool HasTurningFactor()
    {
        return true;
    }

    public bool HasMovingDirection()
    {
        return lastHit != null;
    }

    /// <summary>
    /// Call only when HasMovingDirection is true, since reading Value on a null lastHit throws. The
    /// vector is flattened, for example (3,5,4) becomes (0.6,0,0.8).
    /// </summary>
    public Vector3 GetMovingDirection()
    {
        Vector3 direction = lastHit.Value.point - parent.position;
        direction.y = 0;
        direction.Normalize();

        return direction;
    }

    public float GetAxis(string axisType)
    {
        // Maps axis names to the move stick; any other name yields 0.
        if (axisType == "Vertical")
        {
            return moveJoystick.position.y;
        }
        else if (axisType == "Horizontal")
        {
            return moveJoystick.position.x;
        }
        else
        {
            return 0f;
        }
    }
}

#endregion

#region JoypadController

/// <summary>
/// Stores the target as a Vector3 with Vector3.zero meaning none, so a hit exactly at the world
/// origin counts as no target.
/// </summary>
public class JumpAndRaycastMobileController : IEnvironmentController
{
    private Controller parent;
    private Joystick cameraJoystick;
    private Vector3 lastHit = Vector3.zero;

    public bool ForwardMovement()
    {
        if (lastHit != Vector3.zero)
        {
            return Vector3.Dot(parent.gameObject.transform.forward, lastHit - parent.position) > 0;
        }

        return false;
    }

    public bool BackwardMovement()
    {
        if (lastHit != Vector3.zero)
        {
            return Vector3.Dot(parent.gameObject.transform.forward, lastHit - parent.position) < 0;
        }

        return false;
    }

    public bool LeftMovement()
    {
        if (lastHit != Vector3.zero)
        {
            float dot = Vector3.Dot(parent.gameObject.transform.right, (lastHit - parent.position).normalized);
            return dot < 0;
        }

        return false;
    }

    public bool RightMovement()
    {
        if (lastHit != Vector3.zero)
        {
            float dot = Vector3.Dot(parent.gameObject.transform.right, (lastHit - parent.position).normalized);
            return dot > 0;
        }

        return false;
    }

    public bool RightRotation()
    {
        // There is no dead zone here: any nonzero stick x counts as rotation.
        return cameraJoystick.position.x > 0;
    }

    public bool LeftRotation()
    {
        return cameraJoystick.position.x < 0;
    }

    public void OnEnable(Controller parent)
    {
        GameObject rightJoyStick = GameObject.Find("RightJoystick");
        cameraJoystick = rightJoyStick.GetComponent<Joystick>();
        this.parent = parent;
    }

    public void OnDisable()
    {
        cameraJoystick = null;
    }

    private GameObject sphere;

    public float OnUpdate()
    {
        // This raycast has no distance limit and only runs while the camera stick is untouched.
        if (Input.GetMouseButton(0) && cameraJoystick.tapCount == 0)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (Physics.Raycast(ray.origin, ray.direction, out hit))
            {
                if (sphere != null)
                {
                    // DestroyImmediate removes the old marker in the same frame before the new one
                    // is made.
                    GameObject.DestroyImmediate(sphere);
                }

                sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                sphere.GetComponent<Collider>().enabled = false;
                sphere.GetComponent<Renderer>().material.color = Color.red;
                sphere.transform.position = hit.point;
                sphere.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
                lastHit = hit.point;
            }
            else
            {
                lastHit = Vector3.zero;
            }
        }

        // Unlike the first class, this compares the unsquared distance against 0.1 units.
        if ((lastHit - parent.position).magnitude < 0.1 && lastHit != Vector3.zero)
        {
            if (sphere != null)
            {
                GameObject.DestroyImmediate(sphere);
            }

            lastHit = Vector3.zero;
        }

        // Returns 0 while a target is active and the frame time otherwise, for example about
        // 0.0167 at 60 frames per second.
        return lastHit != Vector3.zero ? 0 : Time.deltaTime;
    }

    public bool StrafeButton()
    {
        return false;
    }

    public bool JumpEnabled()
    {
        // Jump is only answered when queried; this class never pushes input events to the parent.
        return cameraJoystick.tapCount == 2;
    }

    public bool HasTurningFactor()
    {
        return true;
    }

    public float GetTurningFactor()
    {
        // HasTurningFactor reports true, but the factor is always 0. With HasMovingDirection
        // false, movement comes only from the four directional queries.
        return 0f;
    }

    public bool HasMovingDirection()
    {
        return false;
    }

    public Vector3 GetMovingDirection()
    {
        return Vector3.zero;
    }

    public float GetAxis(string axisType)
    {
        return 0f;
    }
}

#endregion
