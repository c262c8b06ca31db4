/*
 * Runs a fade with a loading screen between scenes. StartFadeIn loads the fade and loading-text
 * layouts one after the other, attaches this script to the fade panel, runs OnInit and starts the
 * fade with a minimum display timer. OnUpdate advances the fade animation, animates the loading
 * dots and fires FadeOutMiddle once when the angle reaches its top. StartFadeOut reverses
 * direction, waiting for the timer if it has not run out. Reaching the bottom fires FadeOutEnd,
 * resets and destroys the frames. Queued actions run one per update while no fade is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class USSceneFadeControler : UIScript 
{
	private USFadeAnimation mFadeAnim = null;
	private UIFrame fadeFrame = null;
	private   bool mStartSceneTrans = false;
	private UIFrame mLoadingFrame;
    private Queue<FadeCallback> mActionQueue = new Queue<FadeCallback>();
	public string Fadelayout;
	public UIAnimationPicture mAnimPicture;
	public string Textlayout;

	/// <summary>
	/// Minimum seconds the loading screen stays up before a fade-out may begin.
	/// </summary>
	private float mMinTime = 2;

	/// <summary>
	/// Fade direction multiplier: 1 while fading in, -1 after StartFadeOut.
	/// </summary>
	private float mDir = 1;

	public delegate void FadeCallback();
	public FadeCallback FadeInBegin;
	public FadeCallback FadeInEnd;
	public FadeCallback FadeOutBegin;
	public FadeCallback FadeOutMiddle;
	public FadeCallback FadeOutEnd;

	private float mDeltaTime;
	private bool startTimer;
	private FadeCallback mTimeEventCallback;

    public bool IsLoaded()
    {
        // Checks only that a layout name is set, not that anything was loaded.
        return !string.IsNullOrEmpty(Fadelayout);
    }
    public bool IsActive()
    {
        return fadeFrame != null && fadeFrame.visible == true;
    }
    private void LoadFrames()
	{
		// The text layout is requested only after the fade layout arrives, so both are in the UI
		// tree before the root is searched.
		DownloadManager.LoadAsset(Fadelayout,delegate(string name, object node, object param)
                                  {
                                      UIManager.Instance.SerializeFrom(node as TreeNode);
                                      DownloadManager.LoadAsset(Textlayout,delegate(string textName, object textNode, object textParam) 
                                                                {
                                          UIManager.Instance.SerializeFrom(textNode as TreeNode);
                                          UIFrame root =UIManager.Instance.root
                                              .FindWidget("root uiwidget minigame_fade_Layout",true)as UIFrame;
                                          if(root!=null)
                                          {
                                               UIWidget mainWdt=root.FindWidget("fade out panel");
                                               // OnInit runs here, after this script joins the fade
                                               // panel and both layouts are in the tree, because it
                                               // looks up the frames by name.
                                               mainWdt.AddExistingScript(this); 
                                               OnInit();
                                                

                                               root.visible = true;
                                               if (mLoadingFrame != null)
                                               {
                                                   mLoadingFrame.visible = true;
                                               }
                                               mStartSceneTrans = true; 

                                               startTimer = true;
                                               mDeltaTime = 0;
                                          }
                                      
                                      }, typeof(TreeNode));
		}, typeof(TreeNode));
	}

	/// <summary>
	/// Counts time only while startTimer is set; once past mMinTime it stops the timer and runs the
	/// deferred callback once.
	/// </summary>
	private void OnExecuteTimer()
	{
		if (startTimer)
			mDeltaTime += Time.deltaTime;
		if(mDeltaTime > mMinTime)
		{
			startTimer=false;
			if (mTimeEventCallback != null)
			{
				mTimeEventCallback();
				mTimeEventCallback = null;
			}
		}
	}
	private UIWidget mDotsWidget;
	private int dotsBuffer=0;
	
	
	public override void OnUpdate(bool dimensionsChanged)
	{
        // Until a login is recorded nothing here runs, including the action queue.
        if (GameSettings.isLoggedIn == false)
        {
            return;
        }

        // The HUD is hidden and locked every frame while this runs; DestroyFadeFrame releases the
        // lock.
        USHUDInterface.visibilityPrime(false);
		USHUDInterface.visiblityLocked = true;
	    
		// Only the first visible dot is examined each frame. The counter grows until it exceeds 3,
		// then visibility passes to the next dot, wrapping from last to first, so the lit dot
		// moves every fifth update.
		if(mDotsWidget!=null)
		{
			foreach(UIWidget temp in mDotsWidget.children)
			{
				if(temp.visible && dotsBuffer>3)
				{
					int index=mDotsWidget.children.IndexOf(temp);
					if(index==mDotsWidget.children.Count-1)
					{
						mDotsWidget.children[0].visible=true;
					}
					else mDotsWidget.children[index+1].visible=true;
					temp.visible=false;
					dotsBuffer=0;
					break;
				}
				else {
				if(temp.visible)
				{
					dotsBuffer++;
					break;
				}
				}
				
			}
		}
		OnExecuteTimer ();
        	
        if (mStartSceneTrans)
        {
			if (mFadeAnim != null)
			{
				mFadeAnim.UpdateAnimation(Time.smoothDeltaTime * mDir);

				// Near the top, within 0.001 of 1, the angle is clamped, FadeOutMiddle fires once
				// and the fade pauses until StartFadeOut.
				if (mFadeAnim.mAngle > (1 - 0.001f))
				{
					mFadeAnim.mAngle = 1 - 0.001f;
					if (FadeOutMiddle != null)
					{
						FadeOutMiddle();
						FadeOutMiddle = null;
					}
					mStartSceneTrans = false;
				}
				else if (mFadeAnim.mAngle < (0+0.001f))
				{
					// Near 0 the fade-out is over: FadeOutEnd fires once, state resets and the
					// frames are destroyed.
					mFadeAnim.mAngle = 0;
					if (FadeOutEnd != null)
					{
						FadeOutEnd();
						FadeOutEnd = null;
					}
                   
					Reset();
                    DestroyFadeFrame();
				}
			}
        }
        else if (mActionQueue.Count > 0)
        {
            // Queued actions wait while a fade runs and are taken one per update.
            OnExecuteTransition(mActionQueue.Dequeue());
        }

    }

    /// <summary>
    /// Exceptions from Enqueue are discarded.
    /// </summary>
    public void EnqueueAction(FadeCallback action)
    {
        try
        {
            mActionQueue.Enqueue(action);
        }
        catch (System.Exception) { }
    }

    void OnExecuteTransition(FadeCallback callback)
    {
        if (callback != null)
        {
            callback();
        }
        callback = null;
    }
	//Reset
	void Reset()
	{
		if (fadeFrame != null)
		{
			fadeFrame.visible =false;
			mLoadingFrame.visible = false;
		}
		mStartSceneTrans = false;
		mFadeAnim.mAngle = 0f;
		mDir = 1f;

	}

	//Init variables and events
	public override void OnInit()
	{
		// The fade frame is hidden and inserted at front position 0; OnDestroy removes position 0
		// again.
		fadeFrame= UIManager.Instance.root.FindWidget("root uiwidget minigame_fade_Layout",true) as UIFrame;
		if (fadeFrame != null)
		{
			 mAnimPicture = fadeFrame.FindWidget("textpicture",true) as UIAnimationPicture;
			if (mAnimPicture != null)
			{
				 mFadeAnim = mAnimPicture.GetScript<USFadeAnimation>();
			}
			fadeFrame.visible = false;
            UIManager.Instance.InsertFrontFrameAt(fadeFrame, 0);
		}
		mStartSceneTrans = false;
		mDir = 1;
		mLoadingFrame = UIManager.Instance.root.FindWidget("root uiwidget Fade_Text_Layout_Loading",false) as UIFrame;

        // Moves the loading frame out of the root and under the fade frame.
        UIManager.Instance.root.children.Remove(mLoadingFrame);
        fadeFrame.children.Add(mLoadingFrame);
		if (mLoadingFrame != null) 
        {
            mLoadingFrame.visible = false;
		}

        MiniGameServiceManager.GameData game
            = MiniGameServiceManager.Instance.GetGame(MiniGameManager.Instance.gameName);

        // Standalone games send the game's loadingText through the Loading Text event, others its
        // taskLoadingText.
        if(game !=null)
        {
            if(MiniGameManager.Instance.isStandAlone)
            {
                EventReceiver.TriggerEvent("Loading Text", 
                                           game.loadingText);
            }
            else
            {
                EventReceiver.TriggerEvent("Loading Text",
                                           game.taskLoadingText);
            }
        }

		if (mLoadingFrame != null) 
        {
			mDotsWidget=mLoadingFrame.FindWidget("LoaderDots",true);
		}
	}

    public override void OnDestroy()
    {
        UIManager.Instance.RemoveFrontFrameAt(0);

        base.OnDestroy ();
    }

    //Fade in Black Screen and bring up the Loading Frame
    public void StartFadeIn()
	{
		LoadFrames();
	    
    }

	//Fade out black screen and bring down the Loading Frame
	public void StartFadeOut()
	{
		// While the minimum timer runs, the call is stored and repeated by OnExecuteTimer when
		// time is up; a second early call replaces the first.
		if(startTimer==false)
		{
			
			mLoadingFrame.visible = false;
			mStartSceneTrans = true;
			
			fadeFrame.visible = true;
			// With this direction, the deltas passed to UpdateAnimation are negative.
			mDir = -1f;
		}
		else
		{

			mTimeEventCallback = new FadeCallback(StartFadeOut);
		}
	}

	/// <summary>
	/// Hides the fade at once, without running fade callbacks or destroying frames.
	/// </summary>
	public void StopSceneTransition()
	{
		mStartSceneTrans = false;
		fadeFrame.visible = false;
	}
	
	//Clear the Scene Transition Action Queue
	public void ClearCallBackList()
	{
		if(mActionQueue!=null)
			mActionQueue.Clear();
	}
	
	//Destroy them after the fade is done.
	public void DestroyFadeFrame()
	{
		// Unlocks the HUD even when there is no fade frame. The loading frame is detached before
		// the fade frame is destroyed and is destroyed separately, and pending actions are
		// dropped.
		USHUDInterface.visiblityLocked = false;
        if (fadeFrame != null)
        {
            fadeFrame.children.Remove(mLoadingFrame);
            fadeFrame.DestroySelf();
            mLoadingFrame.DestroySelf();
            mActionQueue.Clear();
        }

	}

}
