/*
 * Holds three update interval values, for jumping, less frequent and more frequent updates, set
 * once in the constructor and exposed only through read-only getters.
 */
using UnityEngine;

public class SyncNotifierState
{
    private float mJumpUpdateValue;
    private float mLessUpdateValue;
    private float mMoreUpdateValue;

    public SyncNotifierState(float jump, float less, float more)
    {
        mJumpUpdateValue = jump;
        mLessUpdateValue = less;
        mMoreUpdateValue = more;
    }

    public float jumpUpdateVal
    {
        get { return mJumpUpdateValue; }
    }
    public float lessUpdateVal
    {
        get { return mLessUpdateValue; }
    }
    public float moreUpdateVal
    {
        get { return mMoreUpdateValue; }
    }
}
