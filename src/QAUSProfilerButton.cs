/*
 * Label script for the profiler toggle. The text follows profilingEnable, and the button is
 * enabled in both states, so its text stays white.
 */
using UnityEngine;

public class QAUSProfilerButton : UIScript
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
		if (mOwner != null)
		{
			if (QAProfilerTool.Instance.profilingEnable)
			{
				mOwner.SetState(UIButton.State.Enabled, true);
				mOwner.text = "Disable Profiling";
			}
			else
			{
				mOwner.SetState(UIButton.State.Enabled, true);
				mOwner.text = "Enable Profiling";
			}
			mOwner.textColor = ((!mOwner.GetState(UIButton.State.Enabled)) ? Color.grey : Color.white);
		}
	}
}
