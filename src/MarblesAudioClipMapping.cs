/*
 * Stores audio settings for a named clip. resultPitch and resultVolume add a random offset scaled
 * by their ranges.
 */
using System;
using UnityEngine;

public class MarblesAudioClipMapping
{
	public string name;
	public string assetName;
	public float pitchRange;
	public float volumeRange;
	public float pitch = 1.0f;
	public float volume = 1.0f;


	public float resultPitch
	{
		get {
			// Random.value lies in [0, 1], so pitch 1 with range 0.2 gives 1.0 to 1.2; a negative
			// range lowers the pitch instead.
			return pitchRange == 0.0f ? pitch : pitch + UnityEngine.Random.value * pitchRange;
		}
	}

	public float resultVolume
	{
		get {
			return volumeRange == 0.0f ? volume : volume + UnityEngine.Random.value * volumeRange;
		}
	}


	static MarblesAudioClipMapping mDefaultSettings = null;

	public static MarblesAudioClipMapping defaultSettings
	{
		get {
			// A lazily created shared instance with pitch and volume 1 and no randomness.
			return mDefaultSettings ?? (mDefaultSettings = new MarblesAudioClipMapping());
		}
	}

}
