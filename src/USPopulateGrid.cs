/*
 * Abstract base for scripts that fill a fixed UIGrid and page through it with button events and an
 * optional slider, both set up from serialized nodes. OnInit calls the subclass's
 * OnFinishedLoading once the owner is confirmed as a UIGrid; ButtonClick nodes register event
 * delegates that add their Offset to the display index, and every registered event is unregistered
 * on destroy. Slider values map to a display index and back through CalculateSliderValue, so value
 * 1 means the first row or column.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class USPopulateGrid : UIScript
{
	protected UIGrid mGrid;

	protected UISlider mSlider;

	protected List<GameEvents> mEvents = new List<GameEvents>();

	protected int mIncrementSize = 1;

	public override void OnInit()
	{
		mGrid = owner as UIGrid;
		if (mGrid == null)
		{
			Debug.LogError("USPopulateGrid was not attached to a UIGrid!");
		}
		else
		{
			OnFinishedLoading(null);
		}
	}

	protected abstract void OnFinishedLoading(object param);

	protected void UnregisterEvents()
	{
		foreach (GameEvents mEvent in mEvents)
		{
			EventReceiver.UnregisterEvent(mEvent);
		}
		mEvents.Clear();
	}

	public override void OnDestroy()
	{
		UnregisterEvents();
	}

	protected void InitGrid()
	{
		PopulateGrid();
	}

	public virtual void UpdateGrid(float amount)
	{
	}

	protected virtual void RefreshPaginationDisplay()
	{
	}

	public virtual void RepopulateGrid()
	{
		mGrid.DestroyAllWidgets();
		PopulateGrid();
	}

	protected virtual void UpdateGrid(object param)
	{
		if (param is Vector2)
		{
			// The Offset is added to the index, then the slider is recomputed from it so both stay
			// in step.
			mGrid.displayIndex += (Vector2)param;
			if (mSlider != null)
			{
				mSlider.value = CalculateSliderValue();
			}
		}
	}

	protected float CalculateSliderValue()
	{
		if (mSlider.isVertical)
		{
			int hiddenRows = mGrid.expectedRows - mGrid.rows;
			// The inverse of SliderValueChanged: index 0 gives 1. If expected equals shown, the
			// grid cannot scroll and the value stays at 1.
			if (hiddenRows == 0)
			{
				return 1f;
			}
			return (float)(hiddenRows - mGrid.displayIndex.y) / hiddenRows;
		}
		int hiddenColumns = mGrid.expectedColumns - mGrid.columns;
		if (hiddenColumns == 0)
		{
			return 1f;
		}
		return (float)(hiddenColumns - mGrid.displayIndex.x) / hiddenColumns;
	}

	protected abstract void PopulateGrid();

	protected virtual void SliderValueChanged(UIWidget widget)
	{
		float value = mSlider.value;
		Vector2 displayIndex = mGrid.displayIndex;
		if (mSlider.isVertical)
		{
			int hiddenRows = mGrid.expectedRows - mGrid.rows;
			displayIndex.y = hiddenRows * (1f - value);
		}
		else
		{
			int hiddenColumns = mGrid.expectedColumns - mGrid.columns;
			displayIndex.x = hiddenColumns * (1f - value);
		}
		mGrid.displayIndex = displayIndex;
		// For example 6 hidden rows and value 0.5 give index 3, and (6 − 3) / 6 gives back 0.5.
		mSlider.value = CalculateSliderValue();
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("ButtonClick"))
		{
			EventDelegate eventDelegate = new EventDelegate();
			eventDelegate.eventName = node.AsString();
			eventDelegate.callback = UpdateGrid;
			if (node.hasChildren)
			{
				foreach (TreeNode child in node.children)
				{
					if (child.TagIs("Offset"))
					{
						eventDelegate.param = child.AsVector2();
					}
				}
			}
			else
			{
				// A childless ButtonClick node steps by zero; only an Offset child gives a real
				// step.
				eventDelegate.param = Vector2.zero;
			}
			mEvents.Add(eventDelegate);
			EventReceiver.RegisterEvent(eventDelegate);
		}
		else
		{
			if (!node.TagIs("Slider"))
			{
				return;
			}
			// The slider is looked up from the grandparent, one level higher than in
			// USPopulateDynamicGrid.
			UIWidget sliderWidget = owner.parent.parent.FindWidget(node.AsString(), true);
			if (sliderWidget != null && sliderWidget is UISlider)
			{
				mSlider = sliderWidget as UISlider;
				USEventListener listener = mSlider.AddScript<USEventListener>();
				listener.onValueChange = SliderValueChanged;
			}
		}
	}
}
