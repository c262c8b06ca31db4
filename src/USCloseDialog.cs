/*
 * Forwards a widget's mouse clicks to one registered callback; registering again replaces it, and
 * clicks before registration are ignored.
 */
using UnityEngine;

public class USCloseDialog : UIScript
{
	private ClickCallback mClickCallback;
	public void RegistCallback(ClickCallback callback)
	{
		this.mClickCallback = callback;
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (this.mClickCallback != null)
		{
			this.mClickCallback(key, pos);
		}
	}
	
	public delegate void ClickCallback(KeyCode key, Vector2 pos);
}
