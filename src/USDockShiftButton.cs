using UnityEngine;

public class USDockShiftButton : UIScript
{
	private bool mIsMouseDown = false;
	private float mElapsedTime = 0; 
	private float mShiftAmount = 0;
	private float mThreshold = 1;
	private float mStartThreshold = 1;		// Threshold below which holding the mouse button is not considered a press-hold
	private float mContinueThreshold = 1;	// Repeat threshold when the mouse button is being continuously pressed
											// Note that we use multiple thresholds to make it so that a quick click moves the dock
											// by one page, while a press-hold moves the dock multiple pages per second
	private string mEmoteDockType = "Inventory";
	
	/// Handle mouse clicks.
	public override void OnMouseButton (KeyCode key, Vector2 pos, bool isDown)
	{
		if (key == KeyCode.Mouse0)
		{
			// mThreshold still equals the start value only if no repeat fired during the hold, so
			// a press and hold never adds an extra shift on release.
			if (!isDown && mThreshold == mStartThreshold)
			{
				// User let go within the initial threshold, which means it's a simple click
				if(mEmoteDockType.Equals("Emotes"))
				{
					UIWidget hudLayout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
					UIWidget screenWidget = hudLayout.FindWidget("EmotesGrid");
					USPopulateEmoteGrid populateScript = screenWidget.GetScript<USPopulateEmoteGrid>();
					populateScript.UpdateGrid(mShiftAmount);
				}
				else
				{
					USPopulateInventoryGrid.Instance.UpdateGrid(mShiftAmount);		
				}
			}
			mIsMouseDown = isDown;
		}
	}
	
	public override void OnUpdate (bool dimensionsChanged)
	{
		UIButton btnScript = owner as UIButton;
		// Ends the hold when the button becomes disabled, so scrolling cannot keep going past the
		// end.
		if (mIsMouseDown && btnScript != null && !btnScript.GetState(UIButton.State.Enabled))
			mIsMouseDown = false;
			
		if (mIsMouseDown)
		{
			mElapsedTime += Time.deltaTime;
			
			if (mElapsedTime > mThreshold)
			{
				// The threshold is subtracted rather than reset, so time beyond it carries over.
				// For example, 1.3 s held with a 1 s start and 0.2 s repeat leaves 0.3 s, which
				// fires again at once.
				mElapsedTime -= mThreshold;
				mThreshold = mContinueThreshold;
				
				if(mEmoteDockType.Equals("Emotes"))
				{
					UIWidget hudLayout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
					UIWidget screenWidget = hudLayout.FindWidget("EmotesGrid");
					USPopulateEmoteGrid populateScript = screenWidget.GetScript<USPopulateEmoteGrid>();
					populateScript.UpdateGrid(mShiftAmount);
				}
				else
				{
					USPopulateInventoryGrid.Instance.UpdateGrid(mShiftAmount);		
				}
				SoundManager.Instance.PlayMapped ("Default:onMouseClick", SoundManager.VolumeSource.Sounds, null);
			}
		}
		else
		{
			// Releasing resets both the timer and the threshold, so the next press begins with the
			// longer start delay.
			mElapsedTime = 0;
			mThreshold = mStartThreshold;
		}
	}
	
	public override void OnSerializeFrom (TreeNode node)
	{
		base.OnSerializeFrom(node);
		if (node.TagIs("Shift Amount"))
		{
			mShiftAmount = node.AsFloat();
		}
		else if (node.TagIs("Start Threshold"))
		{
			// mThreshold is synced here as well, because the click check compares it with
			// mStartThreshold.
			mStartThreshold = node.AsFloat();
			mThreshold = mStartThreshold;
		}
		else if (node.TagIs("Continue Threshold"))
		{
			mContinueThreshold = node.AsFloat();
		}
		else if(node.TagIs("Dock Type"))
		{
			mEmoteDockType = node.AsString();
		}
		
	}
}
