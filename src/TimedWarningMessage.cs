using UnityEngine;

/*****************************
 * TimedWarningMessage
 *
 * MessageDialog class for a warning that is shown for a limited time.
*****************************/

public class TimedWarningMessage : MessageDialog {
	private const string mLayoutFileConst = "UI/Layouts/UI_Timed_Warning_Window.txt";
	public  const string mLayoutFileRootConst = "root widget UI_Timed_Warning_Window";
	private const string mMessageDefault = "";
	/// <summary>
	/// Seconds the warning stays fully shown between fade in and fade out; USFadeInAndOutMessage
	/// reads it when the fade in ends.
	/// </summary>
	private float mDelay = 3.0f;

	public TimedWarningMessage() {
		mMessage		= string.Empty;
		mLayoutFile		= mLayoutFileConst;
		mLayoutFileRoot = mLayoutFileRootConst;
	}

	/// <summary>
	/// No title is taken; a timed warning only carries message text.
	/// </summary>
	public TimedWarningMessage(string message) {
		mMessage		= message;
		mLayoutFile		= mLayoutFileConst;
		mLayoutFileRoot = mLayoutFileRootConst;
	}

	public float delay
	{
		get { return mDelay; }
		set { mDelay = value; }
	}

	public override void SetMessage(string message) {
		// Null is ignored, keeping the last text; the displayed window is only told of the change
		// while it is shown.
		if (message != null) {
			mMessage = message;
			if (mIsDisplayed) {
				EventReceiver.TriggerEvent(mTimedMessageChangeEventName, mMessage);
			}
		}
	}
	

	/*
	 * OnDisplayed()
	 * 
	 * Called when the message dialog is successfully displayed.
	 * Implement as desired.
	*/
	public override void OnDisplayed() {
	}
}
