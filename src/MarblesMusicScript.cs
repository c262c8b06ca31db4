/*
 * Plays a list of music clips through MarblesSoundManager in a loop. Adding the first tune starts
 * playback, and when a track finishes the sound manager calls GoToNextTrack, which starts the next
 * one. The tune list is static and shared by every instance, while the play position and the
 * current track handle belong to each instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarblesMusicScript : MarblesScript
{
	public string musicName = "default";
	
	/// <summary>
	/// Shared by all instances of the script, so tunes added through one instance are in every
	/// instance's rotation.
	/// </summary>
	static readonly List<string> mTunes = new List<string>();
	
	/// <summary>
	/// Play increments this before using it. With one tune it wraps straight back to 0, and with
	/// two tunes the first Play call picks index 1.
	/// </summary>
	int mNext = 0;
	/// <summary>
	/// The handle returned by the sound manager's Play. It is null while nothing from this instance
	/// is playing.
	/// </summary>
	object mNowPlaying = null;
	
	public void Add (string clipName)
    {
        mTunes.Add(clipName);
        // Only the first tune added while nothing is playing starts playback. Later additions wait
        // their turn in the rotation.
        if (mNowPlaying == null) Play();
    }

    /// <summary>
    /// Stop the music.
    /// </summary>
	
	public void Stop ()
    {
        MarblesSingleton<MarblesSoundManager>.Instance.Stop(mNowPlaying);
        mNowPlaying = null;
    }

    /// <summary>
    /// Play the next song in the list.
    /// </summary>

    public void Play ()
    {
        if (mTunes.Count > 0)
        {
            // Wraps to the start of the list after the last tune. With three tunes, mNext steps
            // through 1, 2, 0, 1 and so on.
            if (++mNext >= mTunes.Count)
                mNext = 0;

            // Stops any current track first, so one instance never has two tunes playing at once.
            if (mNowPlaying != null)
                MarblesSingleton<MarblesSoundManager>.Instance.Stop(mNowPlaying);

            mNowPlaying = MarblesSingleton<MarblesSoundManager>.Instance.Play(mTunes[mNext], MarblesSoundManager.VolumeSource.Music,
                new MarblesSoundManager.PlayBackFinished(GoToNextTrack));
        }
    }

    /// <summary>
    /// Called by the sound manager when a track ends. The handle is cleared before calling Play, so
    /// Play does not try to stop the track that has already finished.
    /// </summary>
    void GoToNextTrack (string s, object track)
    {
        if (track != mNowPlaying)
            Debug.LogError("Something is already playing!");

        mNowPlaying = null;
        Play();
    }
	
	/// <summary>
	/// Loads the clip named by musicName through DownloadManager. If that does not give an
	/// AudioClip, it logs a warning and returns.
	/// </summary>
	public void Start()
	{
		AudioClip audioClip = DownloadManager.LoadFromResources(musicName) as AudioClip;
		if (audioClip == null)
		{
			Debug.LogWarning("MusicScript: Failed to load audio clip - " + musicName);
			return;
		}
	}

    // Update is called once per frame
    public void Update()
    {
    }
}
