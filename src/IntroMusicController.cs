/*
 * Holds a list of music clips and exposes the first instance that ran Start through Instance;
 * later instances don't replace it.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntroMusicController : MonoBehaviour {
    public List<AudioClip> audioSources = new List<AudioClip>();

    private static IntroMusicController mInstance = null;
    public static IntroMusicController Instance {
        get {
            return mInstance;
        }
    }

    private void Start( ) {
        if (mInstance == null) {
            mInstance = this;
        }
    }
}
