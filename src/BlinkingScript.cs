using UnityEngine;

/// <summary>
/// Subclasses set colour and intensity at most once per CALL_PERIOD (0.05 s).
/// </summary>
internal class BlinkingScript : MonoBehaviour
{

    protected Material mUserMarkerMaterial;

    protected const float CALL_PERIOD = 0.05f;
    private float lastCallTime;
    protected float mDelta = 0.05f;
    protected float mIntensity = 1.0f;
    private float startTime;   //The time when the object was enabled, so we can compare totalPeriod
    public float totalPeriod = -1.0f; //Total time to blink for, -1 for "infinite"

    public void OnEnable()
    {
        MeshRenderer mesh = gameObject.GetComponent<MeshRenderer>();
        mUserMarkerMaterial = mesh.material;

        // Every enable resets to endless blinking; a limit has to be set after OnEnable.
        totalPeriod = -1.0f;
        startTime = Time.time;
    }

    public void Update()
    {
        //if setting for total blink time, and that time has passed. End
        if (totalPeriod > 0.0f && ((startTime + totalPeriod) < Time.time))
        {
            return;
        }

        // Zero means no tick yet: the first tick only starts the clock and draws nothing.
        if (lastCallTime == 0.0f)
        {
            lastCallTime = Time.time;
        }
        else if (lastCallTime + CALL_PERIOD > Time.time)
        {
            return;
        }
        else
        {
            lastCallTime = Time.time;
        }

        UpdateColor();
        UpdateIntensity();
    }

    protected virtual void UpdateColor() { }

    protected virtual void UpdateIntensity() { }
}
