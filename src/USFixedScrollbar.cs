/*
 * Snaps a UIScrollBar thumb to whole steps from 0 to maxFixedPositions. While the left button is
 * held, a press on the bar background jumps the thumb to the nearest step and later drags keep
 * snapping it. After release, any thumb movement made by other code is rounded back onto a step.
 * No input is handled while journal events are disabled.
 */
using UnityEngine;

public class USFixedScrollbar : UIScript
{
	public delegate void OnBackgroundClickCallback();
	
	private int mMaxFixedPositions;
	/// <summary>
	/// Set by a press on the background and cleared on release; it stops a drag that starts outside
	/// the bar from moving the thumb.
	/// </summary>
	private bool mClickedBefore;
	
	private OnBackgroundClickCallback mOnBackgroundClickCallback;

	public int maxFixedPositions
	{
		get { return mMaxFixedPositions; }
		set
		{
			if (value != mMaxFixedPositions)
			{
				mMaxFixedPositions = value;
			}
		}
	}
	
	public OnBackgroundClickCallback onBackgroundClickCallback
	{
		get { return mOnBackgroundClickCallback; }
		set { mOnBackgroundClickCallback = value; }
	}
	
	public override void OnInit()
	{
		if (!(owner is UIScrollBar))
		{
			DestroySelf();
			return;
		}
	}

	/// <summary>
	/// The step is turned into a 0..1 bar value. For example, with 4 positions, step 3 gives 0.75.
	/// maxFixedPositions must be above zero before this is called.
	/// </summary>
	public void SetThumbPosition(int pNewThumbPosition)
	{
		(owner as UIScrollBar).value = pNewThumbPosition / (float)mMaxFixedPositions;
	}

	protected float GetPositionValue(Vector2 pos)
	{
		// Gives the pointer's fraction along the background. For example, top 100, height 200 and
		// y 150 give 0.25, which becomes step 1 of 4.
		if ((owner as UIScrollBar).isVertical)
			return (pos.y - (owner as UIScrollBar).mBackGround.subRegion.calculatedTop) / (owner as UIScrollBar).mBackGround.subRegion.calculatedHeight;

		return (pos.x - (owner as UIScrollBar).mBackGround.subRegion.calculatedLeft) / (owner as UIScrollBar).mBackGround.subRegion.calculatedWidth;
	}

	private Vector2 mLastOwnerPosition = new Vector2();
	public override void OnUpdate(bool dimensionsChanged)
	{
		if (!JournalManager.Instance.eventsEnabled)
		{
			return;
		}

		UIScrollBar scrollbar = owner as UIScrollBar;
		
		if (Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
		{
			UISubPicture scrollBarBg = scrollbar.mBackGround; 
			
			// Mouse coordinates are divided by the UI resolution scale so they are in the same
			// units as widget regions.
			Vector2 pos = Mouse.Instance.position / UIManager.Instance.resolutionScale;
			if (scrollBarBg.region.Contains(pos))
			{
				SetThumbPosition( Mathf.RoundToInt(GetPositionValue(pos) * mMaxFixedPositions) );

				// Mouse must first click, then drag. It can't just be holding in mouse and
				// dragging it into the slider.
				mClickedBefore = true;

				if (mOnBackgroundClickCallback != null)
				{
					mOnBackgroundClickCallback();
				}
			}

			if (mClickedBefore && Mouse.Instance.isDragging)
			{
				SetThumbPosition(Mathf.RoundToInt(GetPositionValue(pos) * mMaxFixedPositions));
			}
		}
		else
		{
			mClickedBefore = false;

			// Comparing the thumb position avoids re-snapping every frame; it runs only after the
			// thumb has moved.
			if (mLastOwnerPosition != scrollbar.mThumb.position)
			{
				SetThumbPosition( Mathf.RoundToInt(scrollbar.value * mMaxFixedPositions) );
				mLastOwnerPosition = scrollbar.mThumb.position;
			}
		}
	}
}
