/*
 * Queue step that sets GamePlayQueue's enabled flag to the constructor's value, then ends.
 */
using UnityEngine;

public class EnableGamePlayQueue : QueueableObject
{
	private bool mEnable = false;
	
	public EnableGamePlayQueue(bool enable)
	{
		mEnable = enable;
	}
	
	public override void Begin()
	{
		GamePlayQueue.Instance.queueEnabled = mEnable;
		End();
	}
}
