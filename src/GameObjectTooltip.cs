using UnityEngine;

internal class GameObjectTooltip
{
	private float mTtDelay = 0.5f;
	private float mTtTime = 0f;
	private Vector2 mCurrentMousePos = Vector2.zero;
	private bool toolTipStart = false;
	
	/// <summary>
	/// Call once per frame while the pointer is over the object. The tooltip fills only after the
	/// mouse has stayed still for mTtDelay seconds, for example at t ≥ 10.5 when it last moved at t
	/// = 10.0.
	/// </summary>
	public void ProcessTooltip(string tooltip)
	{
		// A zero time means no timer has started, so the timer starts on the first call.
		if (mTtTime == 0) {
			mTtTime = Time.time;
		}

		// Any movement hides the tooltip and restarts the delay from the new position.
		if (mCurrentMousePos != Mouse.Instance.position) {
			HideTooltip();
			mCurrentMousePos = Mouse.Instance.position;
			mTtTime = Time.time;
			return;
		}

		if (mTtTime + mTtDelay > Time.time) {
			toolTipStart = false;
			return;
		}
		
		// mTtTime is less than Time.time (due to +), so we are focused on the mouse position
		if (!toolTipStart) {
			UIManager.Instance.FillTooltip(tooltip);
			toolTipStart = true;
		}
	}

	public void HideTooltip()
	{
		UIManager.Instance.HideTooltipFrame();
	}
}
