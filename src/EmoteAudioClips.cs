using UnityEngine;

public class EmoteAudioClips : MonoBehaviour {
	
	/// <summary>
	/// Holds clips only. There is no playback logic here.
	/// </summary>
	public AudioClip[] aClips;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
