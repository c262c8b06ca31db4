/*
 * Per-frame script for the playback button. While playback runs, the script advances it every
 * frame and keeps the button clickable. Otherwise the button is enabled only for a logged-in
 * player who is not recording.
 */
using UnityEngine;

public class QAUSPlayBackButton : UIScript
{
	private UIButton mOwner;

	/// <summary>
	/// A non-button owner destroys this script and leaves mOwner null, so OnUpdate returns at once.
	/// </summary>
	public override void OnInit()
	{
		if (owner is UIButton)
		{
			mOwner = (UIButton)owner;
		}
		else
		{
			DestroySelf();
		}
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mOwner == null)
		{
			return;
		}
		QARecorderTool instance = QARecorderTool.Instance;
		if (instance.isPlayback)
		{
			instance.PlayBackPosition();
			mOwner.SetState(UIButton.State.Enabled, true);
			mOwner.text = "Stop Playback";
		}
		else
		{
			mOwner.SetState(UIButton.State.Enabled, GameSettings.isLoggedIn && !instance.isRecording);
			mOwner.text = "Start Playback";
		}
		// A disabled button shows grey text.
		mOwner.textColor = ((!mOwner.GetState(UIButton.State.Enabled)) ? Color.grey : Color.white);
	}
}
