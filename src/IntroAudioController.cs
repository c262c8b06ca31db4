/*
 * Holds an inspector-filled list of audio clips and publishes the first instance to run Start
 * through the static Instance property.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroAudioController : MonoBehaviour
{
    public List<AudioClip> audioSources = new List<AudioClip>();

    private static IntroAudioController mInstance = null;
    public static IntroAudioController Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Start()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }
}
