/*
 * Checks each frame until a current task exists, then loads the reward layout once through the
 * manager and removes this component, leaving its GameObject in place.
 */
using UnityEngine;

public class RewardSequenceMonoAutoDestroy : MonoBehaviour
{
	bool loaded = false;

	void Update()
	{
		if(TaskController.Instance.currentTask != null && !loaded)
		{
			loaded = true;
			DownloadManager.LoadAsset(RewardSequenceManager.Instance.layout, RewardSequenceManager.Instance.LoadRewardSequence, typeof(TreeNode));
			Debug.Log("Avoided Crash +++++++++++++++++++++++++");
			DestroyImmediate(this);
		}
	}
}
