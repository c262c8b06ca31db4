/*
 * Holds a list of ambiance audio clips. Instance is the first instance whose Start ran, stays null
 * until then, and later instances don't replace it.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntroAmbianceController : MonoBehaviour {
    
    public List<AudioClip> audioSources = new List<AudioClip>();
    private static IntroAmbianceController mInstance = null;
    
    public static IntroAmbianceController Instance
    {
        get { return mInstance; }
    }
    
	// Use this for initialization
	void Start ()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
	}
}
