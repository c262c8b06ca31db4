using UnityEngine;

/// <summary>
/// Raises EventReceiver events for what happens to its widget, named after its "Event" setting:
/// "&lt;Event&gt;: Click" (with the widget as parameter) for a click that follows a press,
/// "&lt;Event&gt;: Hover" when the mouse comes over it, "&lt;Event&gt;: Return" when Return is
/// released on it and "&lt;Event&gt;: NoFocus" when it loses the focus. A "Parameter" setting is
/// passed instead of the widget.
/// </summary>

public class USEventDispatcher : UIScript
{
	protected string mEventName;
	protected string mParameter;
	bool mPressed = false;

	public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		if (isDown) mPressed = true;
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (!mPressed) return;
		mPressed = false;
		Dispatch("Click", Param);
	}

	public override void OnHover(bool isOverWidget)
	{
		if (isOverWidget) Dispatch("Hover", Param);
		else mPressed = false;
	}

	public override void OnKey(KeyCode key, bool isDown)
	{
		if (!isDown && (key == KeyCode.Return || key == KeyCode.KeypadEnter)) Dispatch("Return", Param);
	}

	public override void OnFocus(bool hasFocus)
	{
		if (!hasFocus) Dispatch("NoFocus", null);
	}

	object Param { get { return mParameter != null ? mParameter : owner; } }

	void Dispatch(string what, object param)
	{
		if (!string.IsNullOrEmpty(mEventName)) EventReceiver.TriggerEvent(mEventName + ": " + what, param);
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Event")) mEventName = node.AsString();
		else if (node.TagIs("Parameter")) mParameter = node.AsString();
	}

	public override void OnSerializeTo(TreeNode root)
	{
		if (!string.IsNullOrEmpty(mEventName)) root.AddChild("Event", mEventName);
		if (mParameter != null) root.AddChild("Parameter", mParameter);
	}
}
