using UnityEngine;
using System;

/// <summary>
/// Drives a wind strength that eases toward a randomly chosen target and shows the particle
/// emitters and sound for the current wind type.
/// </summary>
public class WindScript : MonoBehaviour
{
    /// <summary>
    /// Values are used as indices into mWindStrengths and as suffixes of particle child names, so
    /// order and names must match both.
    /// </summary>
    internal enum WindType
    {
        None = 0,
        WeakLeft,
        StrongLeft,
        WeakRight,
        StrongRight
    }

    const float cStartingNoWindPeriod = 5.0f;
    const float cWindTypeChangeSpeed = 0.0002f;
    const float cWindChangeDuration = 10.0f;
    const float cWeakWindSpawnAdjustment = 0.1f;
    const float cStrongWindSpawnAdjustment = 0.2f;

    /// <summary>
    /// Positive strengths are left winds and negative are right winds; entries must stay in
    /// WindType order.
    /// </summary>
    float[] mWindStrengths =
    {
        // WindType order
        0.00f,  // None,
        0.01f,  // WeakLeft, 
        0.015f, // StrongLeft, 
        -0.01f, // WeakRight,
        -0.015f // StrongRight
    };

    private float  mCurrentWindStrength;
    private WindType mCurrentWindType;
    private bool mChangeWindSpeed = false;
    private float mChangeWindTime;

    //particleName prifix to be used when particles are dynamically generated
    const string cWindParticlePrefix = "Particle_EggDrop_";

    public float currentWindStrength  { get { return mCurrentWindStrength; } }

    public Transform miniGameRoot;

    private static WindScript mInstance;
    /// <summary>
    /// Lazily attaches a new WindScript to the "_WindScript" object; returns null when that object
    /// is absent.
    /// </summary>
    public static WindScript Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject WindScriptObj = GameObject.Find("_WindScript");
                if (null != WindScriptObj)
                {
                    mInstance = WindScriptObj.AddComponent<WindScript>();
                }
            }
            return mInstance;
        }
    }

    public void StartWind()
    {
        enabled = true;
        // Only the strength is reset, so a wind type left from an earlier run is kept and its
        // particles are restarted below.
        mCurrentWindStrength = mWindStrengths[(int)WindType.None];

        miniGameRoot = MiniGameManager.Instance.FindMiniGameObject().transform;

        //start with No wind at the brgining
        StartWindParticle(mCurrentWindType);
    }


    public float GetSpawnPosAdjusment()
    {
        // Returns only a magnitude, never a signed value, so the caller has to apply the
        // direction.
        if (Instance.mCurrentWindType == WindType.StrongLeft || Instance.mCurrentWindType == WindType.StrongRight)
        {
            /*
             * Adjust the platform Spawn position in WindScript according to wind direction and speed. 
             * The logic is that the wind will affect the platform position after x length to the because 
             * by the time the egg reaches the platform, the platform will sync to current wind speed. 
             * In this implementation we are adjusting the position by 2 by extrapolation of the egg speed,
             * egg gravity and wind speed (multipled to time the egg takes to reach the platform). This needs
             * further work to reach the decimalpoint where normal platforms can slip near the edges.  
             */
            return cStrongWindSpawnAdjustment;
        }
        else if (Instance.mCurrentWindType == WindType.WeakLeft || Instance.mCurrentWindType == WindType.WeakRight)
        {
            return cWeakWindSpawnAdjustment;
        }

        return 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        // If the Game is Pause, Exit
        if (MiniGameManager.Instance.IsPaused)
            return;

        //make sure this is the active minigame
        if (!enabled)
            return;

        // Set by ChangeWindDirection; consumed on the next unpaused, enabled frame.
        if (mChangeWindSpeed)
        {
            //this to make sure that the next selected Random number is not same as current wind type
            WindType newWindType;

            do
            {
                // Picks any type including None; the loop rejects the current type, so the wind
                // always changes.
                newWindType = (WindType)(UnityEngine.Random.Range(0, System.Enum.GetNames(typeof(WindType)).GetLength(0)));
            } while (newWindType == mCurrentWindType);

            mCurrentWindType = newWindType;

            //start the respsctive wind particle
            StartWindParticle(mCurrentWindType);
            mChangeWindSpeed = false;
            // Starts the window after which the wind falls back to None.
            mChangeWindTime = Time.time;
        }

        if (mChangeWindTime > 0.0f)
        {
            // After cWindChangeDuration (10 s) the wind returns to None; zero in mChangeWindTime
            // means no change is pending.
            if (Time.time > mChangeWindTime + cWindChangeDuration)
            {
                mCurrentWindType = WindType.None;
                StartWindParticle(mCurrentWindType);
                mChangeWindTime = 0.0f;
            }
        }


        // Moves by a fixed step per frame, not per second, so the ramp speed depends on frame
        // rate. For example, from 0 to 0.015 takes about 75 frames at 0.0002 per frame.
        if (mCurrentWindStrength != mWindStrengths[(int)mCurrentWindType])
        {
            if (mCurrentWindStrength < mWindStrengths[(int)mCurrentWindType])
            {
                // The fixed step can overshoot the target, so the strength may step back and forth
                // around it.
                mCurrentWindStrength = mCurrentWindStrength + cWindTypeChangeSpeed;
            }
            else
            {
                mCurrentWindStrength = mCurrentWindStrength - cWindTypeChangeSpeed;
            }
        }
    }

    public void ChangeWindDirection()
    {
        mChangeWindSpeed = true;
    }

    public void StopWind()
    {
        enabled = false;
    }

    public void KillWind()
    {
        // Only drops the static reference; the component stays on its object and the next Instance
        // access adds another one.
        mInstance = null;
    }

    private void StartWindParticle(WindType currentWindType)
    {
        // Without a root set by StartWind there is nothing to toggle.
        if (null == miniGameRoot)
        {
            return;
        }


        //turnj off all particle emitt first
        foreach (string currParticleType in System.Enum.GetNames(typeof(WindType)))
        {
            // Every non-None type needs a child named prefix plus type name, because this lookup's
            // result is used without a null check.
            if (currParticleType != WindType.None.ToString())
            {
                Transform currParticle;
                currParticle = miniGameRoot.FindChild(cWindParticlePrefix + currParticleType);
                ParticleEmitter[] currWindParticleList = currParticle.GetComponentsInChildren<ParticleEmitter>();
                foreach (ParticleEmitter currParticleEmit in currWindParticleList)
                {
                    currParticleEmit.emit = false;
                }
            }

        }

        // Emitters were all switched off above, so for None nothing more is needed.
        switch (currentWindType)
        {
            case WindType.WeakLeft:
            case WindType.StrongLeft:
            case WindType.WeakRight:
            case WindType.StrongRight:
                AudioClip audioClip;
                Transform currParticle;
                currParticle = miniGameRoot.FindChild(cWindParticlePrefix + currentWindType.ToString());

                if (null != currParticle)
                {
                    if(currentWindType == WindType.StrongLeft || currentWindType == WindType.StrongRight)
                    {
                        audioClip = SoundManager.Instance.GetActiveMusicController().GetMiniGameClip("SFX_mini_game_egg_drop_wind_heavy");
                        SoundManager.Instance.Play(audioClip, SoundManager.VolumeSource.Sounds, false);
                    }                
                    else
                    {
                        audioClip = SoundManager.Instance.GetActiveMusicController().GetMiniGameClip("SFX_mini_game_egg_drop_wind_light");
                        SoundManager.Instance.Play(audioClip, SoundManager.VolumeSource.Sounds, false);
                    }
                    
                    ParticleEmitter[] currWindParticleList = currParticle.GetComponentsInChildren<ParticleEmitter>();
                    foreach (ParticleEmitter currParticleEmit in currWindParticleList)
                    {
                        currParticleEmit.emit = true;
                    }
                }

                break;
            case WindType.None:
            default:
                break; 
        }
    }

}
