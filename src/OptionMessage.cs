using UnityEngine;

/*****************************
 * OptionMessage
 * 
 * MessageDialog class for a message that has additional options
 * on the dialog.
*****************************/

public class OptionMessage : MessageDialog 
{
	/// <summary>
	/// Has no layout or text of its own; everything comes from the MessageDialog defaults.
	/// </summary>
	public OptionMessage()
	{
	}
	
	/*
	 * OnDisplayed()
	 * 
	 * Called when the message dialog is successfully displayed.
	 * Implement as desired.
	*/
	public override void OnDisplayed()
	{
	}
}
