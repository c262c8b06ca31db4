using UnityEngine;
using System.Collections;
using System.Collections.Generic; // Listing

/// <summary>
///  SoundManager takes care of playing sounds, and might later be used even for tasks like
///  speeches/music playback, as well as mixing and other higher-level tasks.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public enum VolumeSource
    {
        Sounds,
        Music,
        Dialogue,
        None
    }

    public delegate void PlayBackFinished(string name, object id);
    // Variables

    // Constants
    public const string cBackgroundPrefix     = "BGM";
    public const string cEffectsPrefix        = "SFX";
    public const string cDialogsPrefix        = "DIAG";
    public const string cEmoteSoundsGO        = "EmoteSounds";
    private const int   NUM_PLAYER_AUDIOSOURCES = 10;
    /// <summary>
    /// Multiplies the music volume only, and only when ApplyAudioSettings is called with
    /// factorizeVolume true. Sound and dialogue volumes are never scaled by it.
    /// </summary>
    private const float DEFAULT_VOL_FACTOR = 1.0f;  // The default volume factor for web builds. For setting the base volumes, look at the member variables below.

    // Protected/private variables
    private AudioSource[] mAudioSources;
    /// <summary>
    /// Static, so the factor survives a new SoundManager instance. At the default of 1.0 the factor
    /// leaves music unchanged.
    /// </summary>
    private static float mVolumeFactor = DEFAULT_VOL_FACTOR;        // Since we use the default mute method (with a factor of 0.0f) for web, we have to remember the user's current volume preferences.
    private static GameObject mEmoteGO = null;
    /// <summary>
    /// Static and public. While true, every volume getter returns 0 but the stored volumes stay
    /// untouched, so unmuting brings back the previous levels.
    /// </summary>
    public  static bool IsMuted = false;

    // Singleton
    private static SoundManager mInstance = null;
    /// <summary>
    /// Lazily creates a persistent "_SoundManager" object on first access. The instance is never
    /// cleared here, so after it is destroyed Unity's null check creates a fresh one.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("_SoundManager");
                DontDestroyOnLoad(go);

                mInstance = go.AddComponent<SoundManager>();
            }
            return mInstance;
        }
    }
    /// <summary>
    /// Clears the loaded clips, the event mappings and the emote audio object.
    /// </summary>
    public void CleanUp()
    {
        // Clears only the caches. Clips loaded through DownloadManager are not unloaded here, and
        // TemporaryAudio keeps its entries.
        mClips.Clear();
        mButtonEventMapping.Clear();
        if (mEmoteGO != null)
        {
            Destroy(mEmoteGO);
            mEmoteGO = null;
        }
    }

    // Methods
    private void Start()
    {
        // Listens for loading screens so that mute state and music volume are applied again to the
        // AudioSources of the new scene.
        NotificationService<BaseLoadScript>.AddListener("LoadingScreenEvent", LoadingScreenCompleteHandler);
    }

    private void OnDestroy()
    {
        NotificationService<BaseLoadScript>.RemoveListener("LoadingScreenEvent", LoadingScreenCompleteHandler);
    }

    public void onOptionsLoaded()
    {
        // Options store volumes as whole numbers from 0 to 100. For example, sfx 22 becomes 0.22,
        // and -1 becomes 0.
        soundVolume = NormalizeVolume(OptionsLoader.Instance.options.AllGameOptions.sfx);
        musicVolume = NormalizeVolume(OptionsLoader.Instance.options.AllGameOptions.music);
        dialogsVolume = NormalizeVolume(OptionsLoader.Instance.options.AllGameOptions.dialogue);

        // Passing true scales musicVolume by volumeFactor once here. This must not be repeated,
        // because every call with true multiplies the stored value again: 0.5 becomes 0.25 after
        // two calls at a factor of 0.5.
        ApplyAudioSettings(true);
    }

    public void ApplyAudioSettings(bool factorizeVolume)
    {
        if (factorizeVolume)
        {
            // Reading the getter while muted returns 0, and writing that back replaces the stored
            // music volume with 0 for good.
            musicVolume *= volumeFactor;
        }

        // Scans every AudioSource in the scene, so the cost grows with the scene. Sources with no
        // clip keep their current volume.
        AudioSource[] sup = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
        foreach (AudioSource src in sup)
        {
            if (null != src.clip)
            {
                // Either the clip name or the object name can mark a source as music. BGM is
                // checked before DIAG, so a name containing both is treated as music.
                if (src.clip.name.Contains(cBackgroundPrefix) || src.transform.name.Contains(cBackgroundPrefix))
                {
                    // Forces music to play fully 2D, so it does not fade with distance from the
                    // listener.
                    src.spatialBlend = 0.0f;
                    src.volume = musicVolume;
                }
                else if (src.clip.name.Contains(cDialogsPrefix) || src.transform.name.Contains(cDialogsPrefix))
                {
                    src.volume = dialogsVolume;
                }
                else
                {
                    src.volume = soundVolume;
                }
            }
        }
    }


    /// <summary>
    /// Normalizes the volume to [0.0f,1.0f] interval
    /// </summary>
    /// <param name="pVolume">Raw value of the volume [0,100]</param>
    /// <returns>Normalized volume [0.0f,1.0f]</returns>
    float NormalizeVolume(int pVolume)
    {
        if (pVolume < 0) //Somehow, some options have -1 as their default value, so let's take that in account
        {
            return 0.0f;
        }
        // There is no upper clamp, so an option of 150 gives 1.5, which Unity's AudioSource then
        // clamps when the volume is set.
        return (pVolume) / 100.0f;
    }

    // Sound volume accessors
    #region Sound volume accessors
    public float soundVolume
    {
       get
        {
            return IsMuted ? 0.0f : mSoundVolume;
        }
        set
        {
            mSoundVolume = value;
        }
    }

    public float musicVolume
    {
        get
        {
            return IsMuted ? 0.0f : mMusicVolume;
        }
        set
        {
            mMusicVolume = value;
        }
    }

    public float dialogsVolume
    {
        get
        {
            return IsMuted ? 0.0f : mDialogsVolume;
        }
        set
        {
            mDialogsVolume = value;
        }
    }

    public float volumeFactor
    {
        get
        {
            return mVolumeFactor;
        }
        set
        {
            mVolumeFactor = value;
        }
    }
    #endregion // Sound volume accessors

    #region Play function group
    /// <summary>
    /// Checks whether the name of the clip contains the given prefix.
    /// </summary>
    public bool IsAudoOfType(AudioClip clip, string prefix)
    {
        if (null == clip)
        {
            return false;
        }
        if (clip.name.Contains(prefix))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An empty or null name gives 0 rather than the effects volume.
    /// </summary>
    public float GetVolumeFromTheClipName(string clipName)
    {
        if (!string.IsNullOrEmpty(clipName))
        {
            if (clipName.Contains(cBackgroundPrefix))
            {
                return musicVolume;
            }
            else if (clipName.Contains(cDialogsPrefix))
            {
                return dialogsVolume;
            }
            else
            {
                return soundVolume;
            }
        }
        return 0.0f;
    }

    /// <summary>
    /// The clip always goes to a player AudioSource and is never looped.
    /// </summary>
    private IEnumerator AnyClipPlay(AudioClip clip, VolumeSource volumeSource, float delay)
    {
        yield return new WaitForSeconds(delay);

        Play(clip, volumeSource, false);
    }

    private IEnumerator MappedDelayedPlay(string eventName, VolumeSource volumeSource, PlayBackFinished callback, float delay)
    {
        yield return new WaitForSeconds(delay);

        PlayMapped(eventName, volumeSource, callback);
    }

    private IEnumerator AnyDelayedPlay(string name, VolumeSource volumeSource, PlayBackFinished callback, float delay)
    {
        yield return new WaitForSeconds(delay);

        Play(name, volumeSource, callback);
    }

    /// <summary>
    /// The is3D parameter is accepted but not passed on to the load.
    /// </summary>
    private IEnumerator cLoadAudioClipWithDelay(string path, DownloadManager.LoadAssetCallback callback, object param, bool is3D, float delay)
    {
        yield return new WaitForSeconds(delay);
        DownloadManager.LoadAsset(path, callback, typeof(AudioClip), param, false);
    }

    private float GetVolumeForSource(VolumeSource volumeSource)
    {
        switch (volumeSource)
        {
            case VolumeSource.Sounds:
                return soundVolume;
            case VolumeSource.Music:
                return musicVolume;
            case VolumeSource.Dialogue:
                return dialogsVolume;
            case VolumeSource.None:
                // None plays at full volume and ignores both the mute flag and the user settings.
                return 1f;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// Loads an audio clip under the given path
    /// </summary>
    /// <param name="path">Path to the asset</param>
    /// <param name="callback">Function to invoke when the clip is loaded</param>
    /// <param name="param">Parameter passed on to the callback</param>
    public void LoadAudioClip(string path, DownloadManager.LoadAssetCallback callback, object param = null, bool is3D = false)
    {
        DownloadManager.LoadAsset(path, callback, typeof(AudioClip), param, false);
    }

    /// <summary>
    /// This function loads an audiclip and add them to the current list
    /// </summary>
    /// <param name="path"></param>
    /// <param name="param"></param>
    /// <param name="is3D"></param>
    public void LoadAudioClip(string path, object param, bool is3D)
    {
        // The param must be the clip name as a string, because AddClip casts it and uses it as the
        // cache key.
        DownloadManager.LoadAsset(path, -1, AddClip, typeof(AudioClip), param, true);
    }

    public void LoadAudioClipWithDelay(string path, DownloadManager.LoadAssetCallback callback, object param, bool is3D, float delay)
    {
        StartCoroutine(cLoadAudioClipWithDelay(path, callback, param, is3D, delay));
    }

    public void LoadTemporaryAudioClip(GSFAsset audio, object param, bool is3D)
    {
        DownloadManager.LoadAsset(audio, AddClip, typeof(AudioClip), param, false, false);
        // The asset's fullUrl is recorded here, while AddClip stores whatever path DownloadManager
        // passes back. UnloadTemporaryAudio can only match entries where these two strings are
        // equal.
        TemporaryAudio.Add(audio.fullUrl);
    }

    public void UnloadAudioClip(string path)
    {
        DownloadManager.Instance.Unload(path, true, true);
    } 

    /// <summary>
    /// Returns the clip with the given name.
    /// </summary>
    public AudioClip GetClip(string name)
    {
        if (name == null)
        {
            return null;
        }

        if (mClips.ContainsKey(name))
        {
            return mClips[name].clip;
        }
        return null;
    }
    public void UnloadTemporaryAudio()
    {
        foreach (string item in TemporaryAudio)
        {
            DownloadManager.Instance.Unload(item, true, true);
        }
        // Keys are gathered first because removing from a Dictionary while enumerating it throws
        // an exception.
        List<string> keyToDelete = new List<string>();
        foreach (KeyValuePair<string, URLAudioClip> item in mClips)
        {
            if (TemporaryAudio.Contains(item.Value.path))
            {
                keyToDelete.Add(item.Key);
            }
        }
        foreach (var item in keyToDelete)
        {
            mClips.Remove(item);
        }
        TemporaryAudio.Clear();
    }
    #endregion // Play function group

    /// <summary>
    /// This function adds a temporary audio
    /// </summary>
    /// <param name="path">audio path</param>
    /// <param name="clip">audio clip</param>
    /// <param name="name">audio name</param>
    public void AddTemporaryAudio(string path, AudioClip clip, string name)
    {
        if (null == clip)
        {
            Debug.LogError("Audio clip is null and cannot be added to SoundManager.");
            return;
        }
        if (string.IsNullOrEmpty(name))
        {
            Debug.LogError("Audio name is null or empty and cannot be added to SoundManager.");
            return;
        }

        AddClip(path, clip, name);
        TemporaryAudio.Add(path);
    }

    public void LoadAudioMapping(string path)
    {
        DownloadManager.LoadAsset(path, mappingLoadedCallback, typeof(TreeNode));
    }

    public void AddClip(string path, object audioClip, object param)
    {
        if (audioClip == null)
        {
            Debug.LogError("Audio clip is null and was not added to SoundManager.");
            return;
        }
        // The param must be a non-null string, otherwise the cast or EndsWith throws an exception.
        string audioName = ((string)param);

        if (audioName.EndsWith(".ogg") || audioName.EndsWith(".mp3"))
        {
            // Strips a four-character extension, so "Hit.ogg" is stored under "Hit". Lookups by
            // name must leave out the extension.
            audioName = audioName.Substring(0, audioName.Length - 4);
        }

        // The first clip added under a name wins. Later duplicates are silently dropped.
        if (!mClips.ContainsKey(audioName))
        {
            URLAudioClip aClip = new URLAudioClip();
            aClip.name = audioName;
            aClip.clip = audioClip as AudioClip;
            aClip.path = path;
            mClips.Add(aClip.name, aClip);
        }

    }

    // Other functions

    public void AddAudioListener()
    {

        //intro level spawns 2 heroes like OOS1 one is old one is new so spawns 2 times second one without listeners destroys first one listeners
        //might be a team controller bug so to rectify this i turn this to false cause the audio listeners are already set in intro level
        //this might be a problem if the audio listeners gets removed in intro level.
        if (IntroSceneController.Instance != null)
        {
            return;
        }

        AudioListener[] sup = (AudioListener[])FindObjectsOfType(typeof(AudioListener));
        foreach (AudioListener v in sup)
        {
            // DestroyImmediate removes the old listeners within this call, so the one added below
            // is the only listener. Unity warns when more than one is active.
            DestroyImmediate(v);
        }
        if (PlayerController.Instance != null)
        {
            PlayerController.Instance.gameObject.AddComponent<AudioListener>();
        }
        else if (CameraManager.Instance.activeCamera != null)
        {
            CameraManager.Instance.activeCamera.gameObject.AddComponent<AudioListener>();
        }
        else
        {
            Debug.LogError("We don't have an audio listener on the scene, fix me");
        }
    }

    public void AddAudioListener(Transform t)
    {
        AudioListener[] sup = (AudioListener[])FindObjectsOfType(typeof(AudioListener));
        foreach (AudioListener v in sup)
        {
            DestroyImmediate(v);
        }
        if (t != null)
        {
            t.gameObject.AddComponent<AudioListener>();
        }
    }

    public int GetNumAudioListeners()
    {
        AudioListener[] sup = (AudioListener[])FindObjectsOfType(typeof(AudioListener));
        return sup.Length;
    }

    public AudioListener GetCurrentAudioListener()
    {
        AudioListener[] sup = (AudioListener[])FindObjectsOfType(typeof(AudioListener));
        if (sup.Length > 0)
        {
            return sup[0];
        }
        return null;
    }


    /// <summary>
    /// Removes the camera listener.
    /// </summary>
    /// <param name="cam">The cam.</param>
    public void RemoveCameraAudioListener(Camera cam)
    {
        if (IntroSceneController.Instance != null)
            return;

        // Throws if cam is null, because the null check comes after the intro-scene check.
        if (cam.GetComponent<AudioListener>() != null)
        {
            DestroyImmediate(cam.GetComponent<AudioListener>());
        }
    }

    // Menu worldmap bgm switch
    public void BGMWorldMapSwitch(bool val)
    {
        MusicController musicController = Instance.GetActiveMusicController();
        if (musicController != null)
        {
            if (musicController.BGMtheme == MusicController.BGMTheme.WorldMap)
            {
                // With a WorldMap theme the mute flag is inverted: true unmutes and false mutes.
                // Any other theme mutes when val is true.
                musicController.MuteBGM(!val, false, MusicController.BGMControlSource.SoundManager);
            }
            else
            {
                musicController.MuteBGM(val, false, MusicController.BGMControlSource.SoundManager);
            }
        }
        else
        {
            // With no enabled controller, a new WorldMap controller is created, and val is ignored
            // for this call.
            MusicController tmp = new GameObject("MusicController").AddComponent<MusicController>();
            tmp.BGMtheme = MusicController.BGMTheme.WorldMap;
            tmp.Initialized = true;
        }
    }

    public void SwitchBGM(AudioClip switchBGMaudio, bool mute)
    {
        MusicController musicController = GetActiveMusicController();
        if (musicController != null)
        {
            musicController.SwitchBGM(switchBGMaudio, mute);
        }
    }

    public object Play(string name)
    {
        return Play(name, VolumeSource.Sounds);
    }

    // Use this to play a sound effect/background music/dialog
    public object Play(string name, VolumeSource volumeSource)
    {
        return Play(name, volumeSource, null);
    }

    public object Play(string name, VolumeSource volumeSource, PlayBackFinished callback)
    {
        // The rolloff, loop and fade arguments passed here have no effect in the full Play
        // overload.
        return Play(name, volumeSource, callback, 0.1f, false, -1);
    }

    public object PlayMapped(string eventName, VolumeSource volumeSource = VolumeSource.Sounds, PlayBackFinished callback = null)
    {
        string sndName;

        // Keys have the form "category:event", as built in mappingLoadedCallback.
        if (mButtonEventMapping.TryGetValue(eventName, out sndName))
        {
            return Play(sndName, volumeSource, callback, 0.1f, false, -1);
        }
        return null;
    }

    public void PlayMappedWithDelay(string eventName, VolumeSource volumeSource, PlayBackFinished callback, float delay)
    {
        StartCoroutine(MappedDelayedPlay(eventName, volumeSource, callback, delay));
    }

    public void PlayAnyWithDelay(string name, VolumeSource volumeSource, PlayBackFinished callback, float delay)
    {
        StartCoroutine(AnyDelayedPlay(name, volumeSource, callback, delay));
    }

    public void PlayClipWithDelay(AudioClip clip, VolumeSource volumeSource, float delay)
    {
        StartCoroutine(AnyClipPlay(clip, volumeSource, delay));
    }

     public object Play(string name, float fadeTime, bool looping)
     {
         return Play(name, VolumeSource.Sounds, null, 0.1f, looping, fadeTime);
     }

     public void Play(AudioClip clip, VolumeSource volumeSource, bool loop = false)
     {

         if (!clip)
         {
             Debug.LogError("Investigate why no audioclip passed into SoundManager::Play");
             return;
         }

         AudioSource audioSrc = GetPlayerControllerAudioSource();
         if (audioSrc != null)
         {
             audioSrc.playOnAwake = false;
             audioSrc.loop = loop;
             audioSrc.clip = clip;
             // The volume is taken at start and does not follow later setting changes until
             // ApplyAudioSettings runs.
             audioSrc.volume = GetVolumeForSource(volumeSource);

             audioSrc.Play();
         }
     }

    public float SyncPlay3DEmote(string emoteName, long playerId, VolumeSource volumeSource)
    {

        GameObject avatar = null;
        AudioClip audioClip = null;
        // Emote clips are looked up by their lower-cased name, so they must be cached under
        // lower-case names.
        audioClip = Instance.GetClip(emoteName.ToLower());

        if (audioClip == null)
            return 0f;
        // Finds the avatar by a name built from the player id. GameObject.Find searches only
        // active objects and scans the whole scene.
        avatar = GameObject.Find("playerAnimation" + playerId);
        if (avatar != null)
        {
            AudioSource audioSource = avatar.GetComponent<AudioSource>();
            if (null == audioSource)
            {
                audioSource = avatar.AddComponent<AudioSource>();
            }
            if (audioClip != null)
            {
                audioSource.clip = audioClip;
                audioSource.volume = GetVolumeForSource(volumeSource);
                audioSource.Play();
            }
        }
        // Returns the clip length, for timing, even when no avatar was found and nothing played.
        return audioClip == null ? 0 : audioClip.length;
    }


    public void PlayEmoteOnSelf(AudioClip clip, VolumeSource volumeSource, bool loop)
    {
        AudioSource audioSrc = null;
        if (mEmoteGO == null)
        {
            mEmoteGO = new GameObject(cEmoteSoundsGO);
            audioSrc = mEmoteGO.AddComponent<AudioSource>();
            audioSrc.playOnAwake = false;
            audioSrc.loop = false;
            audioSrc.volume = Instance.soundVolume;
            // Throws if there is no PlayerController. The emote object is attached to the current
            // player, and it is not re-parented on later calls.
            mEmoteGO.transform.parent = PlayerController.Instance.transform;
            mEmoteGO.transform.localPosition = Vector3.zero;
        }
        else
        {
            audioSrc = mEmoteGO.GetComponent<AudioSource>();
        }

        if (audioSrc != null)
        {
            PlayOnDifferentAudioSource(clip,volumeSource, audioSrc, loop);
        }
        else
        {
            Debugger.LogError("Audio Source for Emotes not found");
        }
    }

    public void PlayOnDifferentAudioSource(AudioClip clip, VolumeSource volumeSource, AudioSource audioSource, bool loop)
    {
        if (audioSource != null)
        {
            audioSource.playOnAwake = false;
            audioSource.loop = loop;
            audioSource.clip = clip;
            audioSource.volume = GetVolumeForSource(volumeSource);
            if (clip != null)
            {
                audioSource.Play();
            }
        }
    }

    public void PlayOnDifferentAudioSource(VolumeSource volumeSource, AudioSource audioSource, bool loop)
    {
        if (audioSource != null)
        {
            audioSource.playOnAwake = false;
            audioSource.loop = loop;
            audioSource.volume = GetVolumeForSource(volumeSource);
            if (audioSource.clip != null)
            {
                audioSource.Play();
            }
        }
    }


    public void Stop()
    {
        if (mAudioSources == null)
        {
            // Throws if no audio object exists, and also if any cached source has been destroyed
            // since it was cached.
            mAudioSources = PlayerController.audioGameObject.GetComponents<AudioSource>();
        }

        foreach (AudioSource eachAudioSource in mAudioSources)
        {
            eachAudioSource.Stop();
        }

        StopEmote();
    }

    /// <summary>
    /// Stop use this to stop prematurely a sound that is looping
    /// </summary>
    public void Stop(string clipName)
    {
        AudioSource source = IsPlaying(clipName);
        if (null != source)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Stops the emote audio if any it is playing
    /// </summary>
    private void StopEmote()
    {
        if(mEmoteGO != null)
        {
            AudioSource audioSource = mEmoteGO.GetComponent<AudioSource>();
            // Throws if the emote object has lost its AudioSource.
            audioSource.Stop();
        }
    }

    public void StopDialog()
    {
        StopEmote();
    }

    /// <summary>
    /// Determines whether a specified background is playing.
    /// </summary>
    /// <param name="clipName">Name of the clip to check</param>
    /// <returns>The AudioSource, if found; null otherwise.</returns>
    public AudioSource IsPlaying(string clipName)
    {
        if (mAudioSources == null)
        {
            return null;
        }

        if(string.IsNullOrEmpty(clipName))
        {
            return null;
        }

        // Removes a trailing extension so the name matches the keys in mClips. A dot at index 0 is
        // left in place.
        if (clipName.Trim().LastIndexOf('.') > 0){
            clipName = clipName.Substring(0,clipName.LastIndexOf('.'));

        }

        if (mClips.ContainsKey(clipName))
        {
            foreach (AudioSource src in mAudioSources)
            {
                // Matches by the Unity clip name, not by the cache key, so different cache entries
                // that share a clip name are treated as the same.
                if (src != null && src.isPlaying && src.clip != null && mClips[clipName].clip != null && src.clip.name == mClips[clipName].clip.name)
                {
                    return src;
                }
            }
        }
        else
        {
            Debugger.LogWarning("SoundManager: Audio clip: " + clipName + " not found.");
        }
        return null;
    }
    #region Private and helper functions

    /// <summary>
    /// Play function which allows all the options
    /// </summary>
    /// <returns>The ext.</returns>
    /// <param name="name">Name.</param>
    /// <param name="volumeSource">Volume source.</param>
    /// <param name="callback">Callback.</param>
    /// <param name="rolloffFactor">Rolloff factor.</param>
    /// <param name="looping">If set to <c>true</c> looping.</param>
    /// <param name="fadeInTime">Fade in time.</param>
    private object Play(string name, VolumeSource volumeSource, PlayBackFinished callback, float rolloffFactor, bool looping, float fadeInTime)
    {
        object o = null;


        // Without a player there are no AudioSources to play on, so nothing plays and null is
        // returned.
        if (PlayerController.Instance == null)
            return o;

        if (mClips.ContainsKey(name))
        {
            Play(mClips[name].clip, volumeSource, false);
        }
        else
        {
            Debug.LogError("Unable to find sound: " + name);
        }

        // Always returns null, and the callback is never invoked.
        return o;
    }

    /// <summary>
    /// if you want to mute all the audio in the game like bgm sfx and emote sounds
    /// </summary>
    public void MuteAllAudio()
    {
        IsMuted = true;
        ApplyAudioSettings(false);
    }

    /// <summary>
    /// if you want to unmmute all
    /// </summary>
    public void UnMuteAllAudio()
    {
        IsMuted = false;
        ApplyAudioSettings(false);
    }

    /// <summary>
    /// Muting the background music channels.
    /// </summary>
    /// <param name="mute">If set to <c>true</c> mute.</param>
    /// <param name="fade">If set to <c>true</c> fade.</param>
    public void MuteBGM(bool mute, bool fade = false)
    {
        // Get BGM controller
        MusicController musicController = Instance.GetActiveMusicController();
        if (musicController != null)
        {
            // Re-enables the controller so that it keeps receiving updates.
            // GetActiveMusicController returns only enabled controllers anyway.
            musicController.enabled = true;
            musicController.MuteBGM(mute, fade, MusicController.BGMControlSource.SoundManager);
        }
    }

    /// <summary>
    /// Gets the player controller audio source.
    /// </summary>
    /// <returns>The player controller audio source.</returns>
    private AudioSource GetPlayerControllerAudioSource()
    {
        // in cave where the logo gets load there is no player controller
        if (PlayerController.Instance == null)
        {
            return null;
        }
        // We just use the audiosource on the player controller instead as of now
        AudioSource audioSrc = PlayerController.audioGameObject.GetComponent<AudioSource>();
        if (audioSrc == null)
        {
            // Creates 10 sources in total on first use, which lets up to 10 sounds overlap.
            audioSrc = PlayerController.audioGameObject.AddComponent<AudioSource>();
            // add more audio sources if necessary        
            for (int i = 1; i < NUM_PLAYER_AUDIOSOURCES; i++)
            {
                PlayerController.audioGameObject.AddComponent<AudioSource>();
            }
        }
        // Cache
        if (mAudioSources == null)
        {
            // The cache is dropped after each loading screen and rebuilt here on the next call.
            mAudioSources = PlayerController.audioGameObject.GetComponents<AudioSource>();
        }

        // search for the first idle audio source
        if (audioSrc.isPlaying)
        {
            foreach (AudioSource src in mAudioSources)
            {
                if (!src.isPlaying)
                {
                    return src;
                }
            }
        }
        return audioSrc;
    }

    /// <summary>
    /// when spawning a new player we use the same gameobject, so we need create new sources
    /// </summary>
    public void CreatePlayerAudioSources()
    {
        for (int i = 0; i < NUM_PLAYER_AUDIOSOURCES; i++)
        {
            // Adds 10 more sources on every call, and these are added to any sources already
            // there.
            PlayerController.audioGameObject.AddComponent<AudioSource>();
        }
        mAudioSources = PlayerController.audioGameObject.GetComponents<AudioSource>();
    }
    #endregion // Private and helper functions

    /// <summary>
    /// Gets the active music controller.
    /// </summary>
    /// <returns>The active music controller.</returns>
    public MusicController GetActiveMusicController()
    {
        // Returns the first enabled controller in the order FindObjectsOfType gives, and that
        // order is not defined.
        MusicController[] mcList = (MusicController[])FindObjectsOfType(typeof(MusicController));
        if (mcList != null)
        {
            foreach (MusicController mc in mcList)
            {
                //for multiple core battlefield there might be 2 music controllers so we should be carefull
                if (mc.enabled)
                {
                    return mc;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the music controller playing the given theme.
    /// </summary>
    /// <returns>The music controller with the given theme.</returns>
    public MusicController GetMusicController(MusicController.BGMTheme bgmTheme)
    {
        MusicController[] mcList = (MusicController[])FindObjectsOfType(typeof(MusicController));
        if (mcList != null)
        {
            foreach (MusicController mc in mcList)
            {
                //for multiple core battlefield there might be 2 music controllers so we should be carefull
                if (mc.BGMtheme == bgmTheme)
                {
                    return mc;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Containing useful information.
    /// </summary>
    private class URLAudioClip {

        public string path;
        public string name;
        private AudioClip mClip;
        private bool mTryedToLoad;

        public AudioClip clip
        {
            get {
                return mClip;
            }
            set {
                mClip = value;
            }
        }

        public void Load()
        {
            if (!mTryedToLoad)
            {
                mTryedToLoad = true;
                // Loads only once even if called again, including after a failed load, in which
                // case the clip stays null.
                SoundManager.Instance.LoadAudioClip(path, Loaded, null, false);
            }
        }

        private void Loaded(string pth, object resource, object param)
        {
            mClip = (AudioClip)resource;
        }
    }
    private class PlaybackInformation
    {
        public enum State
        {
            PlayOnLoaded,
            FadingIn,
            Playing,
            FadingOut,
            Paused
        }
    }
    public void SerializeFrom(TreeNode node)
    {
        // Volumes are read first, so that they do not depend on the position of the Sounds
        // entries.
        foreach (TreeNode n in node.children)
        {
            if (n.TagIs("Sound Volume"))
            {
                Instance.soundVolume = n.AsFloat();
            }
            else if (n.TagIs("Music Volume"))
            {
                Instance.musicVolume = n.AsFloat();
            }
            else if (n.TagIs("Dialogs Volume"))
            {
                Instance.dialogsVolume = n.AsFloat();
            }
        }
        foreach (TreeNode n in node.children)
        {
            if (n.TagIs("Sounds"))
            {
                // no children means the new style, so nothing more to read
                if (n.children == null)
                {
                    // Stops the whole scan at the first childless Sounds node.
                    break;
                }
                foreach (TreeNode v in n.children)
                {
                    URLAudioClip aClip = new URLAudioClip();
                    aClip.path = v.AsString();
                    aClip.name = v.tag;
                    if (string.IsNullOrEmpty(aClip.name))
                    {
                        Debug.LogError("Empty name for sound: " + aClip.path);
                        // Returns, so the remaining sounds, including those in later Sounds nodes,
                        // are never registered.
                        return;
                    }
                    if (!mClips.ContainsKey(aClip.name))
                    {
                        mClips.Add(aClip.name, aClip);
                        aClip.Load();
                    }
                    else
                    {
                        Debug.LogWarning("Sound will be replaced with new one " + aClip.name);
                    }
                }
            }
        }
    }

    public void SerializeTo(TreeNode node)
    {
        // Writes the mute-adjusted values, so saving while muted stores 0 for all three volumes.
        node.AddChild("Sound Volume", soundVolume);
        node.AddChild("Music Volume", musicVolume);
        node.AddChild("Dialogs Volume", dialogsVolume);
    }

    private void mappingLoadedCallback(string path, object resource, object param)
    {
        if (resource != null && resource.GetType() == typeof(TreeNode))
        {
            TreeNode treeNode = (TreeNode)resource;
            if (treeNode != null)
            {
                if (treeNode.children != null)
                {
                    foreach (TreeNode categoryNode in treeNode.children)
                    {
                        // Throws if a category has no children. Add also throws on a duplicate
                        // key, which a second load of the same mapping would hit.
                        foreach (TreeNode audioMappingNode in categoryNode.children)
                        {
                            mButtonEventMapping.Add(categoryNode.tag + ":" + audioMappingNode.tag, audioMappingNode.AsString());
                        }
                    }
                }
                else
                {
                    //Not mapped problem
                    Debug.LogError("UI audio SFX not mapped. Fix this on CMS: wrong format for AudioMapping.txt file.");
                }
            }
        }
    }

    // EVENT LISTENERS

   /// <summary>
   /// We need to re-mute bgm after a loading screen
   /// </summary>
   /// <param name="screen">Screen.</param>
    private void LoadingScreenCompleteHandler(BaseLoadScript screen)
    {
        ApplyAudioSettings(false);

        MusicController musicController = Instance.GetActiveMusicController();

        if (musicController != null)
        {
            if (musicController.BGMtheme == MusicController.BGMTheme.Web
                || musicController.BGMtheme == MusicController.BGMTheme.MultiplayerWithIntro)
            {
                // Web and MultiplayerWithIntro themes are marked uninitialized, and all other
                // themes initialized.
                musicController.Initialized = false;
            }
            else
            {
                musicController.Initialized = true;
            }
        }

        mAudioSources = null;
    }
    #region Member variable group
    // for readability, also note that StringlyTyped-Pattern is a very bad thing in programming

    private readonly Dictionary<string, URLAudioClip> mClips = new Dictionary<string, URLAudioClip>(); //all my clips
    private readonly Dictionary<string, string> mButtonEventMapping = new Dictionary<string, string>();
    public  List<string> TemporaryAudio = new List<string>();

    /// <summary>
    /// Default volumes in the range 0 to 1, used until options or serialized settings override
    /// them.
    /// </summary>
    private float mSoundVolume = 0.22f;
    private float mMusicVolume = 0.09f;
    private float mDialogsVolume = 0.50f;
    #endregion
}
