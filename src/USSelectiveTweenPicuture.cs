using UnityEngine;

//! Attach this to a UISubPicture for some default scaling behaviors on hover.
internal class USSelectiveTweenPicuture:USTweenSubPicture
{
	public bool selectiveState=false;
	public override void OnHover (bool isOverWidget)
	{
		if(selectiveState)return;
		base.OnHover(isOverWidget);
	}
	/// <summary>
	/// Pressing freezes the hover tween by dropping its callbacks, and selectiveState blocks hover
	/// until OnSelectiveClick.
	/// </summary>
	public override void OnMouseButton (KeyCode key, Vector2 pos, bool isDown)
	{
		if(isDown)
		{
			if(mItween!=null)
			{


				mItween.mCompleteCallback=null;
				mItween.mCallback=null;
				mButton.foreGroundHighlight.alpha=0;
				selectiveState=true;
			}
		}
	}
	/// <summary>
	/// reverse the current scaling tween and restore its callbacks
	/// </summary>
	public void OnSelectiveClick()
	{
		if(mItween!=null)
		{
		mItween.mCallback=OnTweenUpdate;
		mItween.mCompleteCallback=OnTweenComplete;
		mItween.ReverseTween();
		selectiveState=false;

		}
	}
}
