using UnityEngine;

/*****************
 * USFadeInAndOutMessage
 *
 * Fades a timed message in, keeps it shown for the message's delay, fades it out
 * and then closes it through the MessageDialogManager.
 *****************/

public class USFadeInAndOutMessage : UIScript
{
	/// <summary>
	/// Total on-screen time is fade in plus delay plus fade out, e.g. 0.25 + 3.0 + 0.25 = 3.5
	/// seconds with the default timed delay.
	/// </summary>
	private const float mFadeInDuration = 0.25f;
	private const float mFadeOutDuration = 0.25f;

	private float mStart = 0.0f;
	private float mDelay = 2.0f;
	private bool mDisplayed = false;
	
	public override void OnInit()
	{
		//Remove fade in and out scripts, we will do our own logic.
		owner.RemoveScript<USFadeIn>();
		owner.RemoveScript<USFadeOut>();
	}
	
	public override void OnUpdate(bool dimensionsChanged)
	{
		//Close the message right away while an AWLoadingScreen is active
		if (AWLoadingScreen.isActive)
		{
			// The owner is cleared after DestroySelf so later branches cannot touch the destroyed
			// widget.
			owner.DestroySelf();
			owner = null;
			MessageDialogManager.Instance.OnTimedMessageClose();
		}

		//Trigger the fades the first time we run
		else if (mStart == 0.0f)
		{
			USFadeIn fadeIn = owner.AddScript<USFadeIn>();
			fadeIn.duration = mFadeInDuration;
			mStart = Time.time;
		}

		//Trigger fade one we've displayed, will show dialog function for delay seconds
		else if (!mDisplayed && Time.time > mStart + mFadeInDuration)
		{
			// The delay is read from the front of the timed queue, which is the message this
			// script belongs to; if none, the 2 second default stays.
			TimedWarningMessage message = (TimedWarningMessage)MessageDialogManager.Instance.GetCurrentTimedMessage();
			if (message != null)
			{
				mDelay = message.delay;
			}

			USFadeOut fadeOut = owner.AddScript<USFadeOut>();
			fadeOut.duration = mFadeOutDuration;
			fadeOut.delay = mDelay;
			
			mDisplayed = true;
		}
		
		//After delay is passed, hide the UI
		else if (mDisplayed && Time.time > (mStart + mFadeInDuration + mDelay + mFadeOutDuration))
		{
			//Time's up
			owner.DestroySelf();
			owner = null;
			MessageDialogManager.Instance.OnTimedMessageClose();
		}
	}
}
