/*
 * While the player is inside this trigger, scene fog is switched on with fogColor and fogDensity;
 * once the player leaves, the fog settings saved just before that override are put back. The
 * trigger callbacks only set mCollision, and Update does the applying and restoring, with
 * mFogEnable marking that an override is in place.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Misc/Modify Fog")]
public class ModifyFog : MonoBehaviour
{
    public Color fogColor = new Color(0,0,0,0);
    public float fogDensity = 0.0f;

    private bool mCollision = false, mFogEnable = false;
    private bool mPreviousFog = false;
    private Color mPreviousFogColor = new Color(0,0,0,0);
    private float mPreviousFogDensity = 0.0f;

    // Use this for initialization
    void Start()
    {
        saveSettings();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == PlayerController.Instance.gameObject)
        {
            mCollision = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == PlayerController.Instance.gameObject)
        {
            mCollision = false;
        }
    }

    //Trigger Update
    void Update()
    {
        if (PlayerController.Instance != null)
        {
            if (mCollision == true)
            {
                // Only color and density are compared; if both already match, nothing is saved or
                // written, so leaving restores nothing.
                if (RenderSettings.fogColor != fogColor || RenderSettings.fogDensity != fogDensity)
                {
                    if (!mFogEnable)
                    {
                        mFogEnable = true;
                        // Saved only on the first override, so the restore values are the ones in
                        // effect before this volume changed them.
                        saveSettings();
                    }
                    RenderSettings.fog = true;
                    RenderSettings.fogColor = fogColor;
                    RenderSettings.fogDensity = fogDensity;
                }
            }
            else
            {
                if (mFogEnable)
                {
                    mFogEnable = false;
                    RenderSettings.fog = mPreviousFog;
                    RenderSettings.fogColor = mPreviousFogColor;
                    RenderSettings.fogDensity = mPreviousFogDensity;
                }
            }
        }
    }

    private void saveSettings()
    {
        mPreviousFog = RenderSettings.fog;
        mPreviousFogColor = RenderSettings.fogColor;
        mPreviousFogDensity = RenderSettings.fogDensity;
    }
}
