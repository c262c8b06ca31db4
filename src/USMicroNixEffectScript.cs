/*
 * Flashes an icon widget purple while an effect runs, alternating tint on a 0.1 s timer. Start
 * tints the owner purple and StartShaking records the time and position and turns on the
 * per-update blinking; StopShaking and Stop undo both. The nix grid calls them in pairs on every
 * icon holder.
 */
using System;
using UnityEngine;

internal class USMicroNixEffectScript : UIScript
{
    #region variables

    private bool mUpdating;
    private bool mShaking;

    private float mShakingTimePrev;
    private int mShakingCounter;

    private Color mPurpleColor = new Color(178.0f / 255.0f, 53.0f / 255.0f, 216.0f / 255.0f);
    /// <summary>
    /// Normal and white are both opaque white, so stopping returns the icon to the same untinted
    /// colour the blink uses.
    /// </summary>
    private Color mNormalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    private Color mWhiteColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    private float mShakingDuration = 0.1f;
    private float mShakingRange = 1f;

    private Vector2 mShakingOriginalPosition;
    #endregion

    #region properties

    public bool updating { get { return mUpdating; } set { mUpdating = value; } }

    #endregion

    #region mono function implementations

    public override void OnInit()
    {
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);

        if(mShaking)
        {
            OnBlinking();
        }
    }

    private void SetColor(Color clr)
    {
        // Owner types other than the three checked here are left uncoloured.
        if (owner is UISubPicture)
        {
            var targetIcon = owner as UISubPicture;
            if (targetIcon != null) targetIcon.backColor = clr;
        }
        else if (owner is UIPicture)
        {
            var targetIcon = owner as UIPicture;
            if (targetIcon != null) targetIcon.backColor = clr;
        }
        else if (owner is UIPictureRotated)
        {
            var targetIcon = owner as UIPictureRotated;
            if (targetIcon != null) targetIcon.backColor = clr;
        }
    }

    public void Start()
    {
        mUpdating = true;
        SetColor(mPurpleColor);
    }

    public void Stop()
    {
        mUpdating = false;
        SetColor(mNormalColor);
    }

    public void StartShaking()
    {
        mShaking = true;
        mShakingTimePrev = Time.time;
        mShakingCounter = 0;
        // The recorded position is what StopShaking and OnShaking return the owner to.
        mShakingOriginalPosition = owner.position;
    }

    public void StopShaking()
    {
        mShakingCounter = 0;
        // Restoring only while shaking keeps a StopShaking call without a prior StartShaking from
        // moving the owner to an unset position.
        if(mShaking)
            owner.position = mShakingOriginalPosition;
        mShaking = false;
    }

    private void OnShaking()
    {
        float now = Time.time;
        // Even ticks offset the owner by a length-2 vector in a random direction and odd ticks
        // return it home; a zero random vector normalises to zero and leaves it in place.
        if(now - mShakingTimePrev > mShakingDuration)
        {
            if(mShakingCounter%2 == 0)
            {
                float moveX = UnityEngine.Random.Range( -mShakingRange, mShakingRange);
                float moveY = UnityEngine.Random.Range( -mShakingRange, mShakingRange);
                Vector2 vec = new Vector2( moveX, moveY );
                owner.position += 2*vec.normalized;
            }
            else
            {
                owner.position = mShakingOriginalPosition;
            }

            ++mShakingCounter;
            mShakingTimePrev = now;
        }
    }

    private void OnBlinking()
    {
        float now = Time.time;
        if( now - mShakingTimePrev > mShakingDuration)
        {
            // Even counts tint purple and odd counts white; because Start already set purple and
            // the counter starts at 0, the first purple shows for about two 0.1 s intervals.
            int moveX = mShakingCounter%2;
            if(moveX == 0)
            {
                SetColor(mPurpleColor);
            }
            else
            {
                SetColor(mWhiteColor);
            }
            ++mShakingCounter;
            mShakingTimePrev = Time.time;
        }
    }
    #endregion
}
