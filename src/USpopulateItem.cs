/*
 * Plays a one-shot pop-up animation on its owner widget and then removes itself. OnInit centres
 * the GameObject on the owner, records the owner's size, shrinks to 0.54 and launches a 1.2 s
 * elastic tween back to full scale. UIScaleTo turns a scale into a new owner rect, and
 * OnTweenComplete destroys the GameObject and detaches the script.
 */
using System;

using UnityEngine;

class USPopulateItem : USTweenSubPicture
{
    public enum Edges : int
    {
        left,
        right,
        top,
        bottom,
        all,
    }

    /// <summary>
    /// OnSerializeFrom sets this from the Edge tag, parsed case-insensitively; a name outside Edges
    /// makes Enum.Parse throw. OnInit sets it to bottom.
    /// </summary>
    private Edges mUpdateEdge;

    public USPopulateItem()
    {
        this.mButtonName = "tweenGridItem";
    }

    public override void OnInit()
    {
        this.gameObject.transform.position = new Vector3(this.owner.center.x, this.owner.center.y, 0f);
        this.OriginalLength = new Vector2(this.owner.relativeRect.width, this.owner.relativeRect.height);
        this.mUpdateEdge = Edges.bottom;
        this.UIScaleTo(new Vector3(0.54f, 0.54f, 0.54f));
        this.gameObject.transform.localScale = new Vector3(0.54f, 0.54f, 0.54f);

        this.arg = iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 1.2f, "easetype", iTween.EaseType.easeOutElastic);

        this.mItween = USTweenBehaviour.LaunchTween(this.gameObject, this.arg);
        this.mItween.mCompleteCallback = this.OnTweenComplete;
        this.mItween.mCallback = this.OnTweenUpdate;

        // Make sure that the other buttons are not popuped up
        foreach (UIWidget widget in this.owner.parent.children)
        {
            UiTweenButton button = widget as UiTweenButton;
            if (button != null)
            {
                button.GetScript<USTweenSubPicture>().Popup();
            }
        }
    }

    public override void OnTweenComplete()
    {
        UnityEngine.Object.Destroy(this.gameObject);
        this.owner.RemoveScript(this);
    }

    protected override void UIScaleTo(Vector3 scaleTo)
    {
        mCurrentScale = scaleTo;
        // Only the height follows the scale: with an original height of 100 and a scale of 0.54,
        // the rect becomes 54 high and keeps its width. Bottom and all produce the same rect, and
        // other edges leave the rect unchanged before it is reassigned and marked dirty.
        Vector2 TempLen = new Vector2(this.OriginalLength.x * mCurrentScale.x, this.OriginalLength.y * mCurrentScale.y);
        Rect tempRect = this.owner.relativeRect;
        if (this.mUpdateEdge == Edges.bottom)
        {
            tempRect = new Rect(this.owner.center.x - this.owner.relativeRect.width * 0.5f,
            this.owner.center.y - this.owner.relativeRect.height * 0.5f, this.owner.relativeRect.width, TempLen.y);
        }
        else if (this.mUpdateEdge == Edges.all)
        {
            tempRect = new Rect(this.owner.center.x - this.owner.relativeRect.width * 0.5f,
            this.owner.center.y - this.owner.relativeRect.height * 0.5f, this.owner.relativeRect.width, TempLen.y);
        }
        this.owner.relativeRect = tempRect;
        this.owner.SetDirty();
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Edge"))
        {
            this.mUpdateEdge = (Edges)Enum.Parse(typeof(Edges), node.AsString(), true);
        }
    }
}
