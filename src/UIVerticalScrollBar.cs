/*
 * Makes the horizontal scroll bar vertical: it keeps the inherited value handling, builds its own
 * buttons, background and thumb, stacks them top to bottom whenever the dimensions change, and
 * maps vertical positions and drags to the value. OnUpdate and the thumb math use the child
 * widgets that InitilizeChildren creates.
 */
using UnityEngine;

public class UIVerticalScrollBar : UIHorizontalScrollBar
{
	///////////////////////////////////////////////////////////////////////////

	protected override void InitilizeChildren()
	{
		// Despite its name, this button points down and is wired to OnUpClick.
		mIncreaseButton = this.AddWidget<UIImageButton>("LeftButton");
		mIncreaseButton.serializable = false;
		mIncreaseButton.dir = UISubPicture.ImageDirection.Down;
		mIncreaseButton.AddScript<USEventListener>().onMouseClick = OnUpClick;

		mDecreaseButton = this.AddWidget<UIImageButton>("RightButton");
		mDecreaseButton.serializable = false;
		mDecreaseButton.dir = UISubPicture.ImageDirection.Up;
		mDecreaseButton.AddScript<USEventListener>().onMouseClick = OnDownClick;

		mBackGround = this.AddWidget<UISubPicture>("Background");
		mBackGround.serializable = false;
		mBackGround.AddScript<USEventListener>().onMouseClick = OnScrollbarClick;

		mThumb = mBackGround.AddWidget<UIImageButton>("Thumb");
		mThumb.serializable = false;
		mThumb.dir = UISubPicture.ImageDirection.Right;
		///////////////////////////////////////////////////////////////////////////

		USEventListener sl = mThumb.AddScript<USEventListener>();
		sl.onMouseMove = OnThumbMove;

		// Set the default prefix
		prefix = "Scrollbar";
	}
	///////////////////////////////////////////////////////////////////////////

	// Update the widget's state
	public override bool OnUpdate (bool dimensionsChanged)
	{
		if (dimensionsChanged)
		{
			mIncreaseButton.region.SetBottom(0f, region.calculatedWidth - 1f);
			mIncreaseButton.Update(region, dimensionsChanged);

			mDecreaseButton.region.SetTop(1f, -(region.calculatedWidth - 1f));
			mDecreaseButton.Update(region, dimensionsChanged);

			// The track sits between the two buttons, inset by the bar width plus 3 at each end; a
			// bar 16 wide gives a track starting 19 below the top and ending 19 above the bottom.
			mBackGround.region.SetBottom(1f, -(region.calculatedWidth + 3f));
			mBackGround.region.SetTop(0f, (region.calculatedWidth + 3f));
			mBackGround.Update(region, dimensionsChanged);

			AdjustThumbPosition();
		}
		return dimensionsChanged;
	}

	// Value change notification
	protected override void AdjustThumbPosition ()
	{
		// The thumb is twice the track width tall and travels over the remaining height; with
		// width 10, height 200 and value 0.5 it is 20 tall at y 90.
		float width = mBackGround.subRegion.calculatedWidth * 2f;
		UIRegion sub = mBackGround.subRegion;
		float available = sub.calculatedHeight - width;
		float pos = available * value;

		mThumb.region.SetRect(0f, pos, sub.calculatedWidth, width);
	}

	// Calculate the value of the current position
	protected override float GetPositionValue (Vector2 pos)
	{
		// A click at y 150 on a track with top 50 and height 200 gives 0.5; the result is not
		// clamped here.
		return (pos.y - mBackGround.subRegion.calculatedTop) / mBackGround.subRegion.calculatedHeight;
	}

	// When the thumb moves, the current mouse coordinates are sent to this function
	protected override void OnThumbMove (UIWidget widget, Vector2 pos, Vector2 delta, bool dragging)
	{
		// The drag is scaled by track height, and the check avoids dividing by zero.
		if (dragging && mBackGround.subRegion.calculatedHeight > 0f)
			value += delta.y / mBackGround.subRegion.calculatedHeight;
	}
}
