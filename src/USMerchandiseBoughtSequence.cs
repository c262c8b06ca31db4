/*
 * Plays a one-shot sprite animation with a sound on the owning UIPicture after an item is bought,
 * or with a different sound when isPurchase is false. Start either runs the animation at once or,
 * when the dock is hidden, hides the picture, listens for "HideShowDock Complete", maximizes the
 * dock and then waits one second. A small timer driven by OnUpdate (mWaitTime, mElapsedTime,
 * mOnWaitComplete) handles both one-second delays. When the animation ends the sequence waits
 * again, minimizes the dock if a shop menu is current, and destroys itself.
 */
using UnityEngine;


/// <summary>
/// This class will take a script that is on a GUI Picture (the control that is going to be manipulated).
/// </summary>
public class USMerchandiseBoughtSequence: UIScript
{
	/// <summary>
	/// The timer is idle whenever mWaitTime is not greater than mElapsedTime. Both start at zero,
	/// so nothing fires until Wait is called.
	/// </summary>
	private float mElapsedTime = 0f;
	private float mWaitTime = 0f;
	
	private USAnimatedTexture mGuiAnimation;
	private EventDelegate mCompleteMaxDock = null;
	private Texture2D mSpriteMap;
	private bool mIsPurchase = true;

	private delegate void OnWaitComplete();
	private OnWaitComplete mOnWaitComplete;
	
	
	public override void OnUpdate (bool dimensionsChanged)
	{
		base.OnUpdate(dimensionsChanged);
		
		// This check makes each callback fire only once. Once elapsed reaches the wait time, later
		// frames return here. For example, after Wait(1, ...) at 60 fps the callback runs on about
		// the 60th frame and never again.
		if (mWaitTime <= mElapsedTime)
		{
			return;
		}
		
		mElapsedTime += Time.deltaTime;
		
		if (mWaitTime <= mElapsedTime && mOnWaitComplete != null)
		{
			mOnWaitComplete();
		}
	}
	
	public void Start(Texture2D spriteMap, bool isPurchase)
	{
		mIsPurchase = isPurchase;
		mSpriteMap = spriteMap;
		UIPicture owner = this.owner as UIPicture;
		
		// Every later step assumes a UIPicture owner, so with any other owner the script removes
		// itself.
		if (owner == null)
		{
			DestroySelf();
			return;
		}
		
		if (WindowManager.Instance.DockHidden)
		{
			// This guard keeps a repeated Start from registering the dock listener twice while the
			// dock is still opening. The picture stays hidden until StartBoughtAnim shows it.
			if (mCompleteMaxDock == null)
			{
				owner.visible = false;
				mCompleteMaxDock = new EventDelegate();
				mCompleteMaxDock.eventName = "HideShowDock Complete";
				mCompleteMaxDock.callback = OnMaxDockCompleted;
				EventReceiver.RegisterEvent(mCompleteMaxDock);
			}
			
			USUserToggleDock.MaximizeDock();
		}
		else
		{
			StartBoughtAnim();
		}
	}
	
	private void OnMaxDockCompleted(object param)
	{
		if (mCompleteMaxDock != null)
		{
			// The listener is unregistered first, so the one-second wait is scheduled only once
			// per dock maximize.
			EventReceiver.UnregisterEvent(mCompleteMaxDock);
			mCompleteMaxDock = null;
		}
		
		// Wait 1 second and then start the animation
		Wait(1, StartBoughtAnim);
	}
	
	// Wait for a set amount of time (in seconds) then do an onWaitComplete
	private void Wait(float timeInSeconds, OnWaitComplete onWaitComplete)
	{
		// Calling Wait again replaces any pending callback and restarts the count from zero.
		mWaitTime = timeInSeconds;
		mElapsedTime = 0f;
		mOnWaitComplete = onWaitComplete;
	}
	
	private void StartBoughtAnim()
	{
		// The cast is not rechecked here. Start already destroyed the script if the owner was not
		// a UIPicture.
		UIPicture owner = this.owner as UIPicture;
		
		
		// Show for the owner
		owner.visible = true;
		
		mGuiAnimation = owner.AddScript<USAnimatedTexture>();
		mGuiAnimation.spriteHeight = 128;
		mGuiAnimation.spriteWidth = 128;	
		mGuiAnimation.spriteMapWidth = 4;
		// Loop must stay false, because OnBoughtAnimationComplete is expected to fire once to
		// continue the sequence.
		mGuiAnimation.loop = false;
		mGuiAnimation.initialDelay = 0f;
		mGuiAnimation.adjustLeft = -35;
		mGuiAnimation.adjustTop = -35;
		
		// Animation Complete
		mGuiAnimation.SetOnCompleteCallback(OnBoughtAnimationComplete);
		mGuiAnimation.spriteMap = mSpriteMap;
		mGuiAnimation.Setup();
		
		// Only the sound differs between the purchase case and the other case.
		if (mIsPurchase)
		{
			SoundManager.Instance.PlayMapped("ItemSparkle:onMouseClick", SoundManager.VolumeSource.Sounds);
		}
		else
		{
			SoundManager.Instance.PlayMapped("ItemPoof:onMouseClick", SoundManager.VolumeSource.Sounds);
		}
	}
	
	
	private void OnBoughtAnimationComplete()
	{
		// Wait 1 second and then cleanup
		Wait(1, OnSequenceComplete);;
	}
	
	// Clean up
	private void OnSequenceComplete()
	{
		HUDManager.MenuState currControl = HUDManager.Instance.GetCurrentMenu();
		if (currControl == HUDManager.MenuState.WorldShop || currControl == HUDManager.MenuState.NPCShop || currControl == HUDManager.MenuState.HomeShop)
		{
			USUserToggleDock.MinimizeDock();
		}
			
		mGuiAnimation = null;
		// mGuiAnimation, mSpriteMap and mCompleteMaxDock are cleared last, after the owner panel
		// is destroyed.
		DestroySelf(); // Destroys owner panel
		mSpriteMap = null;
		mCompleteMaxDock = null;
	}
}
