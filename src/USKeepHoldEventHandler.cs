/*
 * With SingleClick set (after OnInit, which clears it), a press recorded in OnMouseButton and
 * released within 0.2 s is passed to the base click handler; held longer, holdEvent(true) fires
 * every frame, and a late release or leaving the widget fires holdEvent(false). Without
 * SingleClick clicks pass straight through; -1 marks no press in progress.
 */
using UnityEngine;

internal class USKeepHoldEventHandler<T> : USEventHandler<T>
{
	public delegate void EventDelegate(bool holddown);

	public EventDelegate holdEvent;

	public bool SingleClick;

	private float mLastSingleClickTime = -1f;

	private float mSingleClickDuration = 0.2f;

	public override void OnInit()
	{
		base.OnInit();
		SingleClick = false;
	}

	public override void OnUpdate(bool dimenstionsChanged)
	{
		if (mLastSingleClickTime > 0f && mLastSingleClickTime + mSingleClickDuration < Time.time && holdEvent != null)
		{
			holdEvent(true);
		}
	}

	public override void OnHover(bool isOverWidget)
	{
		base.OnHover(isOverWidget);
		if (!isOverWidget && mLastSingleClickTime > 0f)
		{
			if (holdEvent != null)
			{
				holdEvent(false);
			}
			mLastSingleClickTime = -1f;
		}
	}

	public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		if (isDown && SingleClick && mLastSingleClickTime < 0f)
		{
			mLastSingleClickTime = Time.time;
		}
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (SingleClick)
		{
			if (mLastSingleClickTime + mSingleClickDuration > Time.time)
			{
				base.OnMouseClick(key, pos);
			}
			else if (holdEvent != null)
			{
				holdEvent(false);
			}
		}
		else
		{
			base.OnMouseClick(key, pos);
		}
		mLastSingleClickTime = -1f;
	}
}
