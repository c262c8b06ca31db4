/*
 * Slides a HUD widget out and back when HUDManager reports a change in its button's visibility.
 * OnUpdate polls visibility every frame. On a change with no tween running, it blocks widget input
 * and starts a Tweener2D between the resting location and that location plus the "Tween" offset,
 * then drives owner.position from it once the delay has passed. On completion it records the new
 * visibility, restores input and raises the configured completion event. All settings come from
 * OnSerializeFrom tags.
 */
using System;
using UnityEngine;

public class USTweenHUD : UIScript 
{
    private enum TweeningDir
    {
        None,
        TweenOut,
        TweenIn
    }

    Tweener2D _tweener;

    Vector2 _startLocation;
    Vector2 _tweenDifference = Vector2.zero;
    float _delay;
    float _startTime;

    float _duration = 1f;
    TweenInterpolation.TweenFunction _tweenInType = TweenInterpolation.Linear;
    TweenInterpolation.TweenFunction _tweenOutType = TweenInterpolation.Linear;

    HUDManager.HUDButtons _hudButton;

    string _completedEvent;

    TweeningDir mTweeningDir = TweeningDir.None;

    bool _isVisible = true;

    uint _eventHandling;

    /// <summary>
    /// Owners that are not widgets make the script destroy itself.
    /// </summary>
    public override void OnInit()
    {
        if (!(owner is UIWidget))
        {
            DestroySelf();
            return;
        }
        _startLocation = owner.position;
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        // Is the button visible?
        bool visible = HUDManager.Instance.IsButtonVisible(_hudButton);

        // Only starts when no tween is running. _isVisible changes only at the end of a tween, so
        // a flip in the middle is picked up after that tween completes.
        if (_tweener == null && (visible != _isVisible))
        {
            _tweener = new Tweener2D();

            // Saved so that OnTweenComplete can restore the widget's input handling.
            _eventHandling = owner.eventHandling;
            owner.eventHandling = (uint)UIWidget.EventHandling.None;

            if (!visible)
            {
                // Hiding re-reads the current position as the resting spot. Example: a start of
                // (100,50) with Tween (0,-80) slides out to (100,-30), and showing slides back to
                // (100,50).
                _startLocation = owner.position; 
                _tweener.Tween(_startLocation, _startLocation + _tweenDifference, _duration, _tweenOutType);
                mTweeningDir = TweeningDir.TweenOut;
            }
            else
            {
                _tweener.Tween(_startLocation + _tweenDifference, _startLocation, _duration, _tweenInType);
                mTweeningDir = TweeningDir.TweenIn;
            }       
    
            _startTime = Time.time;
        }

        // The delay is counted from when the tween started, so the widget stays put for _delay
        // seconds.
        if (_tweener != null && (Time.time > _startTime + _delay))
        {
            // Completion is checked before Update, so one more step runs and its position is
            // applied before the tweener is cleared.
            bool tweeningComplete = _tweener.elapsedTime >= _tweener.duration;

            Vector2 value = _tweener.Update(Time.deltaTime);

            owner.position = value;

            if (tweeningComplete)
            {
                _tweener = null;

                if (mTweeningDir == TweeningDir.TweenOut)
                {
                    _isVisible = false;
                }
                else if (mTweeningDir == TweeningDir.TweenIn)
                {
                    _isVisible = true;
                }
                mTweeningDir = TweeningDir.None;

                // A shown widget snaps exactly to its start location; a hidden one stays where the
                // last step put it.
                if (_isVisible)
                {
                    owner.position = _startLocation;
                }

                OnTweenComplete();
            }
        }
    }

    private void OnTweenComplete()
    {
        owner.eventHandling = _eventHandling;

        // The event is raised both through EventReceiver and as an "OnTweenComplete" notification
        // carrying its name, and only when a name is configured.
        if (!string.IsNullOrEmpty(_completedEvent))
        {
            EventReceiver.TriggerEvent(_completedEvent, null);

            NotificationService<string>.Notify("OnTweenComplete", _completedEvent);
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        // Each node sets at most one setting. The enum tags go through Enum.Parse, which throws on
        // a name it does not recognise.
        if (node.TagIs("Duration"))
        {
            _duration = node.AsFloat();
        }
        else if (node.TagIs("Tween"))
        {
            _tweenDifference = node.AsVector2();
        }
        else if (node.TagIs("Tween In"))
        {
            TweenInterpolation.TweenType type = (TweenInterpolation.TweenType)Enum.Parse(typeof(TweenInterpolation.TweenType), node.AsString());

            _tweenInType = TweenInterpolation.GetFunctionByType(type);
        }
        else if (node.TagIs("Tween Out"))
        {
            TweenInterpolation.TweenType type = (TweenInterpolation.TweenType)Enum.Parse(typeof(TweenInterpolation.TweenType), node.AsString());

            _tweenOutType = TweenInterpolation.GetFunctionByType(type);
        }
        else if (node.TagIs("Delay"))
        {
            _delay = node.AsFloat();
        }
        else if (node.TagIs("HUDButton"))
        {
            _hudButton = (HUDManager.HUDButtons)Enum.Parse(typeof(HUDManager.HUDButtons), node.AsString());
        }
        else if (node.TagIs("CompletedEvent"))
        {
            _completedEvent = node.AsString();
        }
    }
}
