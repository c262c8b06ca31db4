/*
 * Plays timed scale and alpha tweens on a sub-picture. Actions are parsed from serialized Action
 * nodes and kept sorted by start time. Activate saves the original rectangle and alpha and starts
 * the clock. Each OnUpdate moves actions whose start time has passed into an in-progress list and
 * applies each of them. Once every action has started and finished, Reset restores the saved
 * rectangle and alpha and deactivates the script. Scale always works from the rectangle saved by
 * Activate, so Activate must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class USAnimateSubpicture : UISubPicture 
{
    private class Action
    {
        public enum TweenType
        {
            /// <summary>
            /// The enum value is used as the exponent of t in Mathf.Pow: at t=0.5, Linear gives
            /// 0.5, Quadratic 0.25 and Cubic 0.125.
            /// </summary>
            Linear = 1,
            Quadratic = 2,
            Cubic = 3
        }
        /// <summary>
        /// Times are measured in seconds from Activate; a missing tag leaves a field at 0, so a
        /// missing scale shrinks the picture to nothing.
        /// </summary>
        public float startTimeInSec;
        public float endTimeInSec;
        public float startScale;
        public float endScale;
        public float startAlpha;
        public float endAlpha;
        public TweenType alphaTweenFn = TweenType.Linear;
        public TweenType scaleTweenFn = TweenType.Linear;
    }

    /// <summary>
    /// Keyed by start time. SortedList rejects duplicate keys, so two actions with the same
    /// StartTime make Add throw.
    /// </summary>
    SortedList<float, Action> mActions = new SortedList<float, Action>();
    /// <summary>
    /// Actions that have started but have not yet passed their end time.
    /// </summary>
    List<Action> mActionsInProgress = new List<Action>();
	/// <summary>
	/// The largest EndTime among all parsed actions, exposed through maxEndTime.
	/// </summary>
	float mMaxEndTime;
    float mTime;
    bool mIsActivated;
    Rect mOrigRect;
    float mOrigAlpha;

    /// <summary>
    /// Index in mActions of the next action that has not started yet.
    /// </summary>
    int mNextAction;

    public float maxEndTime
    {
        get { return mMaxEndTime; }
    }

    /// <summary>
    /// Initialize the component after it is serialized from the UI file.
    /// </summary>
    public override bool OnSerializeFrom(TreeNode node)
    {
        // Only Action nodes with children build an action; every node is still passed to the base
        // class.
        if (node.TagIs("Action") && node.hasChildren)
        {
            Action action = new Action();
            foreach (TreeNode child in node.children)
            {
                if (child.TagIs("StartTime"))
                {
                    action.startTimeInSec = child.AsFloat();
                }
                else if (child.TagIs("EndTime"))
                {
                    action.endTimeInSec = child.AsFloat();
                    if (mMaxEndTime < action.endTimeInSec)
                    {
                        mMaxEndTime = action.endTimeInSec;
                    }
                }
                else if (child.TagIs("StartScale"))
                {
                    action.startScale = child.AsFloat();
                }
                else if (child.TagIs("EndScale"))
                {
                    action.endScale = child.AsFloat();
                }
                else if (child.TagIs("StartAlpha"))
                {
                    action.startAlpha = child.AsFloat();
                }
                else if (child.TagIs("EndAlpha"))
                {
                    action.endAlpha = child.AsFloat();
                }
                else if (child.TagIs("AlphaTweenType"))
                {
                    // Lowercasing makes the match case-insensitive; an unrecognized value keeps
                    // the Linear default.
                    string tweenType = child.AsString().ToLower();
                    if (tweenType == "linear")
                    {
                        action.alphaTweenFn = Action.TweenType.Linear;
                    }
                    else if (tweenType == "quadratic")
                    {
                        action.alphaTweenFn = Action.TweenType.Quadratic;
                    }
                    else if (tweenType == "cubic")
                    {
                        action.alphaTweenFn = Action.TweenType.Cubic;
                    }
                }
                else if (child.TagIs("ScaleTweenType"))
                {
                    string tweenType = child.AsString().ToLower();
                    if (tweenType == "linear")
                    {
                        action.scaleTweenFn = Action.TweenType.Linear;
                    }
                    else if (tweenType == "quadratic")
                    {
                        action.scaleTweenFn = Action.TweenType.Quadratic;
                    }
                    else if (tweenType == "cubic")
                    {
                        action.scaleTweenFn = Action.TweenType.Cubic;
                    }
                }
            }
            // Throws if another action already uses this start time.
            mActions.Add(action.startTimeInSec, action);
        }
        return base.OnSerializeFrom(node);
    }

    /// <summary>
    /// Activate the object to play animations.
    /// </summary>
    public void Activate()
    {
        mIsActivated = true;
        mTime = 0;

        // The absolute edges saved here are the base for Scale and for Reset.
        mOrigRect = new Rect();
        mOrigRect.xMin = region.left.mAbsolute;
        mOrigRect.xMax = region.right.mAbsolute;
        mOrigRect.yMin = region.top.mAbsolute;
        mOrigRect.yMax = region.bottom.mAbsolute;

        mOrigAlpha = alpha;

        // Playback restarts from the earliest action.
        mNextAction = 0;

        BringToFront();
    }

    /// <summary>
    /// Reset the object to it's origin position.
    /// </summary>
    public void Reset()
    {
        // Puts back the edges and alpha saved by Activate.
        region.left.mAbsolute = mOrigRect.xMin;
        region.right.mAbsolute = mOrigRect.xMax;
        region.top.mAbsolute = mOrigRect.yMin;
        region.bottom.mAbsolute = mOrigRect.yMax;
        region.SetDirty();

        alpha = mOrigAlpha;
    }

    public override bool OnUpdate(bool dimensionsChanged)
    {
        if (mIsActivated)
        {
            // mTime accumulates frame time since Activate.
            mTime += Time.deltaTime;
            // Keys are sorted, so the loop stops at the first action that starts later. For
            // actions at 0 and 1.5 s with mTime 0.02, only the first one moves.
            while (mActions.Count > mNextAction && mActions[mActions.Keys[mNextAction]].startTimeInSec <= mTime)
            {
                Action action = mActions[mActions.Keys[mNextAction++]];
                mActionsInProgress.Add(action);
            }

            List<Action> actionsToRemove = new List<Action>();
            foreach (Action action in mActionsInProgress)
            {
                // An action ends once mTime is strictly past its end; it snaps to its end values
                // and is then dropped.
                if (action.endTimeInSec < mTime)
                {
                    alpha = action.endAlpha;
                    Scale(action.endScale);
                    actionsToRemove.Add(action);
                    continue;
                }
                float totalTime = action.endTimeInSec - action.startTimeInSec;
                float elapsedTime = mTime - action.startTimeInSec;
                // Example: start 1, end 3, mTime 2 gives t=0.5; a Quadratic scale from 1 to 2
                // yields 1 + 1*0.25 = 1.25.
                float t = Mathf.Clamp01(elapsedTime / totalTime);
                // Overlapping actions each write scale and alpha, so the one later in the list
                // wins for this frame.
                float scale = Mathf.Lerp(action.startScale, action.endScale, Mathf.Pow(t, (float)action.scaleTweenFn));
                Scale(scale);
                alpha = Mathf.Lerp(action.startAlpha, action.endAlpha, Mathf.Pow(t, (float)action.alphaTweenFn));
            }

            // Removal happens after the loop because changing a List during foreach throws
            // InvalidOperationException.
            foreach (Action action in actionsToRemove)
            {
                mActionsInProgress.Remove(action);
            }
            actionsToRemove.Clear();

            // Every action has started and none is still running.
            if (mActions.Count <= mNextAction && mActionsInProgress.Count < 1)
            {
                Reset();
                mIsActivated = false;
            }
        }

        return base.OnUpdate(dimensionsChanged);
    }

    /// <summary>
    /// Scale the object bounds with given ratio.
    /// </summary>
    /// <param name="ratio">Ratio to use for scaling, can be anything not negative.</param>
    private void Scale(float ratio)
    {
        // Scales around the centre of the saved rectangle, so the centre stays fixed. Example: x
        // 100..200 has centre 150 and relative -50..50; ratio 2 gives -100..100, which becomes
        // 50..250.
        Vector2 center = new Vector2((mOrigRect.xMax + mOrigRect.xMin) / 2.0f, (mOrigRect.yMax + mOrigRect.yMin) / 2.0f);
        Rect relative;
        relative = new Rect();
        relative.xMin = mOrigRect.xMin - center.x;
        relative.xMax = mOrigRect.xMax - center.x;
        relative.yMin = mOrigRect.yMin - center.y;
        relative.yMax = mOrigRect.yMax - center.y;

        // The ratio is applied to the saved rectangle, not the current one, so successive calls do
        // not compound.
        region.left.mAbsolute = relative.xMin * ratio;
        region.right.mAbsolute = relative.xMax * ratio;
        region.top.mAbsolute = relative.yMin * ratio;
        region.bottom.mAbsolute = relative.yMax * ratio;

        region.left.mAbsolute += center.x;
        region.right.mAbsolute += center.x;
        region.top.mAbsolute += center.y;
        region.bottom.mAbsolute += center.y;

        region.SetDirty();
    }

}
