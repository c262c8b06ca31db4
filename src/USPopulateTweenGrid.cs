/*
 * Shows a list of TweenGridItem records as a scrolling grid of mission slots, each with an image,
 * a tooltip script and optional "New Task" and "In Progress" banners. Scrolling is driven by one
 * integer, the scroll pace in pixels. The SingleScrollPace setter stores it on a hidden GameObject
 * and calls Scroll, which turns it into the grid's row offset and display index, and checkVisible
 * then updates the up and down buttons. Smooth moves tween that hidden object with iTween and feed
 * its y position back through the same setter on every tween update. Items are added or removed
 * with AddGridItem and RemoveGridItem, laid out by PopulateGrid and refreshed in place by
 * UpdateGridItems.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

internal class USPopulateTweenGrid:USPopulateDynamicGrid
{
    Tweener2D mTweener;
	private Vector2 mStartPosition;
	private Vector2 mEndPosition;
	/// <summary>
	/// Scene object used only as a tween target, whose y position mirrors the scroll pace; created
	/// in OnFinishedLoading, kept across scene loads and destroyed in OnDestroy.
	/// </summary>
	GameObject gameObject;
	Hashtable arg;
	protected delegate void callback();
	USTweenBehaviour mItween;
	UIButton upButton;
	UIButton downButton;
	float mSingleGridValue;
	/// <summary>
	/// Current scroll offset in pixels, 0 at the top; read and written through SingleScrollPace.
	/// </summary>
	int mSingleScrollPace;
	/// <summary>
	/// Items that fit on one page, rows times columns, set in OnFinishedLoading.
	/// </summary>
	int mMaxVisible;
	float mParentWidth;
	float mImageWidth;
	float scrollingSpeed;
	/// <summary>
	/// Overwritten by every item built, so the last one sets it; its y is the step used for
	/// per-item scrolling and snapping.
	/// </summary>
	public Vector2 mSingleGridItemSize;
	/// <summary>
	/// Backing data for the grid; PopulateGrid re-sorts it, and oid is the key for replacing and
	/// removing.
	/// </summary>
	private List<TweenGridItem> mGridItems = new List<TweenGridItem>();
	public USPopulateTweenGrid():base()
	{

	}
	/// <summary>
	/// Every write moves the tween object to (0, value, 0), which also zeroes any x a tween added,
	/// then re-applies the offset through Scroll, so each assignment updates the grid and button
	/// state at once.
	/// </summary>
	int SingleScrollPace
	{
		get
		{
			return mSingleScrollPace;
		}
		set
		{
			mSingleScrollPace=value;
			gameObject.transform.position=new Vector3(0,mSingleScrollPace,0);
				
			Scroll(mSingleScrollPace);
			

		}

	}
	/// <summary>
	/// Hides both buttons when every child fits on one page; otherwise hides only the up button and
	/// leaves the down button as it is. Buttons are untouched when the grid has no children list.
	/// </summary>
	public void PopulateGrids()
	{
		if(mGrid.children!=null)
		{
			if(mGrid.children.Count<=mMaxVisible)
			{
				downButton.visible=upButton.visible=false;
			}
			else
			{
				upButton.visible=false;
			}
		}
		mGrid.SetDirty();
	}
	bool mCentreGrid=false;
	public override void OnUpdate (bool dimensionsChanged)
	{
		base.OnUpdate (dimensionsChanged);
		// Example: 3 items, 5 columns, widgetWidth 100 and image width 80 give a width of 2·100+80
		// = 280; with a parent width of 600 the left edge is set to 160, centring the row.
		if(mCentreGrid&&mGrid.children!=null&&mGrid.children.Count>0)
		{
			float width=(Math.Min(mGrid.children.Count, mGrid.columns)-1)*mGrid.widgetWidth+mImageWidth;
			owner.region.SetLeft(owner.region.left.mRelative,(mParentWidth-width)/2);
		}
	}
	public override void OnDestroy ()
	{
		// The tween target was marked DontDestroyOnLoad, so it is destroyed here explicitly.
		UnityEngine.Object.DestroyObject(gameObject);
		base.OnDestroy ();
	}
	/// <summary>
	/// Counts of items with a visible New Task or In Progress banner above the view (upArrow) or at
	/// its bottom edge (downArrow); reset to zero on each check.
	/// </summary>
	int upArrow=0;
	int downArrow=0;
	/// <summary>
	/// A child whose centre y is negative counts as scrolled past the top and makes the up button
	/// visible. A child whose centre lies within 20 pixels of the grid's bottom edge makes the down
	/// button visible. Buttons are only switched on here, never off. A nonzero count turns on the
	/// shuttle effect of the matching button's USTweenSubPicture, and a zero count turns it off.
	/// </summary>
	void checkVisible()
	{
		upArrow=downArrow=0;
		//top down
		if(mGrid!=null && mGrid.children!=null)
		{
			foreach(UIWidget temp in mGrid.children)
			{
				UIGridItem dynTemp=temp as UIGridItem;
				UISubPicture newTaskIcon=dynTemp.FindWidget("New Task",true) as UISubPicture;
				UISubPicture inProgressIcon=dynTemp.FindWidget("In Progress",true) as UISubPicture;
				

				if(dynTemp.center.y<0)//above top grid
				{
					
					if((newTaskIcon!=null && newTaskIcon.visible) || (inProgressIcon!=null && inProgressIcon.visible))
						upArrow++;
					upButton.visible=true;
				}
				else if( Mathf.Abs( dynTemp.center.y-(mGrid.position.y+mGrid.region.rect.height))<20)
				{
					if((newTaskIcon!=null && newTaskIcon.visible) || (inProgressIcon!=null && inProgressIcon.visible))
						downArrow++;
					downButton.visible=true;
				}

			}
		}
		if(upArrow>0)
		{
			(upButton as UiTweenButton).GetScript<USTweenSubPicture>().SetShuttle(true);
		}
		else (upButton as UiTweenButton).GetScript<USTweenSubPicture>().SetShuttle(false);
		
		if(downArrow>0)
		{
			(downButton as UiTweenButton).GetScript<USTweenSubPicture>().SetShuttle(true);
		}
		else (downButton as UiTweenButton).GetScript<USTweenSubPicture>().SetShuttle(false);
	}
	/// <summary>
	/// State for an unscrolled grid: both buttons hidden, and with more than one page the down
	/// button is shown and items from index mMaxVisible onward are checked for banners. Example: 6
	/// items with 4 per page checks items 4 and 5.
	/// </summary>
	void InitCheckVisible()
	{
		downArrow=upArrow=0;
		upButton.visible=downButton.visible=false;
		if(mGrid!=null && mGrid.children!=null && mGrid.children.Count>mMaxVisible)
		{
			downButton.visible=true;
			for(int i=mMaxVisible;i<mGrid.children.Count;++i)
			{
				UIGridItem dynTemp=mGrid.children[i] as UIGridItem;
				UISubPicture newTaskIcon=dynTemp.FindWidget("New Task",true) as UISubPicture;
				UISubPicture inProgressIcon=dynTemp.FindWidget("In Progress",true) as UISubPicture;
				
				if((newTaskIcon!=null && newTaskIcon.visible) || (inProgressIcon!=null && inProgressIcon.visible))
					downArrow++;
			}
		
		}
		if(downArrow>0)
		{
			(downButton as UiTweenButton).GetScript<USTweenSubPicture>().SetShuttle(true);
		}
		else (downButton as UiTweenButton).GetScript<USTweenSubPicture>().SetShuttle(false);
	}
	protected override void OnFinishedLoading(object param)
	{
		// The widget found as Button Down sends the "up button" string and calls OnUpScroll while
		// held, and Button UP does the reverse. OnSingleScroll branches on these strings, so they
		// must stay in step.
		downButton=owner.parent.parent.FindWidget("Button Down",true) as UIButton;
		upButton=owner.parent.parent.FindWidget("Button UP",true) as UIButton;

		if(downButton!=null)
		{
			USKeepHoldEventHandler<string> script=downButton.AddScript<USKeepHoldEventHandler<string>>();
			script.SingleClick=true;
			script.mEventArgs=new ScriptEventArgs<string>("up button");
			script.holdEvent=OnUpScroll;
			script.ClickEvent+= OnSingleScroll;
		}

		if(upButton!=null)
		{
			USKeepHoldEventHandler<string> script=upButton.AddScript<USKeepHoldEventHandler<string>>();
			script.SingleClick=true;
			script.mEventArgs=new ScriptEventArgs<string>("down button");
			script.holdEvent=OnDownScroll;
			script.ClickEvent+= OnSingleScroll;
		}
		gameObject=new GameObject("_TweenGrid");
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		gameObject.transform.position=Vector3.zero;
		// Set before PopulateGrids, which compares the child count with it.
		mMaxVisible=mGrid.rows*mGrid.columns;
		PopulateGrids();
	}
	protected override void PopulateGrid()
	{
		// Orders by sortOrdinal, then by oid as a long, with a null oid sorting as 0. Example:
		// ordinals 2 and 1 put the second item first; equal ordinals with oids 7 and 3 put oid 3
		// first.
		mGridItems.Sort(delegate(TweenGridItem first, TweenGridItem second) 
		{

			long firOid = (first.oid != null) ? first.oid.ToLong() : 0;
			long secOid = (second.oid != null) ? second.oid.ToLong() : 0;
			
			if (first.sortOrdinal > second.sortOrdinal)
			{
				return 1;
			}
			else if (first.sortOrdinal < second.sortOrdinal)
			{
				return -1;
			}
			else if (firOid > secOid)
			{
				return 1;
			}
			else if (firOid < secOid)
			{
				return -1;
			}
			else
			{
				return 0;
			}

		});
		int index = 0;
		int newTaskIndex = -1;
		int inProgressIndex = -1;
		mParentWidth=owner.relativeRect.width;
		foreach(TweenGridItem item in mGridItems)
		{
			// Each widget is named after its item's oid, which is how UpdateGridItems finds it
			// again.
			UIGridItem gridItem = mGrid.AddWidget<UIGridFadeItem>(item.oid.ToString(),false);
			gridItem.SerializeFrom(mGrid.gridItemTemplate);
			gridItem.enabled = true;

			
			mSingleGridItemSize=gridItem.gridItemSize;
		
			UIPicture pic=gridItem.FindWidget("Mission Image",true) as UIPicture;
			pic.texture=item.texture;
			mImageWidth=pic.relativeRect.width;
			UiTweenButton button=gridItem.FindWidget("Mission Slot") as UiTweenButton;
			button.prefix=item.UIface;
			button.tooltip = item.tooltip;

			
			USShowTweenGridDetail tooltipshow = button.AddScript<USShowTweenGridDetail>();
			tooltipshow.gridItemData = item;

			USTweenSubPicture picScript=button.GetScript<USTweenSubPicture>();
			if(picScript != null)
			{
				picScript.mPicture = pic;
			}

			if (UpdateNewBanner(item, gridItem, pic, button))
			{
				if (newTaskIndex < 0)
					newTaskIndex = index;
			}

			if (UpdateInProgressBanner(item, gridItem))
			{
				if (inProgressIndex < 0)
					inProgressIndex = index;
			}

			pic.SetDirty();
			index++;
		}
		InitCheckVisible();
		PopulateGrids();

		// With no new item, the first in-progress item becomes the scroll target; if neither
		// exists the index stays -1 and the view is reset to the top.
		if(newTaskIndex < 0)
		{
			newTaskIndex = inProgressIndex;
		}

		// Brings a target beyond the first page into view by stepping the pace one cell at a time,
		// with AdjustGrid after each step. Example: 4 per page, target index 5 and cell height 100
		// give steps at 100 and 200 pixels. The down button stays only when items follow the
		// target.
		if(newTaskIndex >= mMaxVisible)
		{
			for(int i = 1; i <= newTaskIndex - mMaxVisible + 1; i++)
			{
				this.SingleScrollPace = (int)(i * mSingleGridItemSize.y);
				mGrid.AdjustGrid();
			}
			upButton.visible = true;
			downButton.visible = (index > newTaskIndex + 1);
		}
		else
		{
			this.SingleScrollPace = 0;
		}
	}

	/// <summary>
	/// Removes the first item with the same oid, then appends the new one. Its place is fixed by
	/// the sort in PopulateGrid. Widgets are not touched here.
	/// </summary>
	public void AddGridItem(TweenGridItem newItem)
	{
		TweenGridItem itemToRemove = null;
		foreach(TweenGridItem item in mGridItems)
		{
			if(item.oid.Equals(newItem.oid))
			{
				itemToRemove = item;
				break;
			}
		}

		if(itemToRemove != null)
		{
			mGridItems.Remove(itemToRemove);
		}

		mGridItems.Add(newItem);
	}

	/// <summary>
	/// Removes the first item whose oid matches; does nothing when none matches, and leaves widgets
	/// as they are.
	/// </summary>
	public void RemoveGridItem(GSFOID oid)
	{
		TweenGridItem itemToRemove = null;
		foreach(TweenGridItem item in mGridItems)
		{
			if(item.oid.Equals(oid))
			{
				itemToRemove = item;
				break;
			}
		}
		
		if(itemToRemove != null)
		{
			mGridItems.Remove(itemToRemove);
		}
	}



	
	/// <summary>
	/// Refreshes banners only on widgets that already exist, so index counts found widgets only.
	/// The scroll target here is the first in-progress item.
	/// </summary>
	public void UpdateGridItems()
	{
		int index = 0;
		int newTaskIndex = -1;
		foreach(TweenGridItem item in mGridItems)
		{
			UIWidget gridItem = mGrid.FindWidget(item.oid.ToString(),false);
			if(gridItem != null)
			{
				UIPicture pic = gridItem.FindWidget("Mission Image") as UIPicture;
				UiTweenButton button=gridItem.FindWidget("Mission Slot") as UiTweenButton;
				UpdateNewBanner(item, gridItem, pic, button);
				UpdateInProgressBanner(item, gridItem);

		
				// This call's result is what picks the target index.
				if (UpdateInProgressBanner(item, gridItem))
				{
					if (newTaskIndex < 0)
						newTaskIndex = index;
				}
				index++;
			}
		}
	

		if (newTaskIndex >= 0)
		{
			// Top row rounded to the nearest cell: pace 250 with cell height 100 gives
			// (250+50)/100 = 3.
			int currMinRowIndex = (int)((mSingleScrollPace + 0.5 * mSingleGridItemSize.y) / mSingleGridItemSize.y);
			// Scrolls only when the target lies outside rows from top up to top + mMaxVisible - 1.
			if(newTaskIndex < currMinRowIndex || newTaskIndex >= currMinRowIndex + mMaxVisible)
			{
				
				if(newTaskIndex < currMinRowIndex)
				{
					// Target above the view: steps back one cell at a time until the top row is
					// the target, e.g. top 3 and target 1 visit 2 then 1.
					for(int i = currMinRowIndex - 1; i >= newTaskIndex; i--)
					{
						this.SingleScrollPace = (int)(i * mSingleGridItemSize.y);
						mGrid.AdjustGrid();
					}
				}
				else
				{
					// Target below the view: steps forward until the target is the last of
					// mMaxVisible rows, e.g. top 0, 4 per page and target 6 visit 1, 2 and 3.
					for(int i = currMinRowIndex + 1; i <= newTaskIndex - mMaxVisible + 1; i++)
					{
						this.SingleScrollPace = (int)(i * mSingleGridItemSize.y);
						mGrid.AdjustGrid();
					}
				}

				upButton.visible = (newTaskIndex > 0);
				downButton.visible = (index > newTaskIndex + 1);
			}
		}
	}

	/// <summary>
	/// Returns false without touching the picture or button when there is no New Task widget. Old
	/// zoom and oscillate scripts are removed first so repeated calls don't stack them. A new item
	/// then gets zoom effects and a visible, oscillating banner; otherwise the banner is hidden.
	/// </summary>
	bool UpdateNewBanner(TweenGridItem item, UIWidget gridItem, UIWidget pic, UIWidget button)
	{
		bool isNewTask = false;
		UIWidget newTask = gridItem.FindWidget("New Task");
		if(newTask == null)
		{
			return false;
		}

		pic.RemoveScript<USZoomInWidget>();
		button.RemoveScript<USZoomInWidget>();
		newTask.RemoveScript<USOscillateWidget>();
		
		
		if(item.isNew)
		{
			USZoomInWidget script=pic.AddScript<USZoomInWidget>();
			script.ZoomIn(30, 110, 2, 0.5F);
			script=button.AddScript<USZoomInWidget>();
			script.ZoomIn(30, 110, 2, 0.5F);
			newTask.visible = true;
			USOscillateWidget osci=newTask.AddScript<USOscillateWidget>();
			osci.Oscillate(new Vector2(-10, 0), new Vector2(0, 0), 0.5F);
			isNewTask = true;
		}
		else
		{
			newTask.visible = false;
		}
		return isNewTask;
	}

	/// <summary>
	/// Same pattern for the In Progress widget, without zoom; returns whether the banner is shown.
	/// </summary>
	bool UpdateInProgressBanner(TweenGridItem item, UIWidget gridItem)
	{
		bool isInProgress = false;
		UIWidget newTask = gridItem.FindWidget("In Progress");
		if(newTask == null)
		{
			return false;
		}

		newTask.RemoveScript<USOscillateWidget>();
		
		
		if(item.inProgress)
		{
			newTask.visible = true;
			isInProgress = true;
			USOscillateWidget osci=newTask.AddScript<USOscillateWidget>();
			osci.Oscillate(new Vector2(-10, 0), new Vector2(0, 0), 0.5F);
		}
		else
		{
			newTask.visible = false;
		}
		return isInProgress;
	}

	/// <summary>
	/// Fills the grid with twelve copies of the template, all named realGrid, with both banners
	/// hidden.
	/// </summary>
	void test()

	{
		for(int i=0;i<12;++i)
		{	
			UIGridItem gridItem = mGrid.AddWidget<UIGridFadeItem>("realGrid",false);
			gridItem.SerializeFrom(mGrid.gridItemTemplate);
			gridItem.enabled = true;

			
			mSingleGridItemSize=gridItem.gridItemSize;
		
			UIWidget newTask = gridItem.FindWidget("New Task");
			if(newTask!=null)
			{
				newTask.visible = false;
				newTask.RemoveScript<USOscillateWidget>();
				
				
				if(newTask.visible)
				{
					USOscillateWidget osci=newTask.AddScript<USOscillateWidget>();
					osci.Oscillate(new Vector2(-10, 0), new Vector2(0, 0), 0.5F);
				}
			}
			UIWidget inProgress = gridItem.FindWidget("In Progress");
			if(inProgress!=null)
			{
				inProgress.visible = false;
				inProgress.RemoveScript<USOscillateWidget>();
				
				
				if(inProgress.visible)
				{
					USOscillateWidget osci=inProgress.AddScript<USOscillateWidget>();
					osci.Oscillate(new Vector2(-10, 0), new Vector2(0, 0), 0.5F);
				}
			}

			
		}
		mGrid.SetDirty();
	}

	/// <summary>
	/// Tweens the target object to toVector over 1.2 seconds with elastic ease-out, or retargets
	/// the running tween from the current position. Each update writes the truncated y back through
	/// SingleScrollPace, which is what actually moves the grid; the x component is never read back.
	/// A non-null cb replaces the completion callback.
	/// </summary>
	void StartTween(Vector3 toVector, iTween.OnCallback cb)
	{
		if(mItween==null)
		{
			arg=iTween.Hash("move",gameObject.transform.position,"position",toVector,"time",1.2f,"easetype",iTween.EaseType.easeOutElastic);

			mItween=USTweenBehaviour.LaunchTween(gameObject,arg);
			mItween.mCallback=new iTween.OnCallback(()=> 
			                                        {
				// this is to make sure the scroll  pace matches with gameObject position
													SingleScrollPace=(int)gameObject.transform.position.y;

			});
			if(cb!=null)
				mItween.mCompleteCallback=cb;


		}
		else 
		{
			mItween.ReTween(toVector,gameObject.transform.position,1.2f);
			mItween.mCallback=new iTween.OnCallback(()=> 
			                                        {
				// this is to make sure the scroll  pace matches with gameObject position
													SingleScrollPace=(int)gameObject.transform.position.y;
				
			});

			if(cb!=null)
				mItween.mCompleteCallback=cb;
		}
	}
	/// <summary>
	/// Button string whose single-click tween is running; further clicks sending the same string
	/// are ignored until its completion callback clears this.
	/// </summary>
	string mLockButton;

	/// <summary>
	/// The "down button" branch steps back one cell while the pace is above 0. The "up button"
	/// branch steps forward one cell while more than 30 pixels of range remain. With no room, the
	/// clicked widget is hidden instead.
	/// </summary>
	void OnSingleScroll(object obj,EventArgs efa)
	{
		ScriptEventArgs<string> param=efa as ScriptEventArgs<string>;
		string button=param.value;
		if(button=="down button"&&mLockButton!=button)
		{
			mLockButton=button;
			if(SingleScrollPace>0)
			{
			// On completion, hides the button once the top is reached and releases the lock.
			StartTween(gameObject.transform.position-new Vector3(mSingleGridItemSize.x,mSingleGridItemSize.y,0),()=> {
				if (SingleScrollPace <= 0)
					upButton.visible = false;

				mLockButton=string.Empty;
			});
			}
			else 
			{
				upButton.visible=false;
			}
		}
		else if(button=="up button"&&mLockButton!=button)
		{
			mLockButton=button;
			// Example: dynamic height 1000 and region height 400 leave a range of 600, so a step
			// is allowed only while the pace is below 570.
			if(SingleScrollPace+30<mGrid.dynamicSize.y-mGrid.region.rect.height)
			{
			StartTween(gameObject.transform.position+new Vector3(mSingleGridItemSize.x,mSingleGridItemSize.y,0),()=> {
				if (SingleScrollPace +30>= mGrid.dynamicSize.y - mGrid.region.rect.height)
					downButton.visible = false;

				mLockButton=string.Empty;
				
			});
			}
			else
			{
				downButton.visible=false;
			}
		}
	}

	/// <summary>
	/// Maps the pace to a fraction of the grid's full dynamic height and applies it as the row
	/// offset and as the display index across hidden rows. Example: pace 200 with height 800 gives
	/// 0.25; 8 expected rows with 4 shown hide 4, so displayIndex.y becomes 1.
	/// </summary>
	void Scroll(int scrollValue)
	{
		float fpercentage=1-scrollValue/mGrid.dynamicSize.y;
		UnityEngine.Vector2 mPrevIndex=mGrid.displayIndex;
		mGrid.rowOffsetPosition = 1-fpercentage;
		int mHiddenRows = mGrid.expectedRows - mGrid.rows;	
		
		mPrevIndex.y = mHiddenRows * (1-fpercentage);
		mGrid.rowOffsetPosition=1-fpercentage;
		mGrid.displayIndex = mPrevIndex;
		checkVisible();
	}
	/// <summary>
	/// code to scroll the grid little by little up
	/// </summary>
	/// <param name="scrollDown">If set to <c>true</c> scroll down.</param>
	void OnUpScroll(bool scrollDown)
	{
		// if the grids dont go lower than top then return
		if(scrollDown)
		{
			if(SingleScrollPace<mGrid.dynamicSize.y-mGrid.region.rect.height)
			{
				// Speed follows frame time: at deltaTime 0.02 this adds 3 pixels per call.
				SingleScrollPace+=(int)(3*(50*Time.deltaTime));
			}
			else 
				return;
		}
		// scroll down
		else
		{
			// when grid @ end stop scrolling and reset button
			if(SingleScrollPace>=mGrid.dynamicSize.y-mGrid.region.rect.height)
			{
				downButton.visible=false;
			}
			
			// Distance to the next cell boundary. Cell height 100 and pace 230 give 70, so a false
			// call tweens forward to 300. Within 3 pixels past a boundary, for example pace 201
			// giving 99, it does not snap.
			int paceInPop = (int)mSingleGridItemSize.y - mSingleScrollPace % (int)mSingleGridItemSize.y;
			// when button upped, snap to next grid item
			if (paceInPop <= (int)mSingleGridItemSize.y - 3)
			{
				if (SingleScrollPace < mGrid.dynamicSize.y - mGrid.region.rect.height)
				{
					StartTween(gameObject.transform.position+new Vector3(mSingleGridItemSize.x,paceInPop,0),null);
				}
			}
		}
	}
	/// <summary>
	/// code to scroll the grid little by little down
	/// </summary>
	/// <param name="scrollDown">If set to <c>true</c> scroll down.</param>
	void OnDownScroll(bool scrollDown)
	{
		// if the grids dont go higher than the button then return
		if(scrollDown)
		{
				if(SingleScrollPace>0)
				SingleScrollPace-=(int)(3*(50*Time.deltaTime));
				else
				return;
		}
				// scroll up
		else
		{
				// when grid @ end stop scrolling and reset button
				if(SingleScrollPace<=0)
				{
						upButton.visible=false;
				}
				// Distance back to the previous boundary: pace 230 gives 30, so the tween returns
				// to 200; a pace on a boundary gives 0 and y stays put.
				int paceInPop = mSingleScrollPace % (int)mSingleGridItemSize.y;
				// when button upped, snap to next grid item
				StartTween(gameObject.transform.position-new Vector3(mSingleGridItemSize.x,paceInPop,0),null);
		}
	}
	
	public override void OnSerializeFrom(TreeNode node)
	{
		base.OnSerializeFrom(node);
		// The CentreGrid tag turns on the horizontal centring done in OnUpdate.
		if (node.TagIs("CentreGrid"))
		{
			mCentreGrid = node.AsBool();
		}
	}
}
