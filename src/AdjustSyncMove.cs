using UnityEngine;

/// <summary>
/// Used to adjust the syncState. Reason : to sync with zoneTransitioner after arrive hot zone
/// </summary>
public class AdjustSyncMove : QueueableObject
{	
	private SyncNotifierState mSavedState;
	private SyncNotifierState mNewState;
	
	public AdjustSyncMove(SyncNotifierState savedState, SyncNotifierState newState)
	{
		mSavedState = savedState;
		mNewState = newState;
	}
	
	public override void Begin()
	{
		// mSavedState only decides whether to snapshot; the current state overwrites it before the
		// new state is restored.
		if(mSavedState != null)
			mSavedState = SyncManager.Instance.SaveNotifierState();
		SyncManager.Instance.RestoreNotifierState(mNewState);
		End();
	}
}
