/*
 * Volume slider logic attached to a scrollbar's thumb widget. The parent scrollbar's name picks
 * the channel ("Music", "Sounds" or "Dialogue") and that channel's maximum volume. Each frame
 * OnUpdate watches the thumb's position, and on any change it scales the scrollbar value into the
 * SoundManager volume for that channel. After the first change it also applies audio settings and
 * plays a preview sample. The value property converts between an integer volume and the
 * scrollbar's 0..1 value; the options window uses it to load and save settings.
 */
using System.Collections.Generic;
using UnityEngine;

class USVolumeControl : UIScript
{
    private const string MusicScrollbarName = "Music";
    private const string SFXScrollbarName = "Sounds";
    private const string DialogScrollbarName = "Dialogue";

    private const string SFXPreview = "options_sfx_slider";
    private const string MusicPreview = "options_volume_slider";

    private const float MinVolume = 0.0f;

    /// <summary>
    /// This list is shared by all instances. It is cleared on every preview, so it holds only the
    /// most recent playback handle.
    /// </summary>
    private static List<object> mDemoSamples = new List<object>();

    private const int FadeTime = 2;

    /// <summary>
    /// Assigning an empty string turns the preview off and any other text turns it on. The getter
    /// returns empty while there is no preview.
    /// </summary>
    public string SoundClipName
    {
        get
        {
            if (mHasSample)
                return mSoundClipName;
            
            return string.Empty;
        }
        set
        {
            mSoundClipName = value;
            if (mSoundClipName == string.Empty)
            {
                mHasSample = false;
            }
            else
            {
                mHasSample = true;
            }
        }
    }

    public override void OnInit()
    {
        mInitializing = true;
        // The owner's parent must be a UIScrollBar, since its name is read straight away.
        mParentScrollBar = owner.parent as UIScrollBar;
        switch (mParentScrollBar.name)
        {
            case MusicScrollbarName:
                {
                    mHasSample = false;
                    // Music uses a maximum of 18 and plays no preview.
                    mMaxVolume = 18;
                }
                break;
            case SFXScrollbarName:
                {
                    mHasSample = true;
                    mMaxVolume = 44;
                    mSoundClipName = SFXPreview;
                    mVolumeSource = SoundManager.VolumeSource.Sounds;
                    // The Sounds scrollbar starts from soundVolume * 100 / 44.
                    mParentScrollBar.value = SoundManager.Instance.soundVolume * 100f / mMaxVolume;
                }
                break;
            case DialogScrollbarName:
                {
                    mHasSample = true;
                    mSoundClipName = SFXPreview;
                    mVolumeSource = SoundManager.VolumeSource.Dialogue;
                    // Dialogue keeps the default maximum of 100 and reuses the SFX preview clip.
                    mParentScrollBar.value = SoundManager.Instance.dialogsVolume;
                }
                break;
            default:
                break;
        }
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        // The position starts at the zero vector, so the first frame with the thumb elsewhere
        // counts as a change.
        if (mLastOwnerPosition != owner.position)
        {
            SetVolume(mParentScrollBar.value);
            mLastOwnerPosition = owner.position;
            // The first detected change is treated as initial layout. It sets the volume but
            // neither applies settings nor plays a preview.
            if (mInitializing)
            {
                mInitializing = false;
            }
            else
            {
                SoundManager.Instance.ApplyAudioSettings(true);
                if (mHasSample)
                {
                    PlaySample();
                }
            }
        }

        // Releasing the left mouse button ends the current preview session, so the next drag
        // starts a new sample.
        if (!Mouse.Instance.IsButtonDown(KeyCode.Mouse0)) mPlayingSample = false;
    }

    private void PlaySample()
    {
        // While the same drag continues, the preview already playing is turned up or down instead
        // of started again. It is looked up by the SFX clip name for every channel.
        if (mPlayingSample)
        {
            AudioSource src = SoundManager.Instance.IsPlaying(SFXPreview);
            if (null != src)
            {
                src.volume = GetVolume();
                return;
            }
        }
        mPlayingSample = true;
        PlaySample(mSoundClipName, mVolumeSource, OnPlaybackFinished);
    }

    private static void PlaySample(string pSoundClip, SoundManager.VolumeSource pVolumeSource, SoundManager.PlayBackFinished pFinishedCallback)
    {
        mDemoSamples.Clear();
        mDemoSamples.Add(SoundManager.Instance.Play(pSoundClip, pVolumeSource, pFinishedCallback));
    }

    private void OnPlaybackFinished(string name, object id)
    {
        mPlayingSample = false;
    }

    private void SetVolume(float pVolumeValue)
    {
        switch (mParentScrollBar.name)
        {
            case MusicScrollbarName:
                // Each channel gets value * max / 100. For Music with a scrollbar value of 0.5
                // that is 0.5 * 18 / 100 = 0.09.
                SoundManager.Instance.musicVolume = pVolumeValue * mMaxVolume / 100f;
                break;
            case SFXScrollbarName:
                SoundManager.Instance.soundVolume = pVolumeValue * mMaxVolume / 100f;
                break;
            case DialogScrollbarName:
                SoundManager.Instance.dialogsVolume = pVolumeValue * mMaxVolume / 100f;
                break;
            default:
                break;
        }
    }

    private float GetVolume()
    {
        switch (mParentScrollBar.name)
        {
            case MusicScrollbarName:
                 return SoundManager.Instance.musicVolume;
            case SFXScrollbarName:
                return SoundManager.Instance.soundVolume;
            case DialogScrollbarName:
                return SoundManager.Instance.dialogsVolume;
            default:    
                // Unknown scrollbar names report the minimum volume, 0.
                return MinVolume;
        }
    }

    public int value
    {
        get
        {
            // The getter scales the scrollbar's value by the maximum and rounds. With a maximum of
            // 44, a value of 0.5 gives 22.
            return Mathf.RoundToInt(mParentScrollBar.value * mMaxVolume);
        }
        set
        {
            // Values outside ±max fall back to half the maximum. With a maximum of 44, 60 becomes
            // 22 and the scrollbar goes to 0.5. Negative values that are in range keep their
            // magnitude through Abs.
            if (value > mMaxVolume || value < -mMaxVolume)
            {
                Debug.LogError("Volume value out of range. Setting it on 50%.");
                value = mMaxVolume / 2;
            }
            float normalizedValue = Mathf.Abs((value) / ((float)mMaxVolume));
            mParentScrollBar.value = normalizedValue;
            SetVolume(mParentScrollBar.value);
        }
    }

    /// <summary>
    /// Defaults to 100 and is overwritten in OnInit for Music and Sounds.
    /// </summary>
    public int mMaxVolume = 100;
    private UIScrollBar mParentScrollBar;

    private bool mPlayingSample;
    private bool mHasSample;

    Vector2 mLastOwnerPosition = new Vector2();

    private SoundManager.VolumeSource mVolumeSource;
    private bool mInitializing;

    private string mSoundClipName;
}
