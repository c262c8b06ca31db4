/*
 * Applies a velocity change to a rigidbody, either all at once when the script starts, when
 * duration is zero or less, or spread over physics steps from start until EndScript clears the
 * start time.
 */
using UnityEngine;

public class BoostRigidbody : LDScript {

    public Rigidbody toBoost;
    public Vector3 velocity = Vector3.forward * 15;
    public Space velocitySpace = Space.Self;

    /// <summary>
    /// A value of -1 means no timed boost is running; FixedUpdate only pushes while this is
    /// positive.
    /// </summary>
    private float timeStart = -1;

    //Get the world force
    private Vector3 GetWorldForce()
    {
        if (velocitySpace == Space.World)
        {
            return velocity;
        }
        return transform.rotation * velocity;
    }

    private void OnDrawGizmosSelected()
    {
        Debug.DrawRay(transform.position, GetWorldForce(), Color.red);
    }


    public override void StartScript( )
    {
        if (toBoost)
        {
            if (duration > 0.0f)
            {
                timeStart = Time.time;
            }
            else
            {
                toBoost.AddForce(GetWorldForce(), ForceMode.VelocityChange);      
            }
        } else
        {
            Debug.LogError("Car is not set for Boost Car script!");
        }
    }

    public void FixedUpdate() {
        if (timeStart > 0.0f)
        {
            // Each step adds fixedDeltaTime/duration of the velocity, so the total over duration
            // seconds equals it: duration 2 and step 0.02 give 1% per step, 100 steps.
            toBoost.AddForce(Time.fixedDeltaTime / duration * GetWorldForce(), ForceMode.VelocityChange);
        }
    }

    public override void EndScript()
    {
        timeStart = -1;
    }
}
