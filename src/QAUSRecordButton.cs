/*
 * Mirror of the playback button. While recording, it records a position every frame. Otherwise it
 * is enabled only when logged in and no playback runs, so each button is disabled while the other
 * mode runs.
 */
using UnityEngine;

public class QAUSRecordButton : UIScript
{
	private UIButton mOwner;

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
		if (instance.isRecording)
		{
			instance.RecordPosition();
			mOwner.SetState(UIButton.State.Enabled, true);
			mOwner.text = "Stop Recording";
		}
		else
		{
			mOwner.SetState(UIButton.State.Enabled, GameSettings.isLoggedIn && !instance.isPlayback);
			mOwner.text = "Start Recording";
		}
		mOwner.textColor = ((!mOwner.GetState(UIButton.State.Enabled)) ? Color.grey : Color.white);
	}
}
