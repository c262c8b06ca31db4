/*
 * Forwards each UIScript event to the matching public delegate and adds the owning widget as the
 * first argument, so one handler can serve many widgets. An event whose delegate is not set is
 * dropped. The delegates are plain fields, so assigning one replaces an earlier handler, while +=
 * chains them.
 */
using UnityEngine;

/// <summary>
/// Script that passes its widget's events on to delegates set by code
/// (UIManager.SetOnMouseClick and friends, or AddScript&lt;USEventListener&gt;()). It is never saved.
/// </summary>

public class USEventListener : UIScript
{
	public delegate void OnHoverDelegate(UIWidget widget, bool isOverWidget);
	public delegate void OnFocusDelegate(UIWidget widget, bool hasFocus);
	public delegate void OnKeyDelegate(UIWidget widget, KeyCode key, bool isDown);
	public delegate void OnMouseButtonDelegate(UIWidget widget, KeyCode key, Vector2 pos, bool isDown);
	public delegate void OnMouseClickDelegate(UIWidget widget, KeyCode key, Vector2 pos);
	public delegate void OnDoubleClickDelegate(UIWidget widget, KeyCode key, Vector2 pos);
	public delegate void OnMouseMoveDelegate(UIWidget widget, Vector2 pos, Vector2 delta, bool dragging);
	public delegate void OnMouseScrollDelegate(UIWidget widget, float delta);
	public delegate void OnValueChangeDelegate(UIWidget widget);

	/// <summary>
	/// All handlers start as null, and each override checks before calling. A listener with only
	/// onMouseClick set therefore ignores hover, key, move and scroll events.
	/// </summary>
	public OnHoverDelegate onHover;
	public OnFocusDelegate onFocus;
	public OnKeyDelegate onKey;
	public OnMouseButtonDelegate onMouseButton;
	public OnMouseClickDelegate onMouseClick;
	public OnDoubleClickDelegate onDoubleClick;
	public OnMouseMoveDelegate onMouseMove;
	public OnMouseScrollDelegate onMouseScroll;
	public OnValueChangeDelegate onValueChange;

	public override void OnHover(bool isOverWidget)
	{
		if (onHover != null) onHover(owner, isOverWidget);
	}

	public override void OnFocus(bool hasFocus)
	{
		if (onFocus != null) onFocus(owner, hasFocus);
	}

	public override void OnKey(KeyCode key, bool isDown)
	{
		if (onKey != null) onKey(owner, key, isDown);
	}

	public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		if (onMouseButton != null) onMouseButton(owner, key, pos, isDown);
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (onMouseClick != null) onMouseClick(owner, key, pos);
	}

	public override void OnDoubleClick(KeyCode key, Vector2 pos)
	{
		if (onDoubleClick != null) onDoubleClick(owner, key, pos);
	}

	public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		if (onMouseMove != null) onMouseMove(owner, pos, delta, dragging);
	}

	public override void OnMouseScroll(float delta)
	{
		if (onMouseScroll != null) onMouseScroll(owner, delta);
	}

	/// <summary>
	/// Passes only the widget, with no old or new value.
	/// </summary>
	public override void OnValueChange()
	{
		if (onValueChange != null) onValueChange(owner);
	}
}
