/*
 * Shows the control instructions for whichever intro game PreloadIntroAssets names, and hides them
 * on movement input. OnPostInit shows the matching panel and hooks up its OK button and a keyboard
 * handler. A listed key or OK fades the panel out, and it fades back in after IDLE_TIME seconds
 * without such keys. While the panel is shown, the arrow-key and WASD icons swap every TOGGLE_TIME
 * seconds. OnDestroy removes the handler under the same id 7.
 */
using UnityEngine;
using System.Collections.Generic;

public class USIntroUI : UIScript
{
	private const float IDLE_TIME = 5f;
	private const float FADE_TIME = 0.5f;
	private const float TOGGLE_TIME = 3f;
	
	private List<KeyCode> mKeys;
	private float mLastInput;
	private float mToggleTimer;
	private bool mFadeToggle = true;
	
	private UIWidget mSidescrollUI;
	private UIWidget mCarUI;
	private UIWidget mCurrentUI;
	
	// Animating icons
	private UIWidget mArrowKeys;
	private UIWidget mWasd;
	
	public override void
	OnPostInit(UIWidget widget)
	{
		mSidescrollUI = owner.FindWidget("Instructions Part 1");
		mCarUI = owner.FindWidget("Instructions Part 2");
		
		if(PreloadIntroAssets.currentGame == "IntroSidescroller")
		{
			mCurrentUI = mSidescrollUI;
		}
		else if(PreloadIntroAssets.currentGame == "IntroCarGame")
		{
			mCurrentUI = mCarUI;
		}
		else
		{
			Debug.LogError("Error - Current game not found!");
		}
		
		mArrowKeys = mCurrentUI.FindWidget("Arrow Keys");
		mWasd = mCurrentUI.FindWidget("AWSD Keys");
		
		mKeys = new List<KeyCode>();
		mKeys.Add(KeyCode.W);
		mKeys.Add(KeyCode.A);
		mKeys.Add(KeyCode.S);
		mKeys.Add(KeyCode.D);
		mKeys.Add(KeyCode.UpArrow);
		mKeys.Add(KeyCode.DownArrow);
		mKeys.Add(KeyCode.LeftArrow);
		mKeys.Add(KeyCode.RightArrow);
		mKeys.Add(KeyCode.Space);
		
		// Both panels are hidden first so only the chosen one shows.
		mSidescrollUI.visible = false;
		mCarUI.visible = false;
		
		mCurrentUI.visible = true;
		
		UIWidget okWidget = mCurrentUI.FindWidget("Green");
		USEventListener eventListener = okWidget.AddScript<USEventListener>();
		eventListener.onMouseClick = OkClicked;
				
		Keyboard.Instance.AddOnKey(7, OnKeyPress);
		
		mToggleTimer = Time.time;
	}
	
	public override void
	OnDestroy()
	{
		Keyboard.Instance.RemoveOnKey(7);
		base.OnDestroy();
	}
	
	public override void
	OnUpdate(bool dimensionsChanged)
	{
		// Branches on the panel's visible flag: when hidden it waits out the idle time, and when
		// shown it cycles the icons.
		if(!mCurrentUI.visible)
		{
			if(Time.time > (mLastInput + IDLE_TIME))
			{
				FadeIn();
			}
		}
		else
		{
			if(Time.time > (mToggleTimer + TOGGLE_TIME))
			{
				ToggleUI();
			}
		}
	}
	
	private bool
	OnKeyPress(KeyCode key, bool isDown)
	{
		if(mKeys.Contains(key) && isDown)
		{
			if(mCurrentUI.visible)
			{
				FadeOut();
			}
			else
			{
				// Each key press while hidden restarts the idle wait. For example, a last key at
				// 12 s brings the panel back once time passes 17 s.
				mLastInput = Time.time;
			}
		}
		return true;
	}
	
	
	private void
	OkClicked(UIWidget widget, KeyCode key, Vector2 pos)
	{
		FadeOut();
	}
	
	private void
	FadeOut()
	{
		USFadeOut fadeOut = mCurrentUI.AddScript<USFadeOut>();
		fadeOut.duration = FADE_TIME;
		// Stamping the time here starts the idle countdown from the fade-out.
		mLastInput = Time.time;
	}
	
	private void
	FadeIn()
	{
		USFadeIn fadeIn = mCurrentUI.AddScript<USFadeIn>();
		fadeIn.duration = FADE_TIME;
	}
	
	private void ToggleUI()
	{
		if(mFadeToggle)
		{
			// With mFadeToggle true the arrow keys fade in and WASD fades out. Each call flips the
			// flag and restarts the timer.
			USFadeIn fadeInWASD = mArrowKeys.AddScript<USFadeIn>();
			fadeInWASD.duration = FADE_TIME;
			
			USFadeOut fadeOutArrow = mWasd.AddScript<USFadeOut>();
			fadeOutArrow.duration = FADE_TIME;
		}
		else
		{
			USFadeIn fadeInArrow = mWasd.AddScript<USFadeIn>();
			fadeInArrow.duration = FADE_TIME;
			
			USFadeOut fadeOutWasd = mArrowKeys.AddScript<USFadeOut>();
			fadeOutWasd.duration = FADE_TIME;
		}
		mFadeToggle = !mFadeToggle;
		mToggleTimer = Time.time;
	}
}
