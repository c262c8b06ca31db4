/*
 * Assigns and plays a sound on a named object's AudioSource, picking the clip by name from
 * IntroAudioController.Instance.audioSources. The argument is "object|clip". When no clip of that
 * name exists, the source is stopped and its clip cleared. Nothing happens if the object or its
 * AudioSource is missing.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
	private GameObject GO;
	
	// ObjectToAnimate|nameClip
	public void CallAudio(string ObjectToAnimateAndAudio)
    {
        string[] splitter = new string[] {"|"};
        string[] texts = ObjectToAnimateAndAudio.Split(splitter, 2, System.StringSplitOptions.None);
        GO = GameObject.Find(texts[0]);
        
        if (GO != null && GO.GetComponent<AudioSource>() != null)
        {
        	AudioClip clip = null;
        	foreach (AudioClip audio in IntroAudioController.Instance.audioSources)
        	{
        		if (audio.name == texts[1])
        		{
        			clip = audio;
        			break;
        		}
        	}
            
            if (clip == null && ObjectToAnimateAndAudio != string.Empty)
            {
            	GO.GetComponent<AudioSource>().Stop();
            	GO.GetComponent<AudioSource>().clip = clip;
            }
            else {
                GO.GetComponent<AudioSource>().clip = clip;
                GO.GetComponent<AudioSource>().Play();
            }
            
        }
    }
}
