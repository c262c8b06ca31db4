using UnityEngine;

// projectile controller
public class ProjectileController : MonoBehaviour
{
    /// <summary>
    /// Seconds between a hit and hiding the projectile before it can fire again.
    /// </summary>
    private float mTimeDelay;		// time delay
    private float mTimeOut;			// time out
    /// <summary>
    /// Zero means no flight is being timed.
    /// </summary>
    private float mStartTime;		// star time
    private float mHitTime;			// hit time
    private bool mHideOnHit;		// hide on hit
    private bool mCanFire = true;	// can fire

    // time delay
    public float timeDelay
    {
        get {return mTimeDelay; }
        set {mTimeDelay = value; }
    }

    // time out
    public float timeOut
    {
        get { return mTimeOut; }
        set { mTimeOut = value; }
    }

    // hide on hit
    public bool hideOnHit
    {
        get { return mHideOnHit; }
        set { mHideOnHit = value; }
    }

    // can fire
    public bool canFire
    {
        get { return mCanFire; }
    }

    /// <summary>
    /// Fire the specified position and velocity.
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="velocity">Velocity.</param>
    public void Fire(Vector3 position,      // position
                        Vector3 velocity)   // velocity
    {
        // set position
        transform.position = position;

        // set angular velocity
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        // set velocity
        GetComponent<Rigidbody>().velocity = velocity;

        // start time
        mStartTime = Time.time;

        // hit time
        mHitTime = 0.0f;

        // can't fire
        mCanFire = false;
    }

    // Update is called once per frame
    void Update()
    {
        // start time is set
        if (mStartTime > 0.0f && Time.time - mStartTime > mTimeOut)
        {
            // reset start time
            mStartTime = 0.0f;

            // hide if set
            if (hideOnHit)
            {
                // On timeout a reused projectile is treated as if it had hit, so it hides and
                // rearms via the delay.
                OnCollisionEnter(null);
            }
            else
            {
                // destroy after timer ran out
                Destroy(gameObject);
            }
        }
        else if (mHitTime > 0.0f && Time.time - mHitTime > mTimeDelay)
        {
            // hide
            this.gameObject.SetActiveRecursively(false);

            // reset hit time
            mHitTime = 0.0f;

            // can fire
            mCanFire = true;
        }
    }

    // on on collision enter
    void OnCollisionEnter(Collision collision)
    {
        // get trigger
        LDSimpleTrigger simpleTrigger = GetComponent<LDSimpleTrigger>();

        // found
        if (simpleTrigger != null)
        {
            // start
            simpleTrigger.StartScript();
        }

        // remember hit time
        if (mHitTime == 0.0f && mHideOnHit)
        {
            // Only the first hit of a flight is timed, and only for reusable projectiles;
            // destroyable ones never rearm.
            mHitTime = Time.time;
        }
    }
}
