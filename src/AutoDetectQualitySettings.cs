/*
 * Picks a Unity quality level from the hardware. Init estimates the pixel fill rate, compares it
 * with a need derived from the screen resolution, and applies the highest passing level up to
 * Good. OptimizeBasedOnQuality separately sets a camera to forward rendering, non-directional
 * lightmaps and no v-sync, and turns off named post effects below quality level 4. Callers use the
 * shared Instance.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/Auto Detect Quality Settings")]
public class AutoDetectQualitySettings
{
    public static readonly AutoDetectQualitySettings Instance = new AutoDetectQualitySettings();

    #region private variables
    private float mShaderLevel;
    private float mFillRate;
    private float mVram;
    private float mCpus;
    private float mFillNeed;
    private int mResX;
    private int mResY;
    private int mLevel;

    private AWQualityLevel mOverallHardwareQuality;
    private bool mbSupportsVertex;
    private bool mbSupportsShadows;

    /// <summary>
    /// Multipliers on the fill need: the level rises from n to n+1 only while the fill rate exceeds
    /// fillNeed times mLevelMult[n+1].
    /// </summary>
    private float[] mLevelMult = { 5, 10, 30, 60, 100, 150, 200 };

    private UITextArea mOwner;
    #endregion

    /// <summary>
    /// Call this function to initialize auto detection - we want to kick off detect only when they know graphics quality is too slow and we can help out.
    /// </summary>
    public void Init()
    {
        // see where you stand
        mShaderLevel = SystemInfo.graphicsShaderLevel;
        mFillRate = SystemInfo.graphicsPixelFillrate;
        mVram = SystemInfo.graphicsMemorySize;
        mCpus = SystemInfo.processorCount;

        QualityLevel qualityMode = QualityLevel.Good;
        
        // some OS disable this info.
        if (mFillRate < 0)
        {
            // Fallback when fill rate is unreported. Example: shader level 25 gives 2000, 4 CPUs
            // double it to 4000, and 256 MB of VRAM leaves it unchanged.
            if (mShaderLevel < 10)
                mFillRate = 1000;
            else if (mShaderLevel < 20)
                mFillRate = 1300;
            else if (mShaderLevel < 30)
                mFillRate = 2000;
            else
                mFillRate = 3000;

            if (mCpus >= 6)
                mFillRate *= 3;
            else if (mCpus >= 3)
                mFillRate *= 2;

            if (mVram >= 512)
                mFillRate *= 2;
            else if (mVram <= 128)
                mFillRate /= 2;
        }

        // if ave fps fast we can increase rating...assumes no v-sync.
        float ratio = (Time.frameCount / Time.time);
        // Average frames per second since startup.
        if (ratio >= 50.0f)
        {
            mFillRate = mFillRate * 2.0f;
        }

        // Adjust for resolution
        int nScreenWidth = Screen.width;
        int nScreenHeight = Screen.height;
        // Example: 1920x1080 gives (2073600 + 120000) * 0.00003 = 65.808.
        double fillNeed = ((nScreenWidth) * (nScreenHeight) + 120000) * 0.00003;
        mLevel = 0;
        // Capped at (int)QualityLevel.Good, which is 3. With fill 4000 and need 65.808 the
        // thresholds 658.08, 1974.24 and 3948.48 all pass, so the level ends at 3.
        while (mLevel < (int)qualityMode && mFillRate > fillNeed * mLevelMult[mLevel + 1])
        {
            ++mLevel;
            Debugger.LogComment("Checking level " + ((AWQualityLevel)mLevel).ToString() + " - " + fillNeed * mLevelMult[mLevel + 1] + "  " + Time.time);
        }

        mOverallHardwareQuality = (AWQualityLevel)mLevel;

        // The detected level index is applied directly as Unity's quality level.
        QualitySettings.SetQualityLevel((int)mOverallHardwareQuality);
        Debug.Log("Quality Settings: " + mOverallHardwareQuality.ToString());
    }


    public void OptimizeBasedOnQuality(Camera cam)
    {
        cam.renderingPath = RenderingPath.Forward;

        LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;

        QualitySettings.vSyncCount = 0;

        // Postfx
        if (QualitySettings.GetQualityLevel() < 4)
        {
            if (cam != null)
            {
                #region PostFx
                Behaviour vignette;
                // Finds effects by type name, so this class needs no compile-time reference to
                // their scripts.
                Component vignette1 = cam.GetComponent("Vignetting");
                if (vignette1 != null)
                {
                    vignette = (Behaviour)vignette1;
                    vignette.enabled = false;
                }

                Behaviour shafts;
                Component shafts2 = cam.GetComponent("SunShafts");
                if (shafts2 != null)
                {
                    shafts = (Behaviour)shafts2;
                    shafts.enabled = false;
                }
                #endregion
            }
        }
    }
}
