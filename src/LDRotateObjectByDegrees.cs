/*
 * Turns objectToRotate by rotationDegrees over rotationTime seconds. StartScript fixes the start
 * and end rotations, starts a Timer in milliseconds and subscribes DoUpdate to "FrameUpdate".
 * DoUpdate slerps by the elapsed fraction, then snaps to the end rotation and unsubscribes once
 * the timer elapses.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Rotate Object By Degrees")]
public class LDRotateObjectByDegrees : LDScript
{
    public Vector3 rotationDegrees = new Vector3(0, 90, 0);
    public float rotationTime = 1;
    public Transform objectToRotate;

    private Timer mTimer;
    private Quaternion mStartRotation;
    private Quaternion mEndRotation;

    void DoUpdate(float tm)
    {
        try
        {
            if (mTimer == null)
                return;

            // The TotalTime check also keeps the division below from dividing by zero.
            if (mTimer.Elapsed || mTimer.TotalTime == 0)
            {
                objectToRotate.transform.rotation = mEndRotation;
                mTimer = null;
                NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
                return;
            }
            float timeMarker = mTimer.Time / mTimer.TotalTime;
            objectToRotate.rotation = Quaternion.Slerp(mStartRotation, mEndRotation, timeMarker);
        }
        catch (System.Exception)
        {
            NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
        }
    }

    public override void StartScript()
    {
        if (objectToRotate == null)
            objectToRotate = transform;

        // Calling StartScript again mid-turn starts from the current rotation, so repeated calls
        // add up rather than reset.
        mStartRotation = objectToRotate.rotation;
        // Multiplying on the right applies rotationDegrees in the object's own axes; (0, 90, 0)
        // turns it 90 degrees about its own up.
        mEndRotation = mStartRotation * Quaternion.Euler(rotationDegrees);
        // A zero time is replaced by 0.1 seconds, which becomes a 100 ms Timer below.
        if (rotationTime == 0f)
        {
            Debugger.LogWarning("LDRotateObjectByDegrees - invalid rotation time. Setting to 0.1 seconds...");
            rotationTime = 0.1f;
        }
		mTimer = new Timer((int)(rotationTime * 1000));
        NotificationService<float>.AddListener("FrameUpdate", DoUpdate);
    }

    public override void EndScript()
    {
        // EndScript does not stop a turn in progress; it only runs the next script.
        goToNextScript();
    }

    void OnDestroy()
    {
        NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
    }
}
