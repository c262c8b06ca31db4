/*
 * Finds the nearest UIFrame at or above the owner, otherwise returning the root widget, or null
 * when the owner itself has no parent.
 */
using UnityEngine;

public class USFrameAwareScript : UIScript
{
	public UIWidget parentFrame
	{
		get
		{
			UIWidget uIWidget = owner;
			do
			{
				if (uIWidget is UIFrame)
				{
					return uIWidget;
				}
				uIWidget = uIWidget.parent;
			}
			while (uIWidget != null && uIWidget.parent != null);
			return uIWidget;
		}
	}

	public USFrameAwareScript()
	{
	}
}
