/*
 * Shows an instruction panel for a set time and reports when it goes away. StartRunning makes the
 * owner widget visible and loads the countdown from showTimeDuration. OnUpdate counts down each
 * frame and calls StopRunning once the value drops below zero, which hides the widget and invokes
 * mCallback. With the default 4 s the callback fires about 4 s after StartRunning, unless
 * StopRunning is called sooner.
 */
using UnityEngine;


public class PuzzleGameInstructionUIScript : UIScript
{
    public delegate void InstructionUICallback(bool visible);

    bool                mStartRunning = false;
    float               mShowTimeDuration = 4f;
    float               mShowTime = 2f;

    public InstructionUICallback mCallback = null;

    public bool startRunning
    {
        get
        {
            return mStartRunning;
        }
    }

    public float showTimeDuration
    {
        get
        {
            return mShowTimeDuration;
        }
        set
        {
            mShowTimeDuration = value;
        }
    }

    public override void OnInit()
    {
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        if (mStartRunning)
        {
            if (mShowTime >= 0f)
            {
                mShowTime -= Time.deltaTime;
            }
            else
            {
                StopRunning();
            }
        }
    }

    public override void OnDestroy()
    {
    }

    public void StartRunning()
    {
        mStartRunning = true;
        SetVisible(mStartRunning);
        mShowTime = mShowTimeDuration;
    }

    public void StopRunning()
    {
        mStartRunning = false;
        SetVisible(mStartRunning);

        // Every call invokes the callback, always passing true.
        if (mCallback != null)
        {
            mCallback(true);
        }
    }

    public void SetVisible(bool v)
    {
        if (owner != null)
        {
            owner.visible = v;
        }
    }
}
