using System;
using UnityEngine;

/// <summary>
/// Script that raises ClickEvent, with its own event arguments, when its widget is clicked.
/// </summary>

public class USEventHandler<T> : UIScript
{
	public event EventHandler<ScriptEventArgs<T>> ClickEvent;

	// Arguments passed with every click
	public ScriptEventArgs<T> mEventArgs;

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		OnClick(owner, mEventArgs);
	}

	/// <summary>
	/// Raise the click event as if the widget had been clicked; also usable as another
	/// handler's ClickEvent listener.
	/// </summary>

	public void OnClick(object sender, ScriptEventArgs<T> e)
	{
		if (ClickEvent != null) ClickEvent(sender, e);
	}
}
