using UnityEngine;

[AddComponentMenu("Scripts/Cameras/Free")]
public class FreeCamera : CameraScript
{
    public float movementSpeed = 1.0f;
    public float rotationSpeed = 1.0f;
    public bool allowRecording;

    private Vector3 mPosMovement;
    private Vector2 mRotMovement;
    private float mStart;
    private bool mPlaying;
    private SplineV mSplineV = new SplineV();
    private SplineQ mSplineQ = new SplineQ();

    /// <summary>
    /// Drags add to velocities that Update applies and decays.
    /// </summary>
    public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {
        if (dragging)
        {
            // Zooming is performed by moving the camera back and forth
            if (Mouse.Instance.IsButtonDown(KeyCode.Mouse2))
            {
                // Middle-button drag moves along local z. A positive delta.y moves the camera
                // backward.
                Vector3 forwardMovement = new Vector3(0.0f, 0.0f, -delta.y);
                mPosMovement += transform.rotation * (forwardMovement * 0.0005f * movementSpeed);
            }

            // Left click rotates the camera, right click moves it sideways
            if (Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
            {
                // Vertical drag pitches and horizontal drag yaws. The left button takes precedence
                // over the right.
                mRotMovement.x += delta.y * 0.005f * rotationSpeed;
                mRotMovement.y += delta.x * 0.005f * rotationSpeed;
            }
            else if (Mouse.Instance.IsButtonDown(KeyCode.Mouse1))
            {
                Vector3 sideMovement = new Vector3(delta.x, -delta.y, 0.0f);
                mPosMovement += transform.rotation * (sideMovement * 0.0005f * movementSpeed);
            }
        }
    }

    public override void OnKey(KeyCode key, bool isDown)
    {
        if (!allowRecording)
        {
            return;
        }

        // Keys act on release only. 1 adds a key 2.5 s after the last one, the first at time 0; 2
        // starts playback; 0 clears the path.
        if (key == KeyCode.Alpha1)
        {
            if (!isDown)
            {
                if (mSplineV.isValid)
                {
                    mSplineV.AddKey(mSplineV.endTime + 2.5f, transform.position);
                    mSplineQ.AddKey(mSplineQ.endTime + 2.5f, transform.rotation);
                }
                else
                {
                    mSplineV.AddKey(0f, transform.position);
                    mSplineQ.AddKey(0f, transform.rotation);
                }
            }
        }
        else if (key == KeyCode.Alpha2)
        {
            if (!isDown)
            {
                mPlaying = true;
                mStart = Time.time;
            }
        }
        else if (key == KeyCode.Alpha0)
        {
            if (!isDown)
            {
                mSplineV.Clear();
                mSplineQ.Clear();
            }
        }
    }

    public void Update()
    {
        if (CameraController.Instance.activeCamera == this)
        {
            // If we're playing back a recording, there's nothing much to do but to update the position and exit
            if (mPlaying)
            {
                transform.position = mSplineV.Sample(Time.time - mStart, true);
                transform.rotation = mSplineQ.Sample(Time.time - mStart, true);
                // Playback ends once elapsed time passes the position spline's end time.
                mPlaying = Time.time < mStart + mSplineV.endTime;
                return;
            }

            // Free camera keeps track of movement and rotation separately as they are relative to different directions
            Vector3 posMove = Vector3.zero;
            Vector2 rotMove = Vector2.zero;

            // The movement is frame-rate independent and works as expected at any frame rate
            int rounds = Mathf.RoundToInt(Time.deltaTime * 1000);

            for (int i = 0; i < rounds; ++i)
            {
                posMove += mPosMovement;
                mPosMovement *= 0.98f;

                rotMove += mRotMovement;
                mRotMovement *= 0.98f;
            }

            // Rotation is applied first
            Vector3 euler = transform.rotation.eulerAngles;
            euler.x += rotMove.x;
            euler.y += rotMove.y;

            // Keeps yaw within 0–360.
            while (euler.y < 0f)
            {
                euler.y += 360f;
            }

            while (euler.y > 360f)
            {
                euler.y -= 360f;
            }

            // eulerAngles reports pitch as 0–360, so 350 becomes -10 before the ±80 clamp. Roll is
            // always reset to 0.
            if (euler.x > 180)
            {
                euler.x = euler.x - 360;
            }

            euler.x = Mathf.Clamp(euler.x, -80f, 80f);
            transform.rotation = Quaternion.Euler(euler.x, euler.y, 0.0f);

            // Move the camera after rotation has been applied
            transform.position = transform.position + posMove;
        }
    }
}
