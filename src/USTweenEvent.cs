using System;
using UnityEngine;

/// <summary>
/// Slides its widget by Tween when its event fires, and back to where it rests the next time.
/// Edges names the edges that move: All moves the widget, Left, Right, Top or Bottom only those
/// edges. Once the widget is back it raises "&lt;event&gt;TweenInComplete", once it is out
/// "&lt;event&gt;TweenOutComplete".
/// </summary>
public class USTweenEvent : GameEvents
{
    Tweener2D _tweener;
    Vector2 _offset = Vector2.zero;
    Vector2 _tweenDifference = Vector2.zero;
    float _duration = 1f;
    TweenInterpolation.TweenFunction _tweenInType = TweenInterpolation.Linear;
    TweenInterpolation.TweenFunction _tweenOutType = TweenInterpolation.Linear;
    string _edges = "All";
    bool _out;

    public override void FireEvent(object param)
    {
        if (owner == null)
            return;

        _out = !_out;
        _tweener = new Tweener2D();
        _tweener.Tween(_offset, _out ? _tweenDifference : Vector2.zero, _duration, _out ? _tweenOutType : _tweenInType);
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        if (_tweener == null)
            return;

        // Completion is checked before Update so the final step still applies the end value.
        bool tweeningComplete = _tweener.elapsedTime >= _tweener.duration;
        Vector2 offset = _tweener.Update(Time.deltaTime);
        Vector2 step = offset - _offset;
        _offset = offset;

        // The edges keep their anchors; only their offsets move, so the widget still follows its
        // parent's size.
        UIRegion region = owner.region;
        bool all = _edges.Contains("All");
        if (all || _edges.Contains("Left")) region.SetLeft(region.left.mRelative, region.left.mAbsolute + step.x);
        if (all || _edges.Contains("Right")) region.SetRight(region.right.mRelative, region.right.mAbsolute + step.x);
        if (all || _edges.Contains("Top")) region.SetTop(region.top.mRelative, region.top.mAbsolute + step.y);
        if (all || _edges.Contains("Bottom")) region.SetBottom(region.bottom.mRelative, region.bottom.mAbsolute + step.y);

        if (tweeningComplete)
        {
            _tweener = null;
            EventReceiver.TriggerEvent(eventName + (_out ? "TweenOutComplete" : "TweenInComplete"), null);
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        if (node.children == null)
            return;

        foreach (TreeNode child in node.children)
        {
            if (child.TagIs("Tween"))
            {
                _tweenDifference = child.AsVector2();
            }
            else if (child.TagIs("Duration"))
            {
                _duration = child.AsFloat();
            }
            else if (child.TagIs("Tween In"))
            {
                _tweenInType = TweenInterpolation.GetFunctionByType((TweenInterpolation.TweenType)Enum.Parse(typeof(TweenInterpolation.TweenType), child.AsString()));
            }
            else if (child.TagIs("Tween Out"))
            {
                _tweenOutType = TweenInterpolation.GetFunctionByType((TweenInterpolation.TweenType)Enum.Parse(typeof(TweenInterpolation.TweenType), child.AsString()));
            }
            else if (child.TagIs("Edges"))
            {
                _edges = child.AsString();
            }
        }
    }
}
