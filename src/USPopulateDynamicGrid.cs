/*
 * Base for scripts that fill a UIGridDynamicLength and link it to a slider and step buttons named
 * in serialized settings. OnInit checks the owner type and calls OnFinishedLoading; subclasses
 * fill PopulateGrid, which RepopulateGrid runs after destroying all widgets. Each update enables
 * or disables the slider's parent and all its descendants by whether the grid scrolls, and hides
 * that parent unless forceVisible is set. Slider moves set the grid's row offset and display
 * index, while held Decrease or Increase buttons nudge the slider every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class USPopulateDynamicGrid : UIScript
{
	protected UIGridDynamicLength mGrid;

	protected UISlider mSlider;

	protected List<GameEvents> mEvents = new List<GameEvents>();

	protected EventDelegate mDisplayTabEvent;

	public override void OnInit()
	{
		mGrid = owner as UIGridDynamicLength;
		if (mGrid == null)
		{
			Debug.LogError("USPopulateDynamicGrid was not attached to a UIGridDynamicLength!");
		}
		else
		{
			OnFinishedLoading(null);
		}
	}

	protected virtual void OnFinishedLoading(object param)
	{
	}

	protected virtual void PopulateGrid()
	{
	}

	public void RepopulateGrid()
	{
		mGrid.DestroyAllWidgets();
		PopulateGrid();
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		base.OnUpdate(dimensionsChanged);
		if (mSlider != null)
		{
			SetChildrenState(mSlider.parent, mGrid.isUseScroll);
			if (!mGrid.forceVisible)
			{
				mSlider.parent.visible = mGrid.isUseScroll;
			}
			else
			{
				mSlider.parent.visible = true;
			}
		}
	}

	public void SetChildrenState(UIWidget widget, bool state)
	{
		UIButton button = widget as UIButton;
		if (button != null)
		{
			button.SetState(UIButton.State.Enabled, state);
		}
		UISlider slider = widget as UISlider;
		if (slider != null)
		{
			slider.SetState((uint)UISlider.State.Enabled, state);
			if (!state)
			{
				// Disabled sliders are pushed to 1, the unscrolled end that gives row offset 0.
				slider.value = 1f;
			}
		}
		if (widget.children == null)
		{
			return;
		}
		foreach (UIWidget child in widget.children)
		{
			SetChildrenState(child, state);
		}
	}

	public void ResetSliderOffset()
	{
		float hiddenFraction = 1f;
		if (!mGrid.inverseUpdate)
		{
			// Fraction of the content hidden beyond the view: content 500 high in a 200-high view
			// gives 0.6, so slider value 0 puts the offset at 0.6 and value 1 at 0;
			// inverse-updating grids use the full range of 1.
			hiddenFraction = (mGrid.dynamicSize.y - mGrid.region.rect.height) / mGrid.dynamicSize.y;
		}
		mGrid.rowOffsetPosition = (1f - mSlider.value) * hiddenFraction;
		mGrid.SetDirty();
	}

	protected virtual void SliderValueChanged(UIWidget widget)
	{
		float value = mSlider.value;
		Vector2 displayIndex = mGrid.displayIndex;
		float hiddenFraction = 1f;
		if (!mGrid.inverseUpdate)
		{
			hiddenFraction = (mGrid.dynamicSize.y - mGrid.region.rect.height) / mGrid.dynamicSize.y;
		}
		mGrid.rowOffsetPosition = (1f - mSlider.value) * hiddenFraction;
		if (mSlider.isVertical)
		{
			int hiddenRows = mGrid.expectedRows - mGrid.rows;
			// For example 10 expected rows with 4 shown leave 6 hidden; slider 0.5 gives display
			// index 3.
			displayIndex.y = hiddenRows * (1f - value);
		}
		else
		{
			int hiddenColumns = mGrid.expectedColumns - mGrid.columns;
			displayIndex.x = hiddenColumns * (1f - value);
		}
		mGrid.displayIndex = displayIndex;
		SetChildrenState(mSlider.parent, true);
	}

	private void OnChange(object obj, EventArgs efa)
	{
		ScriptEventArgs<Vector2> scriptEventArgs = efa as ScriptEventArgs<Vector2>;
		Vector2 value = scriptEventArgs.value;
		OnChange(value);
	}

	public void OnChange(object param)
	{
		Vector2 vector = (Vector2)param;
		if (mSlider.isVertical)
		{
			// Each held frame moves the slider by 5% of the Offset y, subtracted so a positive
			// offset lowers the value; horizontal sliders ignore it.
			mSlider.value = mSlider.value - 0.05f * vector.y;
		}
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("ButtonClick"))
		{
			string eventName = node.AsString();
			UIButton button;
			if (eventName.Contains("Down"))
			{
				button = owner.parent.FindWidget("DecreaseButton") as UIButton;
			}
			else
			{
				button = owner.parent.FindWidget("IncreaseButton") as UIButton;
			}
			if (button != null)
			{
				Vector2 vector = Vector2.zero;
				if (node.hasChildren)
				{
					foreach (TreeNode child in node.children)
					{
						if (child.TagIs("Offset"))
						{
							vector = child.AsVector2();
						}
					}
				}
				USKeepPressedButtonEvent<Vector2> keepPressedEvent = new USKeepPressedButtonEvent<Vector2>();
				keepPressedEvent.mEventArgs = new ScriptEventArgs<Vector2>(vector);
				button.AddExistingScript(keepPressedEvent);
				// Each held frame of the button raises ClickEvent with the Offset vector, which
				// OnChange applies.
				keepPressedEvent.Init(button);
				keepPressedEvent.ClickEvent += OnChange;
			}
		}
		else
		{
			if (!node.TagIs("Slider"))
			{
				return;
			}
			UIWidget sliderWidget = owner.parent.FindWidget(node.AsString(), true);
			if (sliderWidget != null && sliderWidget is UISlider)
			{
				mSlider = sliderWidget as UISlider;
				USEventListener listener = mSlider.AddScript<USEventListener>();
				listener.onValueChange = SliderValueChanged;
			}
		}
	}
}
