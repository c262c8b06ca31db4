/*
 * Moves obj from a start pose (fromTransform, or obj itself) to the target pose over duration
 * seconds, either around an arc or by a direct slerp. StartScript records the start pose, the arc
 * center and the start time, and LateUpdate then samples GetPosition each frame. EndScript snaps
 * obj to the target and advances the chain. A duration of zero or less skips the motion: obj snaps
 * to the target and the chain advances at once. OnDrawGizmosSelected previews the same path in the
 * editor, and when no transit is running it rewrites the shared start and center fields.
 */
using UnityEngine;

public class LDCarCameraTransition : LDScript
{
    public Transform obj;

    public Transform fromTransform;
    public Transform target;
    public bool useArc = true;
    public float arcRadius = 1f;

    public bool useSmoothAcceleration = true;
    /// <summary>
    /// True only between a StartScript with positive duration and the next EndScript; LateUpdate
    /// and the gizmo both read it.
    /// </summary>
    bool transiting = false;

    Vector3 startPosition;
    Quaternion startRotation;
    /// <summary>
    /// Pivot of the arc path: the midpoint of the start and target positions, pushed along the sum
    /// of their forward vectors.
    /// </summary>
    Vector3 center;

    float startTime;

    public void TriggerSelf()
    {
        TriggerScript(scriptName);
    }

    void Start()
    {
    }
	
	void LateUpdate ()
	{
	    if (transiting)
	    {
	        // k is clamped to 1, so once the duration is over LateUpdate holds the target pose
	        // until EndScript stops the transit.
	        float k = Mathf.Clamp01((Time.time - startTime)/duration);
	        Vector3 pos;
	        Quaternion rot;
	        GetPosition(k, out pos, out rot);
	        obj.position = pos;
	        obj.rotation = rot;
	    }
	}

    /// <summary>
    /// Maps progress k in [0,1] to a pose. The rotation lerps from the start rotation to the
    /// target's current rotation, so a moving target is followed.
    /// </summary>
    void GetPosition(float k, out Vector3 pos, out Quaternion rot)
    {
        if (useSmoothAcceleration)
        {
            // Ease-out: k=0.5 becomes sin(π/4)≈0.707, so the motion starts fast and slows near the
            // end, still reaching 1 at k=1.
            k = Mathf.Sin(k*Mathf.PI/2);
        }

        rot = Quaternion.Lerp(startRotation, target.rotation, k);
        if (useArc)
        {
            // Slerping the offsets from center sweeps both direction and length around the pivot,
            // so the path curves instead of cutting straight across.
            Vector3 v1 = startPosition - center;
            Vector3 v2 = target.position - center;
            pos = Vector3.Slerp(v1, v2, k);
            pos = pos + center;
        }
        else
        {
            pos = Vector3.Slerp(startPosition, target.position, k);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (enabled && target != null && obj != null)
        {
            if (!transiting)
            {
                // Mirrors StartScript's fallback so the preview starts from the same pose the
                // transit would use.
                Transform fromTr = obj;
                if (fromTransform != null)
                {
                    fromTr = fromTransform;
                }
                startRotation = fromTr.rotation;                
                startPosition = fromTr.position;
                
                        // Example: start and target both facing (0,0,1) with arcRadius 1 put the
                        // center half a unit past their midpoint, on the forward side, plus half
                        // of the summed forwards: midpoint + (0,0,1).
                        center = (fromTr.position + target.position)*0.5f;
                        center +=
                            (fromTr.forward + target.forward)*this.arcRadius*0.5f;
  
            }

            Vector3 prevPos = obj.position;
            Vector3 p;
            Quaternion r;
            // Draws white segments along sampled positions and blue rays two units long along each
            // sampled forward, starting from obj's current position.
            for(float k = 0f; k <= 1f; k+= 0.1f)
            {
                GetPosition(k, out p, out r);
                Gizmos.color = Color.white;
                Gizmos.DrawLine(prevPos, p);
                Gizmos.color = Color.blue;
                Gizmos.DrawRay(p, r* Vector3.forward * 2f);
                prevPos = p;
            }
        }
    }


    /// <summary>
    /// Requires target to be set; it is dereferenced without a check in both branches.
    /// </summary>
    public override void StartScript()
    {
        // == also treats a destroyed object as null, which the ?? operator does not.
        if (obj == null) obj = transform;

        if (fromTransform == null) fromTransform = obj;

        transiting = duration > 0f;

        if (transiting)
        {
            startRotation = fromTransform.rotation;
            startPosition = fromTransform.position;
            startTime = Time.time;
            center = (fromTransform.position + target.position) * 0.5f;
            center += (fromTransform.forward + target.forward) * this.arcRadius * 0.5f;
        }
        else
        {
            obj.position = target.position;
            obj.rotation = target.rotation;
            goToNextScript();
        }


    }

    public override void EndScript()
    {
        // Guarded so an instant transit, which already advanced in StartScript, does not advance
        // the chain a second time.
        if (transiting)
        {
            obj.position = target.position;
            obj.rotation = target.rotation;
            goToNextScript();
        }
        
        transiting = false;
    }

   
}
