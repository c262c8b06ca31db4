/*
 * Plays this object's AudioSource when a level script starts or stops it, choosing a volume from
 * the clip name and the sound settings, fading with the FadeAudio coroutine, or replaying it at
 * random intervals through Invoke. In NPC music mode, DoUpdate runs on each "FrameUpdate"
 * notification while the object is visible and the script has started. Once the object has stayed
 * in range for a delay, DoUpdate mutes the active music controller and the Nix manager, then fades
 * this source in, and reverses the steps when the object leaves range. mFade holds the running
 * fade, so a second fade-out is never started on top of it, and mInitialized records whether NPC
 * music has already been set up.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Sound")]
public class LDSound : LDScript
{
	/// <summary>
	/// Seconds the trigger distance must hold before NPC music starts; timeRemaining counts down
	/// from it and is reset to it on each frame out of range.
	/// </summary>
	private const float NPC_MUSIC_DELAY_TIME = 2f;
	/// <summary>
	/// AudioSource priority runs from 0 (most important) to 256, so every play path lowers anything
	/// above 128 to 128 and never raises a lower value.
	/// </summary>
	private const int MAX_PRIORITY = 128;
	
	public bool fadeIn = true;
	public float fadeInTime = 3f;
	public bool fadeOut;
	public float fadeOutTime;
	public bool loopSound;
	public bool replayRandomly;
	public float randomRangeLow = 5f;
	public float randomRangeHigh = 10f;
	public bool npcMusic;
	public bool useDistance;
	public float triggerDistance;
	private float playerDistance;
	public string audioPrefabName = string.Empty;
	public bool mutuallyExclusiveWithBGM;
	
	private bool mInitialized;
	private MusicController mMusicController;
	private bool mPrevPosValid;
	private bool mEnabled;
	private float mTimeLeft;
	private float volLevel;
	private float timeRemaining = NPC_MUSIC_DELAY_TIME;
	/// <summary>
	/// Handle to the running FadeAudio coroutine, or null when none runs; FadeAudio clears it when
	/// it finishes, and OnDisable clears it when it stops coroutines.
	/// </summary>
	private Coroutine mFade;
	
	private enum FadeType
	{
		fadeIn,
		fadeOut,
	}

	private void Awake()
	{
		// Change Sound volume for current prefabs
		if (null != GetComponent<AudioSource>()
			&& null != GetComponent<AudioSource>().clip)
		{
			// Applies the per-clip volume that SoundManager looks up by clip name; the source and
			// its clip are both checked before this lookup.
			GetComponent<AudioSource>().volume = SoundManager.Instance.GetVolumeFromTheClipName(GetComponent<AudioSource>().clip.name);
		}
	}
	
	private void Start()
	{
		mUseDistance = useDistance;
		
	    // Random replay is scheduled only if the distance test passes at Start; PlayAmbientSound
	    // then keeps rescheduling itself.
	    if (IsDistanceValid(triggerDistance) && replayRandomly == true)
	    {
	        Invoke("PlayAmbientSound", Random.Range(randomRangeLow, randomRangeHigh));
	    }
		if (npcMusic || mutuallyExclusiveWithBGM)
		{
			mMusicController = SoundManager.Instance.GetActiveMusicController();
		}
	}

	protected override void OnDisable() 
	{
		base.OnDisable();
		if (mFade != null)
		{
			// Stops every coroutine on this component, not only the fade, and clears mFade so a
			// later fade can start.
			StopAllCoroutines();
			mFade = null;
		}
	}

	private void OnBecameInvisible()
	{
		NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
	}
	
	private void OnBecameVisible()
	{
		if (mEnabled)
		{
			// The per-frame listener is added only after StartScript has set mEnabled, and
			// OnBecameInvisible removes it again.
			NotificationService<float>.AddListener("FrameUpdate", DoUpdate);
		}
	}
		
	private void DoUpdate(float tm)
	{
		try
		{
			if (npcMusic)
			{
				// While the loading screen is shown, the frame is skipped and the countdown does
				// not advance.
				if(AWLoadingScreen.isActive)
				{
					return;
				}
				if (IsDistanceValid(triggerDistance)
					&& IsNpcBgmValid())
				{
					if (LDScriptManager.Instance.RewardSequenceBGMPlaying)
					{
						// Zeroing the timer makes it negative after the subtraction below on this
						// same frame, so the reward-sequence handling runs without the usual
						// delay.
						timeRemaining = 0f;
					}
					
					// Example: with the 2 second delay at about 60 frames per second, roughly 120
					// in-range frames pass before setup runs.
					timeRemaining -= Time.deltaTime;
					if (timeRemaining < 0f)
					{
						if (!mInitialized)
						{
							if (mMusicController == null)
							{
								mMusicController = SoundManager.Instance.GetActiveMusicController();
							}
							
							if (mMusicController != null)
							{
								if(LDScriptManager.Instance.RewardSequenceBGMPlaying)
								{
									mMusicController.MuteBGM(true, false, MusicController.BGMControlSource.LDSound); //mute until reward sequence is done
								}
								else
								{
									mMusicController.MuteBGM(true, true, MusicController.BGMControlSource.LDSound);
								}
							}
							
							NixManager.Instance.muted = true;
							LDScriptManager.Instance.SetNPCBGMAudioSource(GetComponent<AudioSource>());
							
							// While the reward sequence plays, mInitialized stays false, so this
							// setup block reruns every frame and keeps the source stopped; the
							// fade-in starts on the first frame after the sequence ends.
							if (!LDScriptManager.Instance.RewardSequenceBGMPlaying) //don't fade in the music until reward sequence is done
							{
								mInitialized = true;
								
								// Playback starts at zero volume, and FadeAudio ramps it up toward
								// the music volume.
								GetComponent<AudioSource>().volume = 0f;
								GetComponent<AudioSource>().loop = true;
								if (GetComponent<AudioSource>().priority > MAX_PRIORITY)
								{
									GetComponent<AudioSource>().priority = MAX_PRIORITY;
								}
								
								mTimeLeft = fadeInTime;
								
								// With a prefab name set, playback and the fade start later, in
								// OnAudioPrefabLoaded through SetAndPlayClip, and not here.
								if (!string.IsNullOrEmpty(audioPrefabName))
								{
									// Load Asset
									DownloadManager.LoadAsset(audioPrefabName, OnAudioPrefabLoaded, typeof(GameObject), null, false);
								}
								else
								{
									GetComponent<AudioSource>().Play();
									mFade = StartCoroutine(FadeAudio(fadeInTime, SoundManager.Instance.musicVolume, FadeType.fadeIn));
								}
							}
							else
							{
								if (GetComponent<AudioSource>() != null)
								{
									if (GetComponent<AudioSource>().isPlaying)
									{
										GetComponent<AudioSource>().Stop();
									}
								}
							}
						}
						else
						{
							if (LDScriptManager.Instance.RewardSequenceBGMPlaying)
							{
								// A reward sequence that starts after the music is set up clears
								// mInitialized, so the next frame goes back through setup and
								// stops the source.
								mInitialized = false;
							}
						}
					}
				}
				else
				{
					// Leaving range restarts the full delay, so coming back into range waits the
					// whole 2 seconds again.
					timeRemaining = NPC_MUSIC_DELAY_TIME;
					
					// The mFade check stops this from starting a new fade-out on every frame while
					// a fade is running; a fade-in that is still running also blocks the fade-out.
					if (GetComponent<AudioSource>() != null && GetComponent<AudioSource>().isPlaying && mFade == null)
					{
						mInitialized = false;
						// The fade-out begins at full music volume, the value FadeAudio uses as
						// its start for a fade-out.
						GetComponent<AudioSource>().volume = SoundManager.Instance.musicVolume;
						mTimeLeft = fadeOutTime;
			             mFade = StartCoroutine(FadeAudio(fadeOutTime, SoundManager.Instance.musicVolume, FadeType.fadeOut));
						LDScriptManager.Instance.SetNPCBGMAudioSource(null);
						if (mMusicController != null)
						{
							// The first argument passed to MuteBGM depends on the minigame check:
							// true while a minigame name is set, false otherwise.
							if (!IsNpcBgmValid())
							{
								mMusicController.MuteBGM(true, true, MusicController.BGMControlSource.LDSound);
							
							}
							else
							{
								mMusicController.MuteBGM(false, true, MusicController.BGMControlSource.LDSound);
							}
						}
						NixManager.Instance.muted = false;
					}
				}
			}
			else if (mutuallyExclusiveWithBGM
				&& mEnabled)
			{
				// useDistance is copied again on every frame, so changes to the field take effect
				// while the sound runs.
				mUseDistance = useDistance;
				
				bool newPosValid = IsDistanceValid(triggerDistance);
				// Only changes in the range test act: leaving range pauses this source and calls
				// MuteBGM with false, and entering range calls MuteBGM with true and plays the
				// source. Both need fadeIn, which StartScript flips on repeated calls.
				if (newPosValid != mPrevPosValid)
				{
					if (!newPosValid
						&& mPrevPosValid
						&& fadeIn)
					{
						GetComponent<AudioSource>().Pause();
						mMusicController.MuteBGM(false, true, MusicController.BGMControlSource.LDSound);
					}
					else if (newPosValid
						&& !mPrevPosValid
						&& fadeIn)
					{
						mMusicController.MuteBGM(true, true, MusicController.BGMControlSource.LDSound);
						if (GetComponent<AudioSource>().priority > MAX_PRIORITY)
						{
							GetComponent<AudioSource>().priority = MAX_PRIORITY;
						}
						GetComponent<AudioSource>().Play();
					}
					mPrevPosValid = newPosValid;
				}
			}
		}
		catch (System.Exception)
		{
			// Any exception unsubscribes DoUpdate, so per-frame handling stops until
			// OnBecameVisible subscribes it again.
			NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
		}
	}
	
	private void OnAudioPrefabLoaded(string path, object obj, object param)
	{
		if (obj != null && obj is GameObject)
		{
			SetAndPlayClip(obj as GameObject);
		}
		
		// The downloaded asset is unloaded after the callback whether or not it was a usable
		// GameObject.
		DownloadManager.Instance.Unload(path, false);
	}
	
	public void SetAndPlayClip(GameObject sounds)
    {
		if (sounds != null)
		{
			// The clip is read from the AudioSource on the prefab's first child, and SoundManager
			// stores it under that child's name.
			GameObject goTmp = sounds.transform.GetChild(0).gameObject;
			AudioSource achTmp = GetComponent<AudioSource>();
			if( achTmp != null)
			{
				SoundManager.Instance.AddClip(goTmp.name,  goTmp.GetComponent<AudioSource>().clip, goTmp.name);
				achTmp.clip = goTmp.GetComponent<AudioSource>().clip;
		        GetComponent<AudioSource>().Play();
		        // Replaces mFade with the new fade-in started for the downloaded clip.
		        mFade = StartCoroutine(FadeAudio(fadeInTime, SoundManager.Instance.musicVolume, FadeType.fadeIn));
			}
		}
    }
    
    private void OnDestroy()
    {
		if (HUDManager.Instance != null && HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.WorldShop))
		{
			// If the world shop menu is open when this object is destroyed, SoundManager.MuteBGM
			// is called with false.
			SoundManager.Instance.MuteBGM(false, true);
		}
		
		if (GetComponent<AudioSource>() != null)
		{
			Destroy(GetComponent<AudioSource>());
		}
		
		NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
    }

    public override void StartScript()
    {
		// A repeated call after the script has started swaps the fade flags. Example: with fadeIn
		// true and fadeOut false, the first call fades in; the second sees fadeOut true and fades
		// out, and the third fades in again.
		if (mutuallyExclusiveWithBGM
			&& mEnabled)
		{
			fadeOut = !fadeOut;
			fadeIn = !fadeIn;
		}
		mEnabled = true;
		// Randomly replayed sounds are driven by PlayAmbientSound, so they are skipped here, as is
		// any object that fails the distance test.
		if (!replayRandomly && IsDistanceValid(triggerDistance))
        {
            // fadeOut is checked first, so when both flags are set the sound fades out.
            if (fadeOut)
			{
				// DIAG clips keep their current volume; other clips start the fade-out from the
				// music volume for NPC music and from the sound volume otherwise.
				if (!SoundManager.Instance.IsAudoOfType(GetComponent<AudioSource>().clip, "DIAG"))
				{
					if (npcMusic)
					{
	                	GetComponent<AudioSource>().volume = SoundManager.Instance.musicVolume;
					}
					else
					{
						GetComponent<AudioSource>().volume = SoundManager.Instance.soundVolume;
					}
				}
				mTimeLeft = fadeInTime;
				if (mutuallyExclusiveWithBGM)
				{
					if (mMusicController == null)
					{
						mMusicController = SoundManager.Instance.GetActiveMusicController();
					}
					mMusicController.MuteBGM(false, true, MusicController.BGMControlSource.LDSound);
				}
				
				if (npcMusic
					|| mutuallyExclusiveWithBGM)
				{
	                mFade = StartCoroutine(FadeAudio(fadeOutTime, SoundManager.Instance.musicVolume, FadeType.fadeOut));
				}
				else
				{
	                mFade = StartCoroutine(FadeAudio(fadeOutTime, SoundManager.Instance.soundVolume, FadeType.fadeOut));
				}
			}
			else if(fadeIn)
			{
				// The source starts at zero and FadeAudio raises it; the loop flag is set after
				// Play.
				GetComponent<AudioSource>().volume = 0f;
				mTimeLeft = fadeInTime;
				if (GetComponent<AudioSource>().priority > MAX_PRIORITY)
				{
					GetComponent<AudioSource>().priority = MAX_PRIORITY;
				}
                GetComponent<AudioSource>().Play();
                GetComponent<AudioSource>().loop = loopSound;
				if (mutuallyExclusiveWithBGM)
				{
					if (mMusicController == null)
					{
						mMusicController = SoundManager.Instance.GetActiveMusicController();
					}
					mMusicController.MuteBGM(true, true, MusicController.BGMControlSource.LDSound);
				}

				if (npcMusic
					|| mutuallyExclusiveWithBGM)
				{
	                mFade = StartCoroutine(FadeAudio(fadeInTime, SoundManager.Instance.musicVolume, FadeType.fadeIn));
				}
				else
				{
	                mFade = StartCoroutine(FadeAudio(fadeInTime, SoundManager.Instance.soundVolume, FadeType.fadeIn));
				}
			}
			else
			{	
				// Without a fade, the volume is set at once from the dialog, music or sound
				// setting, based on the clip type and npcMusic.
				if (!SoundManager.Instance.IsAudoOfType(GetComponent<AudioSource>().clip, "DIAG"))
				{
					if (npcMusic)
					{
	                	GetComponent<AudioSource>().volume = SoundManager.Instance.musicVolume;
					}
					else
					{
						GetComponent<AudioSource>().volume = SoundManager.Instance.soundVolume;
					}
				}
				else
				{
					GetComponent<AudioSource>().volume = SoundManager.Instance.dialogsVolume;
				}
				
				if (GetComponent<AudioSource>().priority > MAX_PRIORITY)
				{
					GetComponent<AudioSource>().priority = MAX_PRIORITY;
				}
	            GetComponent<AudioSource>().Play();
	            GetComponent<AudioSource>().loop = loopSound;
			}
        }
    }

    public override void EndScript()
    {
        if (!replayRandomly)
        {
            // Random-replay sources are not stopped here, and their scheduled Invoke keeps
            // running.
            GetComponent<AudioSource>().Stop();
        }
    }

    /// <summary>
    /// Fades the source linearly between 0 and maxVol. On each pass, i grows by step times the
    /// frame delta, and volume is Lerp(start, end, i / maxVol). Example: maxVol 0.8 and fadeTime 2
    /// give a step of 0.4; once i reaches 0.4, a fade-in sets volume 0.4. At about 60 frames per
    /// second the loop ends after roughly 120 passes, when i exceeds maxVol.
    /// </summary>
    private IEnumerator FadeAudio(float fadeTime, float maxVol, FadeType fadeType)
    {
		// For DIAG clips the coroutine does nothing, which leaves the volume and mFade as they
		// were.
		if (!SoundManager.Instance.IsAudoOfType(GetComponent<AudioSource>().clip, "DIAG"))
		{
		    float start = (fadeType == FadeType.fadeIn) ? 0.0f : maxVol;
		    float end = (fadeType == FadeType.fadeOut) ? 0.0f : maxVol;
		    float i = 0.0f;
		    float step = 1.0f;
		    // A fade time at or below 0.001 keeps the step at 1 per second instead of dividing by
		    // a near-zero value.
		    if (fadeTime > 0.001)
		    {
		        step = maxVol / fadeTime;
		    }
			// A maxVol at or below 0.001 skips the ramp, so a fade-out goes straight to stopping
			// the source.
			if (maxVol > 0.001f)
			{
			    while (i <= maxVol)
			    {
			        i += step * Time.deltaTime;
			        GetComponent<AudioSource>().volume = Mathf.Lerp(start, end, i / maxVol);
			        yield return new WaitForSeconds(step * Time.deltaTime);
			        // maxVol follows the current music or sound setting on each pass, so a volume
			        // change during the fade rescales the rest of it.
			        if (npcMusic)
			        {
			        	if (maxVol != SoundManager.Instance.musicVolume)
			        	{
			        		maxVol = SoundManager.Instance.musicVolume;
			        	}
			        }
			        else
			        {
			        	if (maxVol != SoundManager.Instance.soundVolume)
			        	{
			        		maxVol = SoundManager.Instance.soundVolume;
			        	}
			        }
			    }
			}
			
		    if (fadeType == FadeType.fadeOut)
		    {
		        GetComponent<AudioSource>().Stop();
				
				if (!string.IsNullOrEmpty(audioPrefabName))
				{
					// After a fade-out, the downloaded audio prefab is unloaded if one was used.
					DownloadManager.Instance.Unload(audioPrefabName, true, true);
				}
		    }
	
		    mFade = null;
		}
	}

    /// <summary>
    /// Steps volLevel frame by frame from the mTimeLeft countdown. Example: with fadeInTime 3 and
    /// mTimeLeft 1, a fade-in sets volume (3 - 1) / 3, about 0.67.
    /// </summary>
    private IEnumerator FadeSound(FadeType fadeType)
    {
        while (mTimeLeft > 0)
        {
            if (fadeType.Equals(FadeType.fadeIn))
            {
                if (fadeInTime > 0.001)
                {
                    volLevel = (fadeInTime - mTimeLeft) / fadeInTime;
                }
            }
            else if (fadeType.Equals(FadeType.fadeOut))
            {
                if (fadeOutTime > 0.001)
                {
                    volLevel = mTimeLeft / fadeOutTime;
                }
            }
            GetComponent<AudioSource>().volume = volLevel;
            yield return null;
            mTimeLeft -= Time.deltaTime;
        }
        if (fadeType == FadeType.fadeOut)
        {
            GetComponent<AudioSource>().Stop();
        }
    }

    private void PlayAmbientSound()
    {
        // A source that is still playing is left alone.
        if (!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().volume = SoundManager.Instance.soundVolume;
			if (GetComponent<AudioSource>().priority > MAX_PRIORITY)
			{
				GetComponent<AudioSource>().priority = MAX_PRIORITY;
			}
            GetComponent<AudioSource>().Play();
        }
        
        // Reschedules itself on every call, whether or not it played, so the check repeats at a
        // random delay between randomRangeLow and randomRangeHigh seconds.
        Invoke("PlayAmbientSound", Random.Range(randomRangeLow, randomRangeHigh));
    }
	
	private bool IsNpcBgmValid()
	{
		// NPC music counts as invalid while a minigame name is set; DoUpdate then treats the
		// object as out of range.
		if (!string.IsNullOrEmpty(MiniGameManager.Instance.gameName))   //dont play NPC music while in minigame
		{
			return false;
		}
		
		return true;
	}
}
