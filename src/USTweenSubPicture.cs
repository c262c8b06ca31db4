/*
 * Animates a widget's size on hover, press, popup and an optional looping pulse. A
 * USTweenBehaviour scales the transform of a GameObject: the owner's UiTweenButton object when
 * there is one, otherwise a generated holder kept across loads. Each tween update copies that
 * scale back into the widget rectangle through UIScaleTo, resizing around the widget centre from
 * OriginalLength. Pressing or releasing clears the tween callbacks and sets the size directly, and
 * tween completion drives the shuttle loop and ends a popup.
 */
using System;
using System.Collections;
using UnityEngine;

class USTweenSubPicture : UIScript {
	
	protected static GameObject parentObj = null;
	protected Hashtable arg;
	protected UiTweenButton mButton;
	/// <summary>
	/// When a button exists, any generated holder is destroyed and the button's object is used;
	/// otherwise one holder per script is created on first use under a shared parent.
	/// </summary>
	protected GameObject gameObject{
		get{
			//If Button
			if(mButton!= null && mButton.gameObject != null){
				//Destroy Generated Button
				if(mGameObject != null){
					GameObject.DestroyImmediate(mGameObject);
				}
				return mButton.gameObject;
			}
			//If Not Button Create Game Object
			else{
				if(parentObj == null){
					parentObj = new GameObject("_Tween_Button_Parent");
					GameObject.DontDestroyOnLoad(parentObj);	
				}
				if(mGameObject == null){
					mGameObject = new GameObject(mButtonName);	
					mGameObject.transform.parent = parentObj.transform;
					GameObject.DontDestroyOnLoad(mGameObject);
				}
				return mGameObject;
			}
		}
	}
	public void SetShuttle(bool shuttle){
		if(isShuttle==shuttle){
			return;
		}
		isShuttle =shuttle;
		// Turning shuttle off only clears the flag; the running loop stops at its next completion.
		if(isShuttle){
			if(mItween == null){
				arg = iTween.Hash("scale", new Vector3(1.2f,1.2f,1.2f), "time", 1.2f,"easetype",iTween.EaseType.easeOutElastic);
				mItween = USTweenBehaviour.LaunchTween(gameObject,arg);
				mItween.mCompleteCallback = OnTweenComplete;
				mItween.mCallback = OnTweenUpdate;
			}else{
				mItween.mCompleteCallback = OnTweenComplete;
				mItween.mCallback = OnTweenUpdate;
				mItween.ReTween();
			}
		}
	}
	public void Popup(){
		///popup stat starts with small
		UIScaleTo(new Vector3(0.84f,0.84f,0.84f));
		// Read after the shrink, so OriginalLength becomes the 0.84-scaled size.
		OriginalLength = new Vector2(owner.relativeRect.width,owner.relativeRect.height);
		OnHover(true);
		//ignore events while popping up
		owner.eventHandling = (uint)UIWidget.EventHandling.None;
	}
	public UIPicture mPicture;
	protected UnityEngine.Vector3 mCurrentScale = new UnityEngine.Vector3(1,1,1);
	protected UnityEngine.Vector2 OriginalLength;
	protected USTweenBehaviour mItween; 
	public bool isShuttle = false;
	bool isReverseTween = false;
	protected string mButtonName;
	public bool isPopup = false;
	public USTweenSubPicture () {
		mButtonName = "tweenButton"; 

	}

	#region implement UIScript method
	GameObject mGameObject = null;
	public override void OnInit () {	
		base.OnInit();
		// Set before gameObject is read below; otherwise a holder object would be created even for
		// a button.
		mButton = this.owner as UiTweenButton;
		gameObject.transform.position = new Vector3(owner.center.x,owner.center.y,0);
		OriginalLength = new Vector2(owner.relativeRect.width,owner.relativeRect.height);
	}
	public override void OnMouseButton (UnityEngine.KeyCode key, UnityEngine.Vector2 pos, bool isDown) {
		// Events with y exactly 0 are ignored.
		if (pos.y == 0f) return;
		
		base.OnMouseButton(key, pos, isDown);
		
		// Display a passive transition when a button gets pressed
		if (isDown) {
			// Clearing the callbacks stops tween updates from overriding this direct resize; a
			// current scale of 1.2 becomes 1.08.
			if(this.mItween != null){
				//clear all event handling
				mItween.mCompleteCallback = null;
				mItween.mCallback = null;
				Vector3 toScale = mCurrentScale * 0.9f;
				UIScaleTo(toScale);
			}
		} else if (mItween != null) {
			mItween.mCallback = null;
			mItween.mCompleteCallback = null;
			UIScaleTo(new Vector3(1,1,1));
		}
	}
	public override void OnHover (bool isOverWidget) {
		base.OnHover(isOverWidget);	
		if(isOverWidget){
			if(mItween == null){
				// Without a button no tween is launched on hover, since it needs the button's
				// GameObject and scaleTo.
				if(mButton == null){
					return;
				}
				GameObject go = mButton.gameObject;
				if(go == null){
					return;
				}
				arg = iTween.Hash("scale", mButton.scaleTo, "time", 1.2f,"easetype",iTween.EaseType.easeOutElastic);
				mItween = USTweenBehaviour.LaunchTween(go,arg);

				mItween.mCompleteCallback = OnTweenComplete;
				mItween.mCallback = OnTweenUpdate;
			}else{
				mItween.mCompleteCallback = OnTweenComplete;
				mItween.mCallback = OnTweenUpdate;
				mItween.ReTween();
			}
		}else if (mItween != null) {
			mItween.mCallback = OnTweenUpdate;
			mItween.mCompleteCallback = OnTweenComplete;
			mItween.ReverseTween();
		}
	}
	#endregion

	#region user define method
	public void OnTweenUpdate(){
		UIScaleTo(gameObject.transform.localScale);
	}

	public virtual void OnTweenComplete(){
		if(isShuttle){
			if(isReverseTween){
				mItween.ReverseTween();
			}else{
				mItween.ReTween();
			}
			// Alternating reverse and replay on each completion makes the pulse.
			isReverseTween = !isReverseTween;
		}
		// Ends a popup. Example: 100 wide, shrunk to 84 by Popup, becomes 109.2 here, and events
		// are enabled again.
		if(isPopup){
			//reset original length for calculating OriginalLength size
			OriginalLength = new Vector2(OriginalLength.x*1.3f,OriginalLength.y*1.3f);
			//reset scale
			gameObject.transform.localScale = new Vector3(1f,1f,1f);
			isPopup = false;
			//restore event handling
			owner.eventHandling = (uint)UIWidget.EventHandling.All;
		}
	}
	
	protected virtual void UIScaleTo (UnityEngine.Vector3 scaleTo) {
		// Remember this scale
		mCurrentScale = scaleTo;

		// Size is OriginalLength times the scale, centred on owner.center: 100×40 at scale 1.2
		// gives 120×48, starting 60 left of and 24 above the centre.
		UnityEngine.Vector2 lengthV = new Vector2(OriginalLength.x * mCurrentScale.x,OriginalLength.y*mCurrentScale.y);

		// Adjust the widget's rectangle
		UnityEngine.Rect rect = new UnityEngine.Rect(owner.center.x - (lengthV.x * 0.5f) , owner.center.y - (lengthV.y * 0.5f), lengthV.x, lengthV.y);
		// Assign the new rectangle and make the pictures dirty
		owner.relativeRect = rect;
		owner.SetDirty();

		//Some UI Hack to get the Linear Highlight effect by changing alpha based on scale

		if(!isPopup && mButton != null && mButton.visible){
			// Highlight alpha grows with scale: 1.0 gives 0, 1.2 gives 0.7.
			mButton.foreGroundHighlight.alpha = (mCurrentScale.x - 1) *3.5f;
		}

		if (mPicture != null) {
			mPicture.relativeRect = owner.relativeRect;
			mPicture.SetDirty();
		}
	}

	#endregion
}
