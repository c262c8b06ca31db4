/*
 * Fades a marker up and down: each Blink call, throttled to one change per CALL_PERIOD, applies an
 * intensity that bounces between 0.5 and 1 to a renderer's material color or to a UI widget's
 * region alpha. The widget form that takes a period stops after that many seconds, and Blink then
 * returns false.
 */
using UnityEngine;


/// <summary>
/// Simply blink material of PlayerMarker object
/// </summary>
class MiniMapUserMarkerBlink
{
    private const float CALL_PERIOD = .125f;   // how often picture in PlayerMarker changed    
    private Material mUserMarkerMaterial;
    private UIWidget mMarker;
    /// <summary>
    /// Step added to mIntensity after each applied change. It reuses CALL_PERIOD as its size, so
    /// one cycle 1, .875, .75, .625, .5, .625, .75, .875 takes eight applied steps.
    /// </summary>
    private float mDelta   = CALL_PERIOD;
    private float mIntensity = 1.0f;
    private float lastCallTime = 0f;

    /// <summary>
    /// A negative value means blink forever; a positive value limits blinking to that many seconds
    /// after construction.
    /// </summary>
    private float totalPeriod = -1f;
    private float startTime = 0f;

    public MiniMapUserMarkerBlink(GameObject userMarker)
    {
        MeshRenderer renderer = userMarker.GetComponent<MeshRenderer>();
        this.mUserMarkerMaterial = renderer.material;
        
        this.totalPeriod = -1f;
    }

    public MiniMapUserMarkerBlink(UIWidget userMarker)
    {
        this.mMarker = userMarker;

        this.totalPeriod = -1f;
    }

    public MiniMapUserMarkerBlink(UIWidget userMarker, float period)
    {
        this.mMarker = userMarker;

        this.totalPeriod = period;
        this.startTime = Time.time;
    }

    public bool Blink()
    {
        if (this.totalPeriod > 0.0f && this.startTime + this.totalPeriod < Time.time)
            return false;

        // don't want blink too often
        if (this.lastCallTime == 0f)
        {
            this.lastCallTime = Time.time;
        }
        else if (this.lastCallTime + CALL_PERIOD > Time.time)
        {
            return true;
        }
        else
        {
            this.lastCallTime = Time.time;
        }

        if (this.mUserMarkerMaterial != null)
        {
            // Red follows the intensity directly, while green is mapped into 0.75 to 1. For
            // example, intensity 0.5 gives red 0.5 and green 0.75.
            this.mUserMarkerMaterial.color = new Color(mIntensity, mIntensity / 2f + 0.5f, 
                                                        mUserMarkerMaterial.color.b, mUserMarkerMaterial.color.a);
        }

        if (this.mMarker != null && this.mMarker.region != null)
        {
            this.mMarker.region.alpha = mIntensity;
        }

        if (this.mIntensity <= 0.5f)
        {
            this.mIntensity = 0.5f;
            this.mDelta = CALL_PERIOD;
        }

        if (this.mIntensity >= 1f)
        {
            this.mIntensity = 1f;
            this.mDelta = -CALL_PERIOD;
        }

        this.mIntensity += this.mDelta;
        return true;
    }
}
