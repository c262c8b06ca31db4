using UnityEngine;

/*****************
 * USMessageCloseOnClick
 *
 * UIScript that attempts to close the current message dialog through the MessageDialogManager
 * when the frame it's attached to is clicked on.
*****************/

public class USMessageCloseOnClick : USDestroyFrameParent 
{
	
	/*
	 * OnMouseClick (key, pos)
	 * 
	 * Capture the mouse click message.
	*/	
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		// The base click runs first, then the manager dequeues this message and shows the next
		// one.
		base.OnMouseClick(key, pos);
		
		// Without a manager the frame is still handled by the base click but the queue is left
		// untouched.
		if (MessageDialogManager.Instance != null)
		{
			MessageDialogManager.Instance.OnMessageClose();
		}
		else
		{
			Debugger.LogError("Missing instance of MessageDialogManager.");
		}
	}

}
