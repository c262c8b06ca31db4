/*
 * Maps the Marbles volume categories onto SoundManager's and remembers the clip name behind each
 * handle it returns. Stop can then stop a clip by name when the handle is not an AudioSource. The
 * finish callback removes the handle from the map before it calls the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Marbles game's sound: plays named clips through the game's SoundManager and stops them by
/// the handle Play returned.
/// </summary>
public class MarblesSoundManager : MarblesSingleton<MarblesSoundManager>
{
	public enum VolumeSource
	{
		Sounds,
		Music,
		Dialogue
	}

	public delegate void PlayBackFinished(string name, object id);

	private Dictionary<object, string> mPlaying = new Dictionary<object, string>();

	public MarblesSoundManager()
	{
	}

	public object Play(string name, VolumeSource volumeSource, PlayBackFinished callback)
	{
		// Sounds is the starting value, so VolumeSource.Sounds and any value not listed below play
		// as sounds.
		SoundManager.VolumeSource source = SoundManager.VolumeSource.Sounds;
		switch (volumeSource)
		{
			case VolumeSource.Music:
				source = SoundManager.VolumeSource.Music;
				break;
			case VolumeSource.Dialogue:
				source = SoundManager.VolumeSource.Dialogue;
				break;
		}

		object id = SoundManager.Instance.Play(name, source, delegate(string clipName, object clipId)
		{
			mPlaying.Remove(clipId);
			if (callback != null)
			{
				callback(clipName, clipId);
			}
		});
		if (id != null)
		{
			mPlaying[id] = name;
		}
		return id;
	}

	public void Stop(object id)
	{
		if (id == null)
		{
			return;
		}
		AudioSource source = id as AudioSource;
		if (source != null)
		{
			source.Stop();
		}
		else
		{
			string name;
			if (mPlaying.TryGetValue(id, out name))
			{
				SoundManager.Instance.Stop(name);
			}
		}
		// The handle is removed whether it was known or not, so a second Stop with the same handle
		// finds no name to stop.
		mPlaying.Remove(id);
	}
}
