/*
 * Sets the font size from the clicked button's name.
 */
using System;
using UnityEngine;

public class QAToolsFont: QAToolsUI
{
	public override void PrepareCallBacks ()
	{
		AssignCallback("FontSize", FontSize);
	}

	private void FontSize(System.Object param)
	{
		UIButton button = (UIButton)param;
		if (button != null)
		{
			try
			{
				string str = button.name;
				// The last two characters are the size, so a button named Size14 sends 14; shorter
				// or non-numeric names are ignored.
				string strPostfix = str.Substring(str.Length - 2);
				EventReceiver.TriggerEvent("SetFontSize", Convert.ToInt32(strPostfix));
			}
			catch{}
		}
	}
}
