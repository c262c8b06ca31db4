/*
 * Swings objectToMove back and forth around pivotPoint's up axis like a pendulum, across a range
 * of maxAngle centred on zero. Each FixedUpdate, GetAngle turns timeMarker / actualDuration into
 * an absolute angle through the tween function and returns only the change since the previous
 * step, which RotateAround applies. timeMarker runs forward or backward with positiveRotation;
 * reaching either end flips the direction and starts a pause of waitTimeAtEnds. StartScript
 * toggles the motion on and off.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Rotate Object Around Point")]
public class LDRotateObjectAroundPoint : LDScript
{
    public bool isActive = true;
    public bool allowInspectorChanges;
    public Transform objectToMove;
    public Transform pivotPoint;
    public float pathDuration = 6;
    public float maxAngle = 90;
    public float startAngle = 45;
    public float waitTimeAtEnds;
    public bool positiveRotation = true;
    public bool rotateObjectAroundOwnAxis;
    public TweenInterpolation.TweenType tweenType;

    Quaternion initialRotation;
    TweenInterpolation.TweenFunction tweenFunction;
    float currentAngle;
    float timeMarker = 0;
    float actualDuration;
    float waitTimeLeft;

    void Start()
    {
        if (objectToMove == null)
            objectToMove = transform;

        initialRotation = objectToMove.rotation;

        SetVariables();
        // Example: startAngle 45, maxAngle 90, pathDuration 6 gives timeMarker 45 / 90 * 6 = 3,
        // halfway along the path in time.
        timeMarker = Mathf.Clamp(startAngle, 0, maxAngle) / maxAngle * actualDuration;
    }

    void SetVariables()
    {
        tweenFunction = TweenInterpolation.GetFunctionByType(tweenType);

        actualDuration = pathDuration;
    }

    void FixedUpdate()
    {
        if (!isActive) return;

        if (waitTimeLeft > 0)
        {
            waitTimeLeft -= Time.fixedDeltaTime;
            return;
        }
        // pivotPoint must be set, since its position and up axis are read on every physics step.
        objectToMove.RotateAround(pivotPoint.position, pivotPoint.up, GetAngle());

        // Putting the start rotation back each step keeps the orientation fixed, so only the
        // position orbits.
        if (!rotateObjectAroundOwnAxis)
            objectToMove.transform.rotation = initialRotation;
    }

    float GetAngle()
    {
        float keyframe = timeMarker / actualDuration;

        float newAngle = tweenFunction.Invoke(maxAngle * -0.5f, maxAngle, keyframe);
        // currentAngle keeps the last absolute angle so each call returns a delta, not a total.
        float rotateAngle = newAngle - currentAngle;
        currentAngle = newAngle;

        if (positiveRotation)
        {
            // Clamping keeps keyframe within 0 to 1 even after the wait at an end.
            timeMarker = Mathf.Clamp(timeMarker + Time.fixedDeltaTime, 0, actualDuration);

            if (currentAngle >= maxAngle * 0.5f)
            {
                // Snapping to the exact end makes the next delta, in the other direction, measured
                // from the true limit.
                currentAngle = maxAngle * 0.5f;
                positiveRotation = !positiveRotation;
                // With allowInspectorChanges, tweenType and pathDuration are reread at each end,
                // so edits take effect on the next swing.
                if (allowInspectorChanges) SetVariables();
                waitTimeLeft = waitTimeAtEnds;
            }
        }
        else
        {
            timeMarker = Mathf.Clamp(timeMarker - Time.fixedDeltaTime, 0, actualDuration);

            if (currentAngle <= maxAngle * -0.5f)
            {
                currentAngle = maxAngle * -0.5f;
                positiveRotation = !positiveRotation;
                if (allowInspectorChanges) SetVariables();
                waitTimeLeft = waitTimeAtEnds;
            }
        }
        return rotateAngle;
    }

    public override void StartScript()
    {
        // A toggle, so a second StartScript stops the swing and a third resumes it from where it
        // stopped.
        isActive = !isActive;
    }

    public override void EndScript()
    {
        goToNextScript();
    }
}
