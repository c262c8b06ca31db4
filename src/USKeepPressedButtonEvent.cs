/*
 * Repeats the click every frame while the button's Pressed state is set, by calling OnMouseClick
 * from OnUpdate; any state change that does not set Pressed clears the flag.
 */
using UnityEngine;

internal class USKeepPressedButtonEvent<T> : USEventHandler<T>
{
	private bool mPressedEvent;

	public override void OnStateChange(uint state, bool set)
	{
		base.OnStateChange(state, set);
		if ((state & (uint)UIButton.State.Pressed) != 0 && set)
		{
			mPressedEvent = true;
		}
		else
		{
			mPressedEvent = false;
		}
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		base.OnUpdate(dimensionsChanged);
		if (mPressedEvent)
		{
			OnMouseClick(KeyCode.Mouse0, new Vector2(0f, 0f));
		}
	}
}
