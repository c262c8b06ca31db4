/*
 * Each frame this object is placed at LookPosition, offset from LookFrom when that is set, and
 * turned toward a target, with LookToPosition taking precedence over LookTo. A target change
 * blends the look direction from the old target to the new one over rotationLerpTime seconds,
 * after which it looks straight at the target.
 */
using UnityEngine;

public class Looker : MonoBehaviour
{
    public GameObject LookFrom;
    public Vector3 LookPosition;
    public Vector3? LookToPosition;
    public GameObject LookTo;
    public float rotationLerpTime;

    private float targetChangetTime;
    private Vector3 startCenter = Vector3.zero;
    private Vector3 prevTarget = Vector3.zero;

    void Update()
    {
        if (LookFrom != null)
        {
            this.transform.position = LookFrom.transform.position + LookPosition;
        }
        else
        {
            this.transform.position = LookPosition;
        }

        Vector3 target = Vector3.zero;
        if (LookToPosition != null)
        {
            target = (Vector3)LookToPosition;
        }
        else if (LookTo != null)
        {
            target = LookTo.transform.position;
        }
        // A zero target counts as none and never restarts the blend; on the first real target the
        // blend starts from the direction of the world origin.
        if ((target != prevTarget) && (target != Vector3.zero))
        {
            targetChangetTime = 0;
            startCenter = prevTarget;

        }
        targetChangetTime += Time.deltaTime;
        prevTarget = target;
        if (targetChangetTime < rotationLerpTime && rotationLerpTime > 0)
        {
            // With rotationLerpTime 0.5, at 0.25 seconds the direction is halfway between the two
            // normalized directions.
            Vector3 rotation = Vector3.Lerp(
                (startCenter - this.transform.position).normalized,
                (target - this.transform.position).normalized,
                targetChangetTime / rotationLerpTime);
            this.transform.rotation = Quaternion.LookRotation(rotation, Vector3.up);
        }
        else
        {
            if (LookToPosition != null)
            {
                this.transform.LookAt((Vector3)LookToPosition);
            }
            else if (LookTo != null)
            {
                this.transform.LookAt(LookTo.transform);
            }
        }

    }
}
