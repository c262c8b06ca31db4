/*
 * Gives a widget a pop-in effect. The game object starts at 0.54 scale on the widget centre and
 * tweens to scale 1 over 1.2 seconds with elastic easing, while every visible text area under the
 * widget stays hidden. Each tween update resizes the widget and its picture around the fixed
 * centre, and once the scale reaches 1 the hidden texts are shown again. On completion the tween
 * object is destroyed and the script removes itself, so the effect runs once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

class USChatPopup : USTweenSubPicture
{
	public USChatPopup()
    {
        mButtonName = "tweenGridItem";
    }

	public override void OnInit()
	{
		// Shrink and scale back to one for pop effect
		gameObject.transform.position = new Vector3(owner.center.x, owner.center.y, 0.0f);
		OriginalLength = new Vector2(owner.relativeRect.width, owner.relativeRect.height);
		gameObject.transform.localScale = new Vector3(0.54f, 0.54f, 0.54f);
		
		arg = iTween.Hash("scale", new Vector3(1, 1, 1), "time", (1.2f), "easetype", iTween.EaseType.easeOutElastic);
		
		mItween = USTweenBehaviour.LaunchTween(this.gameObject, arg);
		mItween.mCompleteCallback = new iTween.OnCallback(OnTweenComplete);
		mItween.mCallback = new iTween.OnCallback(OnTweenUpdate);
		
		HideText(owner);	
	}
	
	public override void OnTweenComplete()
	{
		GameObject.Destroy(this.gameObject);
		owner.RemoveScript(this);
	}
	
	protected override void UIScaleTo(Vector3 scaleTo)
	{
		mCurrentScale = scaleTo;
		
		Vector2 newSize = new Vector2(OriginalLength.x * mCurrentScale.x, OriginalLength.y * mCurrentScale.y);		
		// The rect is rebuilt around the stored centre: an original 200x100 at scale 0.54 becomes
		// 108x54, placed 54 left of and 27 above the centre.
		Rect rect = new Rect(owner.center.x - (newSize.x * 0.5f), owner.center.y - (newSize.y * 0.5f), newSize.x, newSize.y);
		owner.relativeRect = rect;
		owner.SetDirty();

        if (mPicture != null)
        {
            mPicture.relativeRect = owner.relativeRect;
            mPicture.SetDirty();
        }

		// Elastic easing passes 1 on the way, so the first update at or past 1 restores the text;
		// once the list is empty, later overshoot frames skip the tree walk.
		if (scaleTo.x >= 1.0f && mHiddenTexts.Count > 0)
		{			
			ShowText(owner);			
		}
	}
	
	private void HideText(UIWidget parent)
	{
	    if (parent.children != null)
	    {
		    foreach (UIWidget child in parent.children)
		    {
		        HideText(child);
		    }
	    }
		
		// Children are handled before the widget itself, and only text areas visible right now are
		// recorded, so ShowText never reveals text that was already hidden.
		if (parent is UITextArea && parent.visible == true)
		{
			mHiddenTexts.Add(parent);
			parent.visible = false;
		}
	}
	
	private void ShowText(UIWidget parent)
	{
	    if (parent.children != null)
	    {
		    foreach (UIWidget child in parent.children)
		    {
		        ShowText(child);
		    }
	    }
		
		if (mHiddenTexts.Contains(parent))
		{
			parent.visible = true;
			mHiddenTexts.Remove(parent);
		}
		
	}
	List<UIWidget>	mHiddenTexts = new List<UIWidget>();

	public delegate void OnCallback();
}
