/*
 * Drives two looping sounds, background music and footsteps, through AudioSources that Start
 * creates under a "Sound" child of this object. Once `initialized` is true, each Update calls
 * PlayBGM, which starts, times and rotates tracks. Tracks are either downloaded by name through
 * DownloadManager or taken from backgroundAudioClips. When a terrain exists and the player moves,
 * Update finds the splat texture with the highest weight under the player and loops the footstep
 * clip with the same index. Fades and crossfades run as coroutines that share mBGMAudioSource,
 * mTimeLeft, currBGMIdx, prevBGMIdx, mBGMState and mIsLoading. Awake disables every other
 * MusicController in the scene and OnDestroy re-enables them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static CharacterAnimations;

/// <summary>
/// Plays different a looping background music 
/// and a looping footstep sound that changes  
/// based on the materail/texture the character is walking on.
/// This script takes care of different footsteps for grass, brick,
/// and brick type textures.
/// </summary>
public class MusicController : MonoBehaviour
{
    private const float DEFAULT_LOWPASS_CUTOFF_FREQ = 5000.0f;
    /// <summary>
    /// SetLowpassFilterCutoffFreq applies this cutoff to every footstep clip, whatever the clip's
    /// name.
    /// </summary>
    private const float GRASS_LOWPASS_CUTOFF_FREQ = 5000.0f;
    private const float GRAVEL_LOWPASS_CUTOFF_FREQ = 3500.0f;
    /// <summary>
    /// SwitchBGM assigns this to mTimeLeft so PlayBGM's per-track countdown effectively does not
    /// expire: at one second per second it lasts about 115 days.
    /// </summary>
    private const float INFINITE_TIME = 10000000; // this is a very big number 
        
    /// <summary>
    /// The footstep audio clips.
    /// </summary>
    public List<AudioClip> footstepAudioClips = new List<AudioClip>();
    
    /// <summary>
    /// The background audio clips.
    /// </summary>
    public List<string> backgroundAudioClipNames = new List<string>();
    /// <summary>
    /// Used only while backgroundAudioClipNames is empty, because PlayBGM, SwitchBGMusic and
    /// AlternateQuietAndPlay check the name list first. GetWorldMapBGM may append to it at Start.
    /// </summary>
    public List<AudioClip> backgroundAudioClips = new List<AudioClip>();
    
    /// <summary>
    /// The mini game audio clips.
    /// </summary>
    public List<AudioClip> miniGameAudioClips = new List<AudioClip>();
    
    /// <summary>
    /// The emote audio clips.
    /// </summary>
    public List<AudioClip> emoteAudioClips = new List<AudioClip>();

    /// <summary>
    /// Length of each play or quiet period. PlayBGM counts mTimeLeft down from this value and
    /// rotates or alternates the music once it drops below zero.
    /// </summary>
    public float secondsToPlayEachBGM = 100f;
        
    /// <summary>
    /// Cleared in Start when no terrain is found, and Update then skips all footstep handling.
    /// </summary>
    private bool hasTerrain = true;
    
    /// <summary>
    /// Played in place of the terrain clip when a downward raycast from just above the player hits
    /// a collider tagged "water".
    /// </summary>
    public AudioClip waterFootStepClip;

    /// <summary>
    /// Indicates if the background music mute alternates between quiet and play
    /// </summary>
    public bool alternateQuietAndPlay = true;
    
    /// <summary>
    /// randomizeBackgroundMusic indicates whether all the background music (BGM) is 
    /// randomized from the in the backgroundAudioclips list.
    /// </summary>
    public bool randomizeBackgroundMusic;
    
    /// <summary>
    /// The type of background music theme.
    /// </summary>
    public BGMTheme BGMtheme = BGMTheme.None;
    
    private TerrainData mTerrainData;
    
    /// <summary>
    /// Copy of the terrain alphamaps taken once in Start, indexed [row, column, layer], so terrain
    /// painting changed after Start is not seen here.
    /// </summary>
    private float[,,] mSplatmapData;
    
    private AudioSource mFootstepsAudioSource;
    
    private AudioSource mBGMAudioSource;
    
    private AudioLowPassFilter mFootstepLowPassFilter;
    
    private CharacterAnimations.AnimationType currAnimType;
    
    /// <summary>
    /// Stays -1 until the first moving frame. On that frame PlayFootStepSound only records the
    /// index and returns without playing anything.
    /// </summary>
    private int currTextureIdx = -1;
    
    private int alphamapWidth;
    
    private int alphamapHeight;
    
    /// <summary>
    /// Number of splat layers. Update plays footsteps only when footstepAudioClips has exactly this
    /// many entries, so clip i always pairs with texture i.
    /// </summary>
    private int mNumTextures;
    
    /// <summary>
    /// Index into whichever list is in use, names first and then clips. It starts at 0 and wraps to
    /// 0 past the end in sequential mode.
    /// </summary>
    private int currBGMIdx;
    
    /// <summary>
    /// Set only by the random pickers. In random mode, SwitchAudio unloads the named asset at this
    /// index once the new track is in.
    /// </summary>
    private int prevBGMIdx;

    private Vector3 playerPos;

    private Vector3 TerrainCord;

    private GameObject mSoundGO;
    
    private GameObject mFootstepGO;
    
    private GameObject mBGM_GO;
    
    private float mTimeLeft;

    /// <summary>
    /// Handle of the last fade started through PlayBGM or AlternateQuietAndPlay. FadeAudio sets it
    /// back to null when it ends.
    /// </summary>
    private Coroutine mFade;
    
    /// <summary>
    /// Handle of the last crossfade. SwitchAudio sets it back to null when it ends, and OnDisable
    /// checks it together with mFade.
    /// </summary>
    private Coroutine mSwitch;
    
    private RaycastHit hitInfo;

    private enum AudioSourceType { Footstep, BGM, None };

    public enum BGMControlSource { Self, LDSound, SoundManager, MiniGame };

    private AudioClip mLoadingScreenBGM;

    /// <summary>
    /// Before the water raycast, the controller is moved to the player position plus this offset,
    /// so the ray starts 0.2 units above the player.
    /// </summary>
    private Vector3 yOffsetVector = new Vector3(0, 0.2f, 0);

    private MusicController[] mMusicControllers;

    /// <summary>
    /// Read by AlternateQuietAndPlay, which unmutes and picks the next track while this is Playing
    /// and fades out while it is Quiet, flipping it each time. SwitchAudio skips its fade-out while
    /// it is Quiet.
    /// </summary>
    private BGMState mBGMState;

    /// <summary>
    /// The state of the background music.
    /// </summary>
    private enum BGMState { Playing, Quiet };

    /// <summary>
    /// The type of background music theme.
    /// </summary>
    public enum BGMTheme { Loading, Home, SpringZone, WorldMap, MiniGame, Multiplayer, MultiplayerWithIntro, None, Web };

    /// <summary>
    /// Set while a named track is downloading so PlayBGM does not start a new load every frame.
    /// SwitchAudio clears it after the fade-in, but only when SoundManager is not muted.
    /// </summary>
    private bool mIsLoading;

    /// <summary>
    /// Fallback terrain cached by currentTerrain for when Terrain.activeTerrain is null.
    /// </summary>
    private Terrain mCurrentTerrain;

    /// <summary>
    /// Wraps the public initialized field. Update does nothing until one of the two is set true.
    /// </summary>
    public bool Initialized
    {
        get { return initialized; }
        set { initialized = value; }
    }
    
    private enum SoundType { SFX_grass_walk_2d, SFX_gravel_run_2d, None };

    private enum FadeType { In, Out };

    public bool initialized = false;

    private const string mFootstepFolderPath = "Sounds/Footstep/";

    /// <summary>
    /// GetWorldMapBGM adds the world map clip only when its name equals this string exactly.
    /// </summary>
    private const string mBGMWorldMapName = "BGM_zone_select_music";

    void Awake()
    {
        // Collects every MusicController in the scene, including this one.
        mMusicControllers = FindObjectsOfType(typeof (MusicController)) as MusicController[];

        foreach (MusicController musicController in mMusicControllers)
        {
            if (musicController != this)
            {
                /// Stops other instances of the music controller from playing music.
                /// This did not used to work in the editor, because it was started
                /// by a LD Script from the previous portal (in MiniGameManager).
                /// 
                /// We want the music to start if the game is launched directly.
                /// When the game is launched through the Home scene, we want the
                /// BGM from the Home and MiniGameManager to mute.

                if (MiniGameManager.Instance.gameName != null &&
                    (MiniGameManager.Instance.gameName.ToLower().Contains("sidescroller")
                    || MiniGameManager.Instance.gameName.ToLower().Contains("treasure")))
                {
                    // Mutes immediately without a fade. With source Self, MuteBGM returns false
                    // and leaves the music alone while NPC music is unmuted or a reward sequence
                    // BGM is playing.
                    musicController.MuteBGM(true, false, MusicController.BGMControlSource.Self);
                }
                
                // A disabled controller gets no Update calls, so only this instance drives music
                // and footsteps from here on.
                musicController.enabled = false;
            }
            else
            {
                musicController.enabled = true;
            }
        }

        // Starting Quiet means the first timer expiry in AlternateQuietAndPlay fades the music out
        // and sets Playing. The next expiry fades it back in with the next track.
        mBGMState = BGMState.Quiet;
    }

    void Start()
    {
        mTimeLeft = secondsToPlayEachBGM;
        // The sound objects are parented under this object, so they move with it and are destroyed
        // with it.
        mSoundGO = new GameObject("Sound");
        mSoundGO.transform.parent = this.gameObject.transform;
        
        mBGM_GO = new GameObject("BGM");
        mBGM_GO.transform.parent = mSoundGO.transform;
        
        // The BGM source is created whether or not a terrain exists. PlayBGM, FadeAudio and
        // SwitchAudio use it directly.
        AddBGMAudioSource();

        Terrain t = currentTerrain();

        if (t != null)
        {
            mFootstepGO = new GameObject("FootstepSounds");
            mFootstepGO.transform.parent = mSoundGO.transform;
            mTerrainData = t.terrainData;
            alphamapWidth = mTerrainData.alphamapWidth;
            alphamapHeight = mTerrainData.alphamapHeight;
            // GetAlphamaps returns [height, width, layers]. The layer count below is the total
            // length divided by width times height: a 512x512 map with 4 layers holds 1,048,576
            // weights, giving 4.
            mSplatmapData = mTerrainData.GetAlphamaps(0, 0, alphamapWidth, alphamapHeight);

            /// We assume that the alphapmaps were generated by the CC terrain tools,
            /// i.e. splatmap[12, 12, N] = weight of texture N at point (12,12)
            mNumTextures = mSplatmapData.Length / (alphamapWidth * alphamapHeight);

            // The footstep source and its filter exist only when a terrain was found. Without a
            // terrain, mFootstepsAudioSource stays null and hasTerrain keeps Update away from it.
            AddFootstepAudioSource();
        }
        else
        {
            hasTerrain = false;
        }

        if (BGMtheme == BGMTheme.WorldMap)      //  only for world map 
        {
            // Must run after the terrain setup above, and it can only add to backgroundAudioClips.
            GetWorldMapBGM();
        }

        // Adds a listener through SoundManager only when it reports none, so the sources can be
        // heard.
        if (SoundManager.Instance.GetNumAudioListeners().Equals(0))
        {
            SoundManager.Instance.AddAudioListener();
        }
    }

    void Update()
    {
        if (initialized == true)
        {
            // A MiniGame theme returns before both music and footsteps, so neither is driven from
            // Update for that theme.
            if (BGMtheme.Equals(BGMTheme.MiniGame)) return;
            PlayBGM();

            if (PlayerController.Instance != null && hasTerrain)
            {
                // When idle, PlayFootStepSound(0) is called; it sees isIdle and only pauses the
                // footstep source, so index 0 is never looked up.
                if (PlayerController.Instance.isIdle == false)
                {
                    int i = GetActiveTerrainTextureIdx();

                    // -1 means the player or the terrain was missing this frame.
                    if (i.Equals(-1)) return;

                    // PlayFootStepSound indexes footstepAudioClips with the texture index, so a
                    // count that differs from the layer count skips footsteps entirely.
                    if (footstepAudioClips.Count != mNumTextures) return;

                    PlayFootStepSound(i);
                }
                else
                {
                    // default state
                    PlayFootStepSound(0);
                }
            }
        }
    }

    void OnDisable()
    {
        // StopAllCoroutines runs only when both handles are non-null. With either one null,
        // nothing is stopped here.
        if (mFade != null && mSwitch != null)
        {
            StopAllCoroutines();
        }
    }

    void OnDestroy()
    {
        // Outside the editor, destroys the clip assets themselves, passing true to allow asset
        // destruction, and then drops the list references.
        if (!Application.isEditor)
        {
            foreach (AudioClip ac in footstepAudioClips)
            {
                DestroyImmediate(ac, true);
            }

            foreach (AudioClip ac in backgroundAudioClips)
            {
                DestroyImmediate(ac, true);
            }

            foreach (AudioClip ac in miniGameAudioClips)
            {
                DestroyImmediate(ac, true);
            }

            foreach (AudioClip ac in emoteAudioClips)
            {
                DestroyImmediate(ac, true);
            }

            if (waterFootStepClip != null)
            {
                DestroyImmediate(waterFootStepClip, true);
            }

            footstepAudioClips = null;
            backgroundAudioClips = null;
            miniGameAudioClips = null;
            emoteAudioClips = null;
            waterFootStepClip = null;
        }

        // Searches again because the set of controllers may have changed since Awake.
        mMusicControllers = FindObjectsOfType(typeof (MusicController)) as MusicController[];

        foreach (MusicController musicController in mMusicControllers)
        {
            if (musicController != this)
            {
                // Hands control back to the other controllers that Awake disabled.
                musicController.enabled = true;

                /// Activate the other instances of the music controller
                if (MiniGameManager.Instance.gameName != null &&
                    (MiniGameManager.Instance.gameName.ToLower().Contains("sidescroller")
                    || MiniGameManager.Instance.gameName.ToLower().Contains("treasure")))
                {
                    // Unmutes without a fade and is subject to the same NPC and reward-music check
                    // as the mute in Awake.
                    musicController.MuteBGM(false, false, MusicController.BGMControlSource.Self);
                }
            }
        }
    }

    /// <summary>
    /// Prefers Terrain.activeTerrain and clears the cache when it exists. Otherwise it returns the
    /// cached terrain, or finds and caches the first Terrain in the scene, returning null when
    /// there is none.
    /// </summary>
    private Terrain currentTerrain()
    {
        if (Terrain.activeTerrain != null)
        {
            mCurrentTerrain = null;
            return Terrain.activeTerrain;
        }

        if (mCurrentTerrain != null)
        {
            return mCurrentTerrain;
        }
        
        Terrain[] terrains = (Terrain[])FindSceneObjectsOfType(typeof (Terrain));
        mCurrentTerrain = (terrains == null || terrains.Length <= 0) ? null : terrains[0];

        return mCurrentTerrain;
    }

    /// <summary>
    /// Returns false without changing anything when source is Self and NPC or reward music is
    /// playing; AlternateQuietAndPlay relies on this to leave its state untouched. It returns true
    /// otherwise, including when mBGMAudioSource is null.
    /// </summary>
    public bool MuteBGM(bool mute, bool fade, BGMControlSource source)
    {
        if (source == BGMControlSource.Self)
        {
            if (LDScriptManager.Instance != null)
            {
                // && binds tighter than ||, so this reads as (NPC source exists and is unmuted) or
                // (reward BGM playing).
                if (LDScriptManager.Instance.GetNPCBGMAudioSource() != null
                    && LDScriptManager.Instance.GetNPCBGMAudioSource().mute == false
                    || LDScriptManager.Instance.RewardSequenceBGMPlaying == true)
                {
                    return false;   /// the NPC BGM is playing, prevent 
                }
            }
        }

        if (mBGMAudioSource != null)
        {
            if (!fade)
            {
                mBGMAudioSource.mute = mute;
            }
            else
            {
                // Unmuting fades in over 5 seconds and muting fades out over 1 second. FadeAudio
                // sets mute itself at the start of a fade-in and at the end of a fade-out.
                if (!mute)
                {
                    StartCoroutine(FadeAudio(5.0f, SoundManager.Instance.musicVolume, FadeType.In));
                }
                else
                {
                    StartCoroutine(FadeAudio(1.0f, SoundManager.Instance.musicVolume, FadeType.Out));
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Case-insensitive substring match that returns the first hit in list order. For example,
    /// "run" would match a clip named "BGM_Run_Loop". It returns null with a warning when nothing
    /// matches.
    /// </summary>
    public AudioClip GetMiniGameClip(string name)
    {
        foreach (AudioClip ac in miniGameAudioClips)
        {
            if (ac != null)
            {
                if (ac.name.ToLower().Contains(name.ToLower()))
                {
                    return ac;
                }
            }
        }

        Debug.LogWarning("There was no mini game audio clip that contained the words:  " + name);
        return null;
    }
    
    /// <summary>
    /// With muteOrigBGM, pushes the timer far out so PlayBGM will not rotate away, then crossfades
    /// to ac over 5 seconds per direction. Otherwise ac is ignored and the next track from the
    /// lists is chosen.
    /// </summary>
    public void SwitchBGM(AudioClip ac, bool muteOrigBGM)
    {
        if (muteOrigBGM)
        {
            mTimeLeft = INFINITE_TIME;
            mSwitch = StartCoroutine(SwitchAudio(5.0f, SoundManager.Instance.musicVolume, ac));
        }
        else
        {
            SwitchBGMusic();
        }
    }

    void GetWorldMapBGM()
    {
        // Expects an object named "_WorldMap" whose own or child AudioSource carries the world map
        // clip.
        GameObject worldMap = GameObject.Find("_WorldMap");
        AudioSource audio = worldMap.GetComponentInChildren<AudioSource>();

        if (audio.clip.name == mBGMWorldMapName)
        {
            backgroundAudioClips.Add(audio.clip);
        }
    }

    /// <summary>
    /// Maps world x and z to an alphamap column and row: offset from the terrain origin, divided by
    /// terrain size, times alphamap resolution. For a terrain at x 100, 200 wide, with
    /// alphamapWidth 512, a player at x 150 gives (50/200)*512 = 128. The y value stays 0, and an
    /// axis of size 0.001 or less stays 0.
    /// </summary>
    private Vector3 ConvertToSplatMapCoordinate(Terrain ter, Vector3 playerPos)
    {
        Vector3 terrainCoord = new Vector3();
        Vector3 terPosition = ter.transform.position;

        if (ter.terrainData.size.x > 0.001f)
        {
            terrainCoord.x = ((playerPos.x - terPosition.x) / ter.terrainData.size.x) * ter.terrainData.alphamapWidth;
        }

        if (ter.terrainData.size.z > 0.001f)
        {
            terrainCoord.z = ((playerPos.z - terPosition.z) / ter.terrainData.size.z) * ter.terrainData.alphamapHeight;
        }

        return terrainCoord;
    }

    /// <summary>
    /// Gets the index of the active terrain texture.
    /// </summary>
    /// <returns>
    /// The active terrain texture idx.
    /// </returns>
    private int GetActiveTerrainTextureIdx()
    {
        Terrain t = currentTerrain();

        if (PlayerController.Instance != null && t != null)
        {
            Vector3 playerPosition = PlayerController.Instance.position;
            Vector3 terrainCord = ConvertToSplatMapCoordinate(t, playerPosition);

            // Starting at index 0 with weight 0 means texture 0 is returned when every weight is 0
            // or every lookup throws.
            int activeTerrainTextureIdx = 0;
            float terrainWeightAtIdx = 0.0f;

            // Keeps the layer with the highest weight. The strict < gives ties to the lower index,
            // so weights 0.5/0.5 return 0.
            for (int i = 0; i < mNumTextures; i++)
            {
                // A player off the terrain yields coordinates outside the array, and the resulting
                // exception is swallowed for that layer. The (int) casts truncate toward zero, so
                // -0.7 still maps to row 0.
                try
                {
                    if (terrainWeightAtIdx < mSplatmapData[(int)terrainCord.z, (int)terrainCord.x, i])
                    {
                        activeTerrainTextureIdx = i;
                        terrainWeightAtIdx = mSplatmapData[(int)terrainCord.z, (int)terrainCord.x, i];
                    }
                }
                catch (System.Exception)
                {
                    // do nothing here so that the game does not crash
                }
            }

            return activeTerrainTextureIdx;
        }
        
        return -1;
    }
    
    private void PlayFootStepSound(int idx)
    {
        // A moving player gets a pitch update and a clip choice. An idle player only pauses the
        // source (see the else branch).
        if (PlayerController.Instance.isIdle == false)
        {
            SetFootstepAudioSourcePitch();

            // On the very first moving frame the index is only recorded. Sound starts on the next
            // frame through the not-playing branch.
            if (currTextureIdx < 0) 
            {
                currTextureIdx = idx;
                return;
            }

            if (PlayerController.Instance)
            {
                transform.position = PlayerController.Instance.position + yOffsetVector;
            }

            // Switches to the water clip only when a ray hit exists, a clip is already assigned,
            // and that clip is not the water clip. While water is the current clip this block is
            // skipped, and the texture checks below decide whether it keeps playing.
            if (waterFootStepClip && Physics.Raycast(transform.position, -Vector3.up, out hitInfo, Mathf.Infinity))
            {
                if (mFootstepsAudioSource.clip != null 
                    && !mFootstepsAudioSource.clip.name.Equals(waterFootStepClip.name))
                {
                    if (hitInfo.collider.tag == "water")
                    {                   
                        SetLowpassFilterCutoffFreq(waterFootStepClip.name);
                        mFootstepsAudioSource.clip = waterFootStepClip;
                        mFootstepsAudioSource.Play();
                        return;
                    }
                }
            }

            // Volume is refreshed from SoundManager every moving frame, so settings changes take
            // effect while walking.
            mFootstepsAudioSource.volume = SoundManager.Instance.soundVolume;

            // The texture under the player changed while a clip loops. The guards below log and
            // return, leaving the old clip playing, when the index or a clip is unusable.
            if (mFootstepsAudioSource.isPlaying && idx != currTextureIdx)
            {
                if (footstepAudioClips.Count <= idx)
                {
                    Debugger.LogError("Wrong index in Music Controller "+idx.ToString()+" out of "+
                        footstepAudioClips.Count.ToString());
                    return;
                }
                else if (footstepAudioClips[idx] == null)
                {
                    Debugger.LogError("footstepAudioClips with index "+idx.ToString()+" is null");
                    return;
                }
                else if (mFootstepsAudioSource == null || mFootstepsAudioSource.clip == null || mFootstepsAudioSource.clip.name == null)
                {
                    Debugger.LogError("NULL2 in Music Controller");
                    return;
                }

                // Compares by clip name, so two textures sharing a clip with the same name keep
                // the loop running without a restart.
                if (!footstepAudioClips[idx].name.Equals(mFootstepsAudioSource.clip.name))    /// check if they are the same
                {
                    currTextureIdx = idx;

                    // Stop is skipped for index 0. The clip is replaced and Play is called either
                    // way.
                    if (currTextureIdx > 0)     /// stopping doesn't need to happen if the clip is still the same
                    {
                        mFootstepsAudioSource.Stop();
                    }

                    if (footstepAudioClips[currTextureIdx] != null)
                    {
                        SetLowpassFilterCutoffFreq(footstepAudioClips[currTextureIdx].name);
                        mFootstepsAudioSource.clip = footstepAudioClips[currTextureIdx];
                        mFootstepsAudioSource.Play();
                    }
                }
                else
                {
                    return;
                }
            }
            else if (mFootstepsAudioSource.isPlaying && idx == currTextureIdx)
            {
                return;
            }
            else if (!mFootstepsAudioSource.isPlaying)
            {
                currTextureIdx = idx;

                if (currTextureIdx > 0)    /// this mean ground (very default), currTextureIdx = 1
                {
                    mFootstepsAudioSource.Stop();
                }

                if (footstepAudioClips[currTextureIdx] != null)
                {
                    SetLowpassFilterCutoffFreq(footstepAudioClips[currTextureIdx].name);
                    mFootstepsAudioSource.clip = footstepAudioClips[currTextureIdx];
                    mFootstepsAudioSource.Play();
                }
            }
            else
            {
                mFootstepsAudioSource.Stop();
                mFootstepsAudioSource.clip = footstepAudioClips[0];     /// this mean ground (very default)
                mFootstepsAudioSource.Play();
            }
        }   /// if (PlayerController.Instance.isIdle == false)
        else
        {
            // Pauses the looping footstep clip while the player is idle.
            if (mFootstepsAudioSource != null)
            {
                mFootstepsAudioSource.Pause();
            }
        }
    }

    private void PlayBGM()
    {
        // Returning while muted also freezes mTimeLeft, so the current period resumes where it
        // stopped.
        if (SoundManager.IsMuted)
        {
            return;
        }

        if (backgroundAudioClipNames.Count > 0)
        {
            // Nothing playing and no download pending. The Loading theme plays SoundManager's
            // loading loop directly. Other themes download the first named prefab and reach
            // SwitchAudio through OnAudioPrefabLoaded and SetAndSwitchSound.
            if (!mBGMAudioSource.isPlaying && !mIsLoading)
            {
                currBGMIdx = 0;
                // The fade-in starts before a clip is set. FadeAudio unmutes and ramps the volume
                // from 0 over 5 seconds while the clip is assigned below or later by the download.
                mFade = StartCoroutine(FadeAudio(5f, SoundManager.Instance.musicVolume, FadeType.In));
                if (BGMtheme == BGMTheme.Loading)
                {
                    mLoadingScreenBGM = SoundManager.Instance.GetClip("BGM_amazing_world_load_screen_loop");

                    if (mLoadingScreenBGM != null)
                    {
                        mBGMAudioSource.clip = mLoadingScreenBGM;
                    }
                    
                    mBGMAudioSource.Play();
                }
                else
                {
                    // Blocks further loads every frame until SwitchAudio clears the flag.
                    mIsLoading = true;
                    DownloadManager.LoadAsset(backgroundAudioClipNames[0], OnAudioPrefabLoaded, typeof(GameObject), null, false);
                }
            }
            else if (mTimeLeft < 0)
            {
                mTimeLeft = secondsToPlayEachBGM;
                
                if (alternateQuietAndPlay && BGMtheme != BGMTheme.Loading && BGMtheme != BGMTheme.MiniGame)
                {
                    AlternateQuietAndPlay();    
                }
                else
                {
                    SwitchBGMusic();
                }
            }
            
            // Counts down in real frame time. At 60 fps a 100-second period lasts about 6,000
            // frames.
            mTimeLeft -= Time.deltaTime; 
        }
        else if (backgroundAudioClips.Count > 0)
        {
            // Clips are already in memory, so this path needs no mIsLoading guard.
            if (!mBGMAudioSource.isPlaying)
            {
                currBGMIdx = 0;
                mFade = StartCoroutine(FadeAudio(5f, SoundManager.Instance.musicVolume, FadeType.In));

                if (BGMtheme == BGMTheme.Loading) 
                {
                    mLoadingScreenBGM = SoundManager.Instance.GetClip("BGM_amazing_world_load_screen_loop");

                    if (mLoadingScreenBGM != null)
                    {
                        mBGMAudioSource.clip = mLoadingScreenBGM;
                    }
                }
                else
                {
                    mBGMAudioSource.clip = backgroundAudioClips[0];
                }

                mBGMAudioSource.Play();
            }
            else if (mTimeLeft < 0)
            {
                mTimeLeft = secondsToPlayEachBGM;
                
                if (alternateQuietAndPlay && BGMtheme != BGMTheme.Loading && BGMtheme != BGMTheme.MiniGame)
                {
                    AlternateQuietAndPlay();    
                }
                else
                {
                    SwitchBGMusic();
                }
            }
            
            mTimeLeft -= Time.deltaTime; 
        }
        else
        {
             // Logs on every frame as long as both lists stay empty and sound is not muted.
             Debugger.LogForLD("no background music files have been assigned");
        }
    }

    void OnAudioPrefabLoaded(string path, System.Object obj, System.Object param)
    {
        // Only a GameObject result is used. Unload is called with false on the path in every case,
        // after SetAndSwitchSound has taken the clip.
        if ((obj != null) && (obj is GameObject))
        {
            SetAndSwitchSound(obj as GameObject);
        }
        
        DownloadManager.Instance.Unload(path, false);
    }

    /// <summary>
    /// Expects the prefab's first child to carry an AudioSource. It registers that clip with
    /// SoundManager under the child's name and crossfades to it; a prefab without children throws
    /// at GetChild.
    /// </summary>
    public void SetAndSwitchSound(GameObject sounds)
    {
        if (sounds != null)
        {
            GameObject child = sounds.transform.GetChild(0).gameObject;

            SoundManager.Instance.AddClip(child.name, child.GetComponent<AudioSource>().clip, child.name);

            mSwitch = StartCoroutine(SwitchAudio(5.0f, SoundManager.Instance.musicVolume, child.GetComponent<AudioSource>().clip));
        }
    }
    
    private void AlternateQuietAndPlay()
    {
        if (mBGMState == BGMState.Playing)
        {
            // If MuteBGM refuses because NPC or reward music is playing, the state stays the same.
            // PlayBGM has already reset mTimeLeft, so the attempt repeats after another full
            // period.
            if (!MuteBGM(false, true, BGMControlSource.Self))
            {
                return;
            }

            // Set before any download starts, so the following SwitchAudio skips its fade-out and
            // goes straight to the new clip.
            mBGMState = BGMState.Quiet;
            mTimeLeft = secondsToPlayEachBGM;
            
            if (randomizeBackgroundMusic)
            {
                if (backgroundAudioClipNames.Count > 0)
                {
                    // Random.value can return exactly 1, so the floor can equal Count; the check
                    // below pulls that back by one.
                    int nextIdx = Mathf.FloorToInt(UnityEngine.Random.value * backgroundAudioClipNames.Count);
                    
                    /// Sometimes nextIdx = backgroundAudioClips.Count, which is out of range.
                    /// This happens when the value of the RNG is 1, which should never happen with
                    /// a uniform-distribution RNG like Randome.Range - it never returns max value.
                    if (nextIdx.Equals(backgroundAudioClipNames.Count))
                    {
                        nextIdx--;
                    }
                    
                    // Avoids repeating the current track by stepping down, or up from 0. With one
                    // name, nextIdx becomes 1, fails the range check and logs a warning, so no new
                    // load starts.
                    if (nextIdx.Equals(currBGMIdx))
                    {
                        if (nextIdx > 0)
                        {
                            nextIdx--;
                        }
                        else
                        {
                            nextIdx++;
                        }
                    }
                    
                    if (nextIdx >= 0 && nextIdx < backgroundAudioClipNames.Count)
                    {   
                        prevBGMIdx = currBGMIdx;
                        currBGMIdx = nextIdx;
                        
                        DownloadManager.LoadAsset(backgroundAudioClipNames[currBGMIdx], OnAudioPrefabLoaded, typeof(GameObject), null, false);
                    }
                    else
                    {
                        Debug.LogWarning("background music nextIdx is invalid " + nextIdx);
                    }
                }
                else if (backgroundAudioClips.Count > 0)
                {
                    int nextIdx = Mathf.FloorToInt(UnityEngine.Random.value * backgroundAudioClips.Count);
                    
                    /// Sometimes nextIdx = backgroundAudioClips.Count, which is out of range.
                    /// This happens when the value of the RNG is 1, which should never happen with
                    /// a uniform-distribution RNG like Randome.Range - it never returns max value.
                    if (nextIdx.Equals(backgroundAudioClips.Count))
                    {
                        nextIdx--;
                    }
                    
                    if (nextIdx.Equals(currBGMIdx))
                    {
                        if (nextIdx > 0)
                        {
                            nextIdx--;
                        }
                        else
                        {
                            nextIdx++;
                        }
                    }
                    
                    if (nextIdx >= 0 && nextIdx < backgroundAudioClips.Count)
                    {   
                        prevBGMIdx = currBGMIdx;
                        currBGMIdx = nextIdx;
                        
                        mBGMAudioSource.clip = backgroundAudioClips[currBGMIdx];
                        // The clip is swapped and faded in at once, with no crossfade from the old
                        // track.
                        mBGMAudioSource.Play();
                        mFade = StartCoroutine(FadeAudio(5f, SoundManager.Instance.musicVolume, FadeType.In));
                    }
                    else
                    {
                        Debug.LogWarning("background music nextIdx is invalid " + nextIdx);
                    }
                }
            }
            else
            {
                if (backgroundAudioClipNames.Count > 0)
                {
                    // Sequential wrap: with 3 entries, index 2 advances to 3 and is reset to 0.
                    currBGMIdx++;
                    if (currBGMIdx >= backgroundAudioClipNames.Count)
                    {
                        currBGMIdx = 0;
                    }
                    
                    DownloadManager.LoadAsset(backgroundAudioClipNames[currBGMIdx], OnAudioPrefabLoaded, typeof(GameObject), null, false);
                }
                else if (backgroundAudioClips.Count > 0)
                {
                    currBGMIdx++;
                    if (currBGMIdx >= backgroundAudioClips.Count)
                    {
                        currBGMIdx = 0;
                    }
                    
                    mBGMAudioSource.clip = backgroundAudioClips[currBGMIdx];
                    mBGMAudioSource.Play();
                    mFade = StartCoroutine(FadeAudio(5f, SoundManager.Instance.musicVolume, FadeType.In));
                }
            }
        }
        else
        {
            // Fades out over 1 second. The flip to Playing makes the next expiry bring the music
            // back with a new track.
            if (!MuteBGM(true, true, BGMControlSource.Self))
            {
                return;
            }
            
            mBGMState = BGMState.Playing;
        }
    }
    
    private void SwitchBGMusic()
    {
        // Resetting here also restarts the period when SwitchBGM calls this, overriding nothing
        // set elsewhere.
        mTimeLeft = secondsToPlayEachBGM;
        
        if (randomizeBackgroundMusic)
        {
            /// Pick a background music from the list based on the random number generator
            if (backgroundAudioClipNames.Count > 0)
            {
                /// Pick another random background music, if a new one cannot be picked, then
                /// play the one directly prior to it in the list.  If there is only one
                /// item in the list, just loop that one track.
                int nextIdx = Mathf.FloorToInt(UnityEngine.Random.value * backgroundAudioClipNames.Count);
                
                /// Sometimes nextIdx = backgroundAudioClips.Count, which is out of range.
                /// This happens when the value of the RNG is 1, which should never happen with
                /// a uniform-distribution RNG like Randome.Range - it never returns max value.
                if (nextIdx.Equals(backgroundAudioClipNames.Count))
                {
                    nextIdx--;
                }
                
                // Example: 4 names, Random.value 0.6 gives floor(2.4) = 2. If the current index is
                // 2, it becomes 1.
                if (nextIdx.Equals(currBGMIdx))
                {
                    if (nextIdx > 0)
                    {
                        nextIdx--;
                    }
                    else
                    {
                        nextIdx++;
                    }
                }
                
                if (nextIdx >= 0 && nextIdx < backgroundAudioClipNames.Count)
                {   
                    prevBGMIdx = currBGMIdx;
                    currBGMIdx = nextIdx;
                    
                    // The download result arrives through OnAudioPrefabLoaded, which crossfades
                    // via SwitchAudio. SwitchAudio then unloads the name at prevBGMIdx.
                    DownloadManager.LoadAsset(backgroundAudioClipNames[currBGMIdx], OnAudioPrefabLoaded, typeof(GameObject), null, false);
                }
                else
                {
                    Debug.LogWarning("background music nextIdx is invalid " + nextIdx);
                }
            }
            else if (backgroundAudioClips.Count > 0)
            {
                /// Pick another random background music, if a new one cannot be picked, then
                /// play the one directly prior to it in the list.  If there is only one
                /// item in the list, just loop that one track.
                int nextIdx = Mathf.FloorToInt(UnityEngine.Random.value * backgroundAudioClips.Count);
                
                /// Sometimes nextIdx = backgroundAudioClips.Count, which is out of range.
                /// This happens when the value of the RNG is 1, which should never happen with
                /// a uniform-distribution RNG like Randome.Range - it never returns max value.
                if (nextIdx.Equals(backgroundAudioClips.Count))
                {
                    nextIdx--;
                }
                
                // Same repeat avoidance as the name list. With a single clip, nextIdx becomes 1
                // and the warning branch is taken, so the current clip keeps looping.
                if (nextIdx.Equals(currBGMIdx))
                {
                    if (nextIdx > 0)
                    {
                        nextIdx--;
                    }
                    else
                    {
                        nextIdx++;
                    }
                }
                
                if (nextIdx >= 0 && nextIdx < backgroundAudioClips.Count)
                {   
                    prevBGMIdx = currBGMIdx;
                    currBGMIdx = nextIdx;
                    
                    // Crossfades out of the current clip and into the chosen one, each direction
                    // taking 5 seconds.
                    mSwitch = StartCoroutine(SwitchAudio(5f, SoundManager.Instance.musicVolume, backgroundAudioClips[currBGMIdx]));
                }
                else
                {
                    Debug.LogWarning("background music nextIdx is invalid " + nextIdx);
                }                  
            }
        }
        else
        {
            //  play background music in the backgroundAudioclip list sequentially
            if (backgroundAudioClipNames.Count > 0)
            {
                currBGMIdx++;
                if (currBGMIdx >= backgroundAudioClipNames.Count)
                {
                    currBGMIdx = 0;
                }
                
                // Sequential mode: after the crossfade, SwitchAudio unloads the name just before
                // currBGMIdx, wrapping to the last name.
                DownloadManager.LoadAsset(backgroundAudioClipNames[currBGMIdx], OnAudioPrefabLoaded, typeof(GameObject), null, false);
            }
            else if (backgroundAudioClips.Count > 0)
            {
                currBGMIdx++;
                if (currBGMIdx >= backgroundAudioClips.Count)
                {
                    currBGMIdx = 0;
                }
                
                mSwitch = StartCoroutine(SwitchAudio(5f, SoundManager.Instance.musicVolume, backgroundAudioClips[currBGMIdx]));
            }
        }
    }
    
    private void AddFootstepAudioSource()
    {
        // Needs mFootstepGO from Start. The source loops but does not play on awake, and it waits
        // for PlayFootStepSound to assign a clip.
        mFootstepsAudioSource = mFootstepGO.AddComponent<AudioSource>();
        
        mFootstepsAudioSource.playOnAwake = false;
        mFootstepsAudioSource.loop = true;
        mFootstepsAudioSource.volume = SoundManager.Instance.soundVolume;
        mFootstepsAudioSource.pitch = 1.0f;

        // The filter sits on the same GameObject as the footstep source, so it filters only that
        // source.
        AddFootstepLowPassFilter();
    }

    private void AddBGMAudioSource()
    {
        mBGMAudioSource = mBGM_GO.AddComponent<AudioSource>();
        
        // Plays on awake but has no clip yet. spatialBlend 0 and dopplerLevel 0 make it a 2D
        // source unaffected by position or motion; 128 is the middle of Unity's 0–256 priority
        // range.
        mBGMAudioSource.playOnAwake = true;
        mBGMAudioSource.loop = true;
        mBGMAudioSource.priority = 128;
        mBGMAudioSource.volume = SoundManager.Instance.musicVolume;
        mBGMAudioSource.pitch = 1.0f;
        mBGMAudioSource.dopplerLevel = 0.0f;
        mBGMAudioSource.spatialBlend = 0.0f;
    }

    private void SetFootstepAudioSourcePitch()
    {
        if (mFootstepsAudioSource != null)
        {
            // Pitch follows the movement state: faster states play the footstep loop faster and
            // higher, and any unlisted state gets 0.9.
            switch (PlayerController.Instance.playerState)
            {
                case PlayerController.PlayerState.FastRun:
                    {
                        mFootstepsAudioSource.pitch = 1.25f;

                        break;
                    }
                case PlayerController.PlayerState.Run:
                    {
                        mFootstepsAudioSource.pitch = 1.05f;

                        break;
                    }
                case PlayerController.PlayerState.SlowRun:
                    {
                        mFootstepsAudioSource.pitch = 0.9f;

                        break;
                    }
                case PlayerController.PlayerState.Walk:
                    {
                        mFootstepsAudioSource.pitch = 0.95f;

                        break;
                    }
                case PlayerController.PlayerState.BackWalk:
                    {
                        mFootstepsAudioSource.pitch = 0.9f;

                        break;
                    }
                default:
                    {
                        mFootstepsAudioSource.pitch = 0.9f;

                        break;
                    }
            }

            if (!PlayerController.Instance.isGrounded)
            {
                // While the player is airborne, pitch 0.01 slows the loop almost to a standstill
                // without stopping it.
                mFootstepsAudioSource.pitch = 0.01f;
            }
        }
    }
    
    private void AddFootstepLowPassFilter()
    {
        mFootstepLowPassFilter = mFootstepGO.AddComponent<AudioLowPassFilter>();
    }
    
    private void SetLowpassFilterCutoffFreq(string clipName)
    {
        // clipName is not read; every clip, water included, gets the 5000 Hz cutoff.
        mFootstepLowPassFilter.cutoffFrequency = GRASS_LOWPASS_CUTOFF_FREQ;
    }
    
    private void PrintSplatmatDataAtPlayerPos (Vector3 terrainCord)
    {
    }

    /// <summary>
    /// Ramps volume 0→maxVol for In or maxVol→0 for Out. The counter i grows by maxVol/fadeTime per
    /// second, so it reaches maxVol after about fadeTime seconds. With maxVol 0.8 and fadeTime 5,
    /// step is 0.16 per second; at 60 fps the wait is about 0.0027 s, shorter than a frame, so each
    /// pass takes about one frame and the fade takes roughly 300 frames.
    /// </summary>
    private IEnumerator FadeAudio(float fadeTime, float maxVol, FadeType fadeType)
    {
        if (!SoundManager.IsMuted)
        {   
            float start = (fadeType == FadeType.In) ? 0.0f : maxVol;
            float end = (fadeType == FadeType.Out) ? 0.0f : maxVol;
            float i = 0.0f;
            float step = 1.0f;
            
            if (fadeType == FadeType.In)
            {
                // Unmutes first so the whole ramp is audible.
                mBGMAudioSource.mute = false;
            }
            
            if (fadeTime > 0.001)
            {
                step = maxVol / fadeTime;
            }
            
            // A music volume at or near 0 skips the ramp, leaving the source volume as it was.
            if (maxVol > 0.001f)
            {
                while (i <= maxVol)
                {
                    i += step * Time.deltaTime;
                    mBGMAudioSource.volume = Mathf.Lerp(start, end, i / maxVol);
                    yield return new WaitForSeconds(step * Time.deltaTime);
                    
                    // Follows volume changes made during the fade. This also moves the loop's end
                    // point and the Lerp ratio, so the ramp may jump.
                    if (maxVol != SoundManager.Instance.musicVolume)
                    {
                        maxVol = SoundManager.Instance.musicVolume;
                    }
                }
            }
            
            if (fadeType == FadeType.Out)
            {
                // Muting at the end keeps the source silent once volume reaches 0.
                mBGMAudioSource.mute = true;
            }
        }
        else
        {
            // While SoundManager is muted no ramp runs; the source's mute flag just mirrors
            // SoundManager.
            mBGMAudioSource.mute = SoundManager.IsMuted;
        }
        
        // Cleared even for fades started by MuteBGM, whose handle was never stored here.
        mFade = null;
    }

    /// <summary>
    /// Crossfades in three steps: fade the current clip out (skipped while mBGMState is Quiet),
    /// swap in ac and Play, then fade in. Each fade takes about fadeTime, so a full switch lasts
    /// about twice that. Afterwards it unloads the previous named asset.
    /// </summary>
    private IEnumerator SwitchAudio(float fadeTime, float maxVol, AudioClip ac)
    {
        if (!SoundManager.IsMuted)
        {   
            float i = 0.0f;
            float step = 1.0f;
            
            if (fadeTime > 0.001)
            {
                step = maxVol / fadeTime;
            }
            
            // While Quiet is set, the old clip is cut off without a fade-out.
            if ((mBGMState != BGMState.Quiet) && (maxVol > 0.001f))
            {
                while (i <= maxVol)
                {
                    i += step * Time.deltaTime;
                    mBGMAudioSource.volume = Mathf.Lerp(maxVol, 0.0f, i / maxVol);
                    yield return new WaitForSeconds(step * Time.deltaTime);
                    
                    if (maxVol != SoundManager.Instance.musicVolume)
                    {
                        maxVol = SoundManager.Instance.musicVolume;
                    }
                }
            }
            
            i = 0.0f;
            mBGMAudioSource.clip = ac;
            // Play starts the new clip at whatever volume the fade-out left, usually near 0.
            mBGMAudioSource.Play();
            
            if (maxVol > 0.001f)
            {
                while (i <= maxVol)
                {
                    i += step * Time.deltaTime;
                    mBGMAudioSource.volume = Mathf.Lerp(0.0f, maxVol, i / maxVol);
                    yield return new WaitForSeconds(step * Time.deltaTime);
                    
                    if (maxVol != SoundManager.Instance.musicVolume)
                    {
                        maxVol = SoundManager.Instance.musicVolume;
                    }
                }
            }
            
            // Cleared only on the unmuted path. While SoundManager is muted the flag stays set,
            // although PlayBGM returns early in that state anyway.
            mIsLoading = false;
        }

        if (backgroundAudioClipNames.Count > 0)
        {    
            if (randomizeBackgroundMusic)
            {
                // Random mode unloads the previous track's asset only when the index actually
                // changed.
                if (prevBGMIdx != currBGMIdx)
                {
                    DownloadManager.Instance.Unload(backgroundAudioClipNames[prevBGMIdx], true, true);
                }
            }
            else
            {
                // Sequential mode assumes the previous track is one back in the list. With 3 names
                // and currBGMIdx 0, index 2 is unloaded, including on the very first play.
                if (currBGMIdx == 0)
                {
                    DownloadManager.Instance.Unload(backgroundAudioClipNames[backgroundAudioClipNames.Count - 1], true, true);
                }
                else
                {
                    DownloadManager.Instance.Unload(backgroundAudioClipNames[currBGMIdx - 1], true, true);
                }
            }
        }
        
        // Clears the handle so OnDisable's both-running check no longer counts this crossfade.
        mSwitch = null;
    }
}    /// end of MusicController class
