/*
 * Plays an ambient clip on a named object. The argument "objectName|clipName" is split at the
 * first '|' into at most two parts, and the clip is looked up by name in IntroAmbianceController's
 * audioSources.
 */
using System;
using UnityEngine;

public class AmbianceController: MonoBehaviour
{

    GameObject GO;

    public void CallAmbiance(string ObjectToAnimateAndAudio)
    {
        string[] s = new string[1];
        s[0] = "|";
        string[] ObjName_And_AudioName = ObjectToAnimateAndAudio.Split(s, 2, StringSplitOptions.None);
        GO = GameObject.Find(ObjName_And_AudioName[0]);
		if(GO != null && GO.GetComponent<AudioSource>() != null)
		{
	        AudioClip ac = null;
	        foreach (AudioClip audio in IntroAmbianceController.Instance.audioSources)
	        {
	            if (audio.name == ObjName_And_AudioName[1])
	            {
	                ac = audio;
	                break;
	            }
	        }

	        // If no clip matches, the object's AudioSource is stopped and its clip set to null;
	        // otherwise the matched clip is assigned and played.
	        if (ac == null && ObjectToAnimateAndAudio != String.Empty)
	        {
	            GO.GetComponent<AudioSource>().Stop();
	            GO.GetComponent<AudioSource>().clip = ac;
	        }
	        else
	        {
	            GO.GetComponent<AudioSource>().clip = ac;
	            GO.GetComponent<AudioSource>().Play();
	        }
        }
    }
}
