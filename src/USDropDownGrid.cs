/*
 * Animates a grid between two row offsets to show or hide a drop-down, and rebuilds the grid as
 * one real item plus one spacer item taken from a separate template. IsDropDown picks the start
 * and end points of the tween, and the tween methods create a Tweener2D. OnUpdate advances it each
 * frame and passes its y divided by 100 to OnMoveGrid, until elapsed time meets duration. The
 * spacer template and its size are read from tree nodes before the base class handles the same
 * nodes.
 */
using UnityEngine;
using System;

class USDropDownGrid : USPopulateDynamicGrid
{
	private TreeNode mDropDownOffsetTemplate;
	private Tweener2D mTweener = null;
	private Vector2 mDropDownTemplateGridSize;
	private Vector2 mAnimationStartPoint;
	private Vector2 mAnimationEndPiont;
	private bool mIsDropDown = false;

	public bool IsDropDown
	{
		get
		{
			return mIsDropDown;
		}
		set
		{
			mIsDropDown = value;
			// With the drop-down on, tweens run from y 50 to 100, so OnMoveGrid receives 0.5 to
			// 1.0 from OnUpdate; with it off, the two points swap.
			if(mIsDropDown)
			{
				mAnimationEndPiont = new Vector2(0, 100);
				mAnimationStartPoint = new Vector2(0, 50);
			}
			else
			{
				mAnimationEndPiont = new Vector2(0, 50);
				mAnimationStartPoint = new Vector2(0, 100);
			}
		}
	}

	protected override void OnFinishedLoading (object param)
	{
		IsDropDown = false;
	}
	/// <summary>
	/// A value of 1 gives offset 0 and display row 0. A value of 0.5 with 6 expected rows and 4
	/// shown rows gives offset 0.5 and display row 1.
	/// </summary>
	void OnMoveGrid(float value)
	{
		Vector2 tempIndex = mGrid.displayIndex;
		mGrid.rowOffsetPosition = (1 - value);
		int tempRow = mGrid.expectedRows - mGrid.rows;
		tempIndex.y = (tempRow) * (1 - value);
		mGrid.rowOffsetPosition = (1 - value);
		mGrid.displayIndex = tempIndex;
	}
	void test(object obj, EventArgs efa)
	{
		UIGridItem tempGrid = new UIGridItem ();
		for (int i = 0; i < 1; ++i)
		{
			OnAttachGridItem(ref tempGrid);
		}
		mGrid.SetDirty();
		OnMoveGrid(mAnimationStartPoint.y);			
		mTweener = new Tweener2D();
		mTweener.Tween(mAnimationStartPoint, mAnimationEndPiont, 0.3f, TweenInterpolation.Linear);
	}

	void test2(object obj, EventArgs efa)
	{
		mTweener = new Tweener2D();
		mTweener.Tween(mAnimationEndPiont, mAnimationStartPoint, 0.3f, TweenInterpolation.Linear);
	}

	public void InitDropDownAnimation()
	{
		mTweener = new Tweener2D();
		mTweener.Tween(mAnimationStartPoint, mAnimationEndPiont, 0.5f, TweenInterpolation.Linear);
	}

	public void OnCloseDropDown(object obj, EventArgs efa)
	{
		mTweener = new Tweener2D();
		mTweener.Tween(mAnimationEndPiont, mAnimationStartPoint, 0.5f, TweenInterpolation.Linear);
	}

 	public override void OnUpdate (bool dimensionsChanged)
	{
		if (mTweener != null)
		{
			Vector2 position = mTweener.Update(Time.deltaTime);
			OnMoveGrid(position.y/100.0f);
			
			// Clearing the tweener stops the updates once elapsed time matches duration within a
			// millionth.
			if (Math.Abs(mTweener.elapsedTime - mTweener.duration) < 0.000001f)
			{
				mTweener = null;
			}
		}

	}
	
	public void OnAttachGridItem(ref UIGridItem griditem)
	{
	    if (mGrid != null)
		{
			// Each attach clears the grid, so the grid is left holding the new real item and its
			// spacer.
			mGrid.DestroyAllWidgets();
			if(!IsDropDown)
			{
				griditem = mGrid.AddWidget<UIGridItem>("realGrid", false);
				griditem.SerializeFrom(mGrid.gridItemTemplate);
				griditem.enabled = true;

				// Starting from an empty child list, the reversals leave the spacer first and the
				// real item after it, while the drop-down branch leaves the real item first and
				// the spacer appended after it.
				mGrid.children.Reverse();
				UIGridItem dummyGrid = mGrid.AddWidget<UIGridItem>("emptyGrid", false);
				dummyGrid.SerializeFrom(mDropDownOffsetTemplate);
				dummyGrid.gridItemSize = mDropDownTemplateGridSize;
				dummyGrid.enabled = true;
				mGrid.children.Reverse();
			}
			else
			{
				if (mGrid.children != null)
				{
					mGrid.children.Reverse();
				}
				griditem = mGrid.AddWidget<UIGridItem>("realGrid", false);
				griditem.SerializeFrom(mGrid.gridItemTemplate);
				griditem.enabled = true;
				mGrid.children.Reverse();
				UIGridItem dummyGrid = mGrid.AddWidget<UIGridItem>("emptyGrid", false);
				dummyGrid.SerializeFrom(mDropDownOffsetTemplate);
				dummyGrid.gridItemSize = mDropDownTemplateGridSize;
				dummyGrid.enabled = true;
			}
			mGrid.SetDirty();
		}
	}

	public void OnDetachGridItem(UIGridItem gridItem)
	{
	}

	public override void OnSerializeFrom (TreeNode node)
	{
		if (node.TagIs("DropDownOffsetTemplate"))
		{
			mDropDownOffsetTemplate = node;
		}
		else if(node.TagIs("GridItemSize"))
		{
			// Both tags still pass to the base class after they are stored.
			mDropDownTemplateGridSize = node.AsVector2();
		}
		base.OnSerializeFrom (node);
	}
}
