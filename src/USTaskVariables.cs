/*
 * Counts collected items against a target of (int)(mTotalCollectCount * percentageOfTotal) and
 * shows the progress as count/target in a text area. The text area arrives through the
 * USTaskUpdate:Initialized notification, which is listened for only while this component is
 * enabled. When the count reaches the target, a completion analytics event is sent and the intro
 * moves to its next object.
 */
using UnityEngine;

public class USTaskVariables : MonoBehaviour
{
    public float percentageOfTotal = 1;
    public int barMultiplier = 10;
    public int mCollectCount = 0; 
    public int mTotalCollectCount = 0;
    /// <summary>
    /// Analytics event sent on completion; an empty value skips sending.
    /// </summary>
    public string biEvent = "/complete_nix";
    private UITextArea text = null;
    private bool mFinished = false;

    public USTaskVariables()
    {
    }

    private void OnEnable()
    {
        // Re-enabling clears the finished flag but keeps both counts.
        mFinished = false;
        NotificationService<UIWidget>.AddListener("USTaskUpdate:Initialized", InitializeTextArea);
    }

    private void OnDisable()
    {
        NotificationService<UIWidget>.RemoveListener("USTaskUpdate:Initialized", InitializeTextArea);
    }

    void IncrementTotalCollect()
    {
        ++mTotalCollectCount;
        UpdateText();
    }

    void IncrementCurrentCollect()
    {
        bool wasFinished = mFinished;
        if (!mFinished)
        {
            ++mCollectCount;
            UpdateText();
            // Finishes only on an exact match: total 10 with percentage 0.5 gives a target of 5,
            // so the fifth call finishes.
            if (mCollectCount == (int)(mTotalCollectCount * percentageOfTotal))
            {
                mFinished = true;
            }
        }

        // Reaching the target sends biEvent and activates the next object, once; a further call
        // does neither.
        if (mFinished && !wasFinished)
        {
            if (!string.IsNullOrEmpty(biEvent))
            {
                BIManager.Instance.SendGoogleAnalytics(biEvent);
            }
            IntroObjectController.Instance.ActivateNextObject();
        }
    }

    void InitializeTextArea(UIWidget owner)
    {
        // A non-UITextArea owner leaves text null, and UpdateText then does nothing.
        text = owner as UITextArea;
        UpdateText();
    }

    void UpdateText()
    {
        if (text != null)
        {
            // For example, count 3, total 10 and percentage 0.5 show "3/5".
            text.text = mCollectCount + "/" + (int)(mTotalCollectCount * percentageOfTotal);
            text.SetDirty();
        }
    }
}
