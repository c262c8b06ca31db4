/*
 * Animates the XP or RP progress meter on the HUD as a reward-sequence step. Begin first handles a
 * stopped sequence, a skipped step or a missing reward of the step's type. Otherwise it prepares
 * the HUD bar and level label, and RadialMeterLoaded builds a ProgressMeter that
 * OnTextureLoadComplete starts, together with a one-second helper object and listeners for
 * SpinDone and LevelUp. LevelUp re-centres the level number and ends the step early. SpinDone
 * tears down the meter and helper, restores the bar when IncreaseMeter is off, and ends the step
 * if LevelUp did not. Stop removes both listeners and sets closed, which keeps SpinDone and
 * LevelUp from calling End or Finished afterwards.
 */
using UnityEngine;
using System;

public class RewardSequenceObjectProgressMeter : RewardSequenceBaseObject
{
	#region private fields
	private const string cFontName = "FONT 20 Privaza AW Titling";

	/// <summary>
	/// Lower-cased Type value, "xp" or "rp", choosing which widgets, levels and rewards the step
	/// uses.
	/// </summary>
	private string				mType = string.Empty;
	private ProgressMeter		mMeter;
	private Transform			mCenterPoint;
	private string				mMeterPath;

	public static int			levelXP;
	public static int			levelRP;

	//bool if spinning due to level up
	private bool 				mLevelUp = false;
	/// <summary>
	/// Passed to StartMeter. When it is false, Begin hides the bar and RadialMeterLoaded sets it to
	/// its previous fill, and SpinDone shows it again.
	/// </summary>
	private bool				mIncreaseMeter = true;

	public bool					isStarted = false;
	
	//								tells us if this object has finished waiting and has been removed from queue
	private bool 				closed = false;
	
	UIWidget root;

	GameObject animObject;

	/// <summary>
	/// Level label size captured in Begin after ResizeFont, so LevelUp can keep the label's centre
	/// fixed when its size changes.
	/// </summary>
	Vector2 prevSize = Vector2.zero;
	#endregion

	#region public methods
	public RewardSequenceObjectProgressMeter( TreeNode treeNode, string pName ) : base( treeNode, pName )
	{
		if ( treeNode.hasChildren )
		{
			foreach ( TreeNode node in treeNode.children )
			{
				if ( node.TagIs( "Type" ) )
				{
					mType = node.AsString().ToLower();
				}
				else if( node.TagIs( "IncreaseMeter" ) )
				{
					mIncreaseMeter = node.AsBool();
				}
			}
		}
	}
	
	/// <summary>
	/// Widget path of the HUD root searched in Begin; every other widget here is looked up beneath
	/// it.
	/// </summary>
	public static string mActualRoot = "root uiwidget HUD_Layoutnew";

	public override void Begin()
	{
		// Task icons are cleared even when the sequence has been stopped.
		TaskGUI.Instance.ClearTaskIcons();

		// A stopped async sequence returns before base.Begin runs.
		if (RewardSequenceAsyncManager.Instance.mStopped == true)	
		{
			return;
		}
		
		
		base.Begin();

		// A skipped step still sets the manager's skip flag for its type.
		if( mSkip )
		{
			if(mType == "xp")
				RewardSequenceManager.Instance.skipNextQueueableBaseXP = true;
			else
				RewardSequenceManager.Instance.skipNextQueueableBaseRP = true;
			return;
		}

		root = UIManager.Instance.root.FindWidget( mActualRoot );
		if ( root == null )
			return;

		RewardSequenceAsyncManager.Instance.mCurrentQueableObject = this;

		// && binds tighter than ||, so this holds when the step's own type got no reward, e.g.
		// Type xp with xpRewardGiven 0.
		if(RewardSequenceManager.Instance.xpRewardGiven == 0 && mType == "xp" || RewardSequenceManager.Instance.rpRewardGiven == 0 && mType == "rp")
		{
			End();
			
			if ( mLastInQueue )
				Finished();

			if(mType == "xp")
				RewardSequenceManager.Instance.skipNextQueueableBaseXP = true;
			else
				RewardSequenceManager.Instance.skipNextQueueableBaseRP = true;
			
			if(!mIncreaseMeter)
			{
				if(mType == "xp")
				{
					(root.FindWidget("LevelNumber") as UICustomBitmapFont).SetChars(RewardSequenceManager.Instance.xpLevel.ToString());
					root.FindWidget("MiddleBar").visible = true;

					USResizableOwner bar = root.FindWidget ("MiddleBar").AddScript<USResizableOwner>();
					USResizableOwner poi = root.FindWidget ("Experience Bar").AddScript<USResizableOwner>();
					Rect? originalRect = poi.GetParentResizable().GetScript<USResizableOwner>().GetOriginalRect(root.FindWidget ("Experience Bar").parent.name);
					// Fill fraction of the previous XP range, clamped to 0..1. Start 150, min 100
					// and max 300 give (150 - 100 - 2) / 200 = 0.24, so a 400-wide original rect
					// becomes 96 wide. The float cast on the divisor keeps the division from
					// truncating.
					float per = (ProgressMeter.prevStartingPointsXP - ProgressMeter.prevPointsMinXP - 2)/((float)(ProgressMeter.prevPointsMaxXP - ProgressMeter.prevPointsMinXP));
					per = Mathf.Clamp(per, 0,1);
					poi.ChangeWidgetRect(originalRect.Value.width*per, originalRect.Value.height);
				}
				else
				{
					(root.FindWidget("LevelNumberSp") as UICustomBitmapFont).SetChars(RewardSequenceManager.Instance.rpLevel.ToString());
				}
			}
			
			return;
		}
		else
		{
			// Only a step that increases the meter sets the skip flag here; LevelUp clears it
			// again.
			if(mIncreaseMeter)
				if(mType == "rp")
					RewardSequenceManager.Instance.skipNextQueueableBaseRP = true;
				else
					RewardSequenceManager.Instance.skipNextQueueableBaseXP = true;
			isStarted = true;
		}

		if(!mIncreaseMeter)
		{
			// The bar stays hidden until SpinDone shows it again.
			if(mType == "rp")
				root.FindWidget("SkillsBar").visible = false;
			else
				root.FindWidget("MiddleBar").visible = false;
		}

		RadialMeterLoaded();
		
		// prevSize is taken before any level-up changes the label, for LevelUp's re-centring.
		if(mIncreaseMeter)
		{
			if(mType == "xp")
			{
				UIWidget scrollerItem = root.FindWidget("LevelNumber");
				UICustomBitmapFont a = scrollerItem as UICustomBitmapFont; 
				a.ResizeFont();

				prevSize = new Vector2(a.GetSize().x,a.GetSize().y);
			}
			else
			{
				UIWidget scrollerItem = root.FindWidget("LevelNumberSp");
				UICustomBitmapFont a = scrollerItem as UICustomBitmapFont; 
				a.ResizeFont();
				prevSize = new Vector2(a.GetSize().x,a.GetSize().y);
			}
		}
	}
	
	
	public void RadialMeterLoaded()
	{
		// Does nothing until Begin has found the HUD root.
		if(root == null) return;


		if( mType == "rp" )
		{
			if(!mIncreaseMeter)
			{
				// This fill fraction is neither offset nor clamped. Start 150, min 100 and max 300
				// set the Skills Bar to 0.25 of its parent's width.
				float per = (ProgressMeter.prevStartingPointsRP - ProgressMeter.prevPointsMinRP)/((float)(ProgressMeter.prevPointsMaxRP - ProgressMeter.prevPointsMinRP));
				UISubPicture poi = root.FindWidget("Skills Bar") as UISubPicture;
				Rect rec = poi.relativeRect;
				rec = new Rect(rec.xMin, rec.yMin, poi.parent.relativeRect.width*per, rec.height);
				poi.relativeRect = rec;
				root.FindWidget("SkillsBar").AddScript<USResizableOwner>();
				UICustomBitmapFont skillLabel = root.FindWidget("SkillsBar").FindWidget("Bar TextFieldSkill") as UICustomBitmapFont;
				skillLabel.SetChars(RewardSequenceManager.skillName);

			}
			
			mMeter = new ProgressMeter( ProgressMeter.RadialType.RP );
			// The meter is given the full reward of its type as points earned.
			mMeter.pointsEarned = RewardSequenceManager.Instance.rpRewardGiven;
			
			OnTextureLoadComplete( ProgressMeter.RadialType.RP );
		}
		else
		{
			if(!mIncreaseMeter)
			{
				float per = (ProgressMeter.prevStartingPointsXP - ProgressMeter.prevPointsMinXP)/((float)(ProgressMeter.prevPointsMaxXP - ProgressMeter.prevPointsMinXP));
				UISubPicture poi = root.FindWidget("Experience Bar") as UISubPicture;
				Rect rec = poi.relativeRect;
				rec = new Rect(rec.xMin, rec.yMin, poi.parent.relativeRect.width*per, rec.height);
				poi.relativeRect = rec;
				
				root.FindWidget("MiddleBar").AddScript<USResizableOwner>();
			}
			
			mMeter = new ProgressMeter( ProgressMeter.RadialType.XP );
			mMeter.pointsEarned = RewardSequenceManager.Instance.xpRewardGiven;
			
			OnTextureLoadComplete( ProgressMeter.RadialType.XP );
		}
	}
	
	private void OnTextureLoadComplete( ProgressMeter.RadialType pObject )
	{
		if(root == null) return;

		if( pObject == ProgressMeter.RadialType.RP )
		{
			UICustomBitmapFont spLevel = root.FindWidget("LevelNumberSp") as UICustomBitmapFont;
			int nextLevel = RewardSequenceManager.Instance.rpLevel;
			// Levels below 1 are shown as 1.
			nextLevel = Mathf.Max(nextLevel, 1);
			spLevel.SetChars(nextLevel.ToString());
		}
		else
		{
			UICustomBitmapFont xpLevel = root.FindWidget("LevelNumber") as UICustomBitmapFont;
			int nextLevel = RewardSequenceManager.Instance.xpLevel;
			nextLevel = Mathf.Max(nextLevel, 1);
			xpLevel.SetChars(nextLevel.ToString());
		}

		// Helper object with a length of 1 whose per-tick callback is Update, used to play the
		// step's sound.
		animObject = new GameObject( "AnimObject" );
		RewardSequenceMonoAnim rsma = animObject.AddComponent<RewardSequenceMonoAnim>();
		rsma.notifyName = name;
		rsma.length = 1;
		rsma.callback = Update;
		// The listeners are added before StartMeter, so notifications raised during StartMeter are
		// received.
		NotificationService<bool>.AddListener( "SpinDone", SpinDone );
		NotificationService<bool>.AddListener( "LevelUp", LevelUp );
		


		mMeter.Init();
		mMeter.StartMeter(mIncreaseMeter);
	}
	
	private void Update( float deltaTime )
	{
		if ( mSkip || root == null)
			return;

		// The sound waits until MiddleBar is visible and then plays at most once.
		if ( mSound != string.Empty && root.FindWidget("MiddleBar").visible)
		{
			SoundManager.Instance.Play( mSound, SoundManager.VolumeSource.Sounds, null );
			mSound = string.Empty;
		}
	}

	private void SpinDone(bool done)
	{
		NotificationService<bool>.RemoveListener("SpinDone", SpinDone);
		
		// LevelUp removes its own listener, so it is removed here only when no level-up happened.
		if(!mLevelUp) NotificationService<bool>.RemoveListener("LevelUp", LevelUp );
		if(mIncreaseMeter)
			mMeter.Destroy();

		if ( animObject != null )
		{
			animObject.active = false;
			// DestroyImmediate removes the helper at once rather than at the end of the frame.
			UnityEngine.Object.DestroyImmediate( animObject );
		}

		// Re-initialises the resizable owner added while the bar was hidden, then shows the bar;
		// for XP the HUD root is shown as well.
		if(!mIncreaseMeter)
		{
			if(mType == "rp")
				root.FindWidget("SkillsBar").GetScript<USResizableOwner>().OnInit();
			else
				root.FindWidget("MiddleBar").GetScript<USResizableOwner>().OnInit();
		}
		if(!mIncreaseMeter)
		{
			if(mType == "rp")
			{
				root.FindWidget("SkillsBar").visible = true;
			}
			else
			{
				root.visible = true;
				root.FindWidget("MiddleBar").visible = true;

			}
		}

		// End runs here only if LevelUp did not already call it; Finished still waits for the spin
		// to end.
		if(!closed)
		{
			if(!mLevelUp)
				End();

			if ( mLastInQueue )
				Finished();
		}
	}

	public override void Stop()
	{
		base.Stop();
		// Both listeners are removed because Stop may come before either notification.
		NotificationService<bool>.RemoveListener("LevelUp", LevelUp );
		NotificationService<bool>.RemoveListener("SpinDone", SpinDone);
		
		closed = true;
		
		if ( animObject != null )
		{
			animObject.active = false;
			UnityEngine.Object.Destroy( animObject );
		}
	}
	#endregion

	#region private methods
	/// <summary>
	/// Walks up from the level label's parent to the first widget carrying a USResizableOwner. It
	/// stops at a UIFrame, which is not itself checked, or at the top, and returns null if none is
	/// found.
	/// </summary>
	private USResizableOwner GetParentResizable()
	{
		UIWidget curWidget = null;
		if(mType == "xp")
			curWidget = root.FindWidget("LevelNumber").parent;
		else
			curWidget = root.FindWidget("LevelNumberSp").parent;
		
		while( curWidget != null && !( curWidget is UIFrame ) ) 
		{
			
			if( curWidget.scripts != null )
			{
				if( curWidget.GetScript<USResizableOwner>() != null )
				{
					return curWidget.GetScript<USResizableOwner>();
				}
			}
			
			curWidget = curWidget.parent;
		}
		
		return null;
	}

	private void LevelUp( bool leveledUp )
	{
		NotificationService<bool>.RemoveListener("LevelUp", LevelUp );
		
		if(mType == "xp")
		{
			UIWidget scrollerItem = root.FindWidget("LevelNumber");
			
			USResizableOwner bar = GetParentResizable();
			USResizableOwner.OwnerWidget ownedWidget = bar.GetOwnerWidget(scrollerItem);
			ownedWidget.Init();
			
			// Re-centres the level number after its text changes size by shifting its position in
			// the parent's original rect by half the size difference. prevSize 40x20 and a new
			// size of 60x20 give an offset of (-10, 0), moving the label 10 left so its centre
			// stays put.
			Vector2 pos = new Vector2(ownedWidget.mOwnerWidgetParent.mOriginalRect.width * ownedWidget.positionPercentage.x, ownedWidget.mOwnerWidgetParent.mOriginalRect.height * ownedWidget.positionPercentage.y);
			UICustomBitmapFont uiTxt = scrollerItem as UICustomBitmapFont; 
			Vector2 offset = new Vector2(prevSize.x/2f - uiTxt.GetSize().x/2f, prevSize.y/2f - uiTxt.GetSize().y/2f);
			
			Debug.Log(prevSize.ToString() + " " + uiTxt.GetSize().ToString() + " " + offset.ToString());

			ownedWidget.positionPercentage.x = (pos.x + offset.x)/ownedWidget.mOwnerWidgetParent.mOriginalRect.width;
			ownedWidget.positionPercentage.y = (pos.y + offset.y)/ownedWidget.mOwnerWidgetParent.mOriginalRect.height;
			
			// The new percentages are scaled by the parent's current resize factors to give the
			// position stored in the widget's original rect, before Resize applies the widget's
			// own factors.
			pos = new Vector2(ownedWidget.mOwnerWidgetParent.mOriginalRect.width * ownedWidget.mOwnerWidgetParent.resize.x * ownedWidget.positionPercentage.x, ownedWidget.mOwnerWidgetParent.mOriginalRect.height * ownedWidget.mOwnerWidgetParent.resize.y * ownedWidget.positionPercentage.y);

			ownedWidget.mOriginalRect = new Rect(pos.x, pos.y, ownedWidget.mOriginalRect.width, ownedWidget.mOriginalRect.height);

			ownedWidget.Resize(ownedWidget.resize.x,ownedWidget.resize.y, false);
			ownedWidget.mOwner.region.SetDirty();
			// Clears the skip flag that Begin set for an increasing XP meter.
			RewardSequenceManager.Instance.skipNextQueueableBaseXP = false;
		}
		else
		{
			UIWidget scrollerItem = root.FindWidget("LevelNumberSp");
			
			USResizableOwner bar = GetParentResizable();
			USResizableOwner.OwnerWidget ownedWidget = bar.GetOwnerWidget(scrollerItem);
			ownedWidget.Init();
			
			Vector2 pos = new Vector2(ownedWidget.mOwnerWidgetParent.mOriginalRect.width * ownedWidget.positionPercentage.x, ownedWidget.mOwnerWidgetParent.mOriginalRect.height * ownedWidget.positionPercentage.y);
			UICustomBitmapFont uiTxt = scrollerItem as UICustomBitmapFont; 
			Vector2 offset = new Vector2(prevSize.x/2f - uiTxt.GetSize().x/2f, prevSize.y/2f - uiTxt.GetSize().y/2f);

			ownedWidget.positionPercentage.x = (pos.x + offset.x)/ownedWidget.mOwnerWidgetParent.mOriginalRect.width;
			ownedWidget.positionPercentage.y = (pos.y + offset.y)/ownedWidget.mOwnerWidgetParent.mOriginalRect.height;
			
			pos = new Vector2(ownedWidget.mOwnerWidgetParent.mOriginalRect.width * ownedWidget.mOwnerWidgetParent.resize.x * ownedWidget.positionPercentage.x, ownedWidget.mOwnerWidgetParent.mOriginalRect.height * ownedWidget.mOwnerWidgetParent.resize.y * ownedWidget.positionPercentage.y);
			
			ownedWidget.mOriginalRect = new Rect(pos.x, pos.y, ownedWidget.mOriginalRect.width, ownedWidget.mOriginalRect.height);
			
			ownedWidget.Resize(ownedWidget.resize.x,ownedWidget.resize.y, false);
			ownedWidget.mOwner.region.SetDirty();
			RewardSequenceManager.Instance.skipNextQueueableBaseRP = false;
		}

		
		// Marks the level-up, so SpinDone neither ends the step again nor removes the LevelUp
		// listener a second time.
		mLevelUp = true;
		if(!closed)
		{				
			End();
		}
	}
	#endregion
}
