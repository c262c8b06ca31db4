/// <summary>
/// Reward step that shows the level-up billboard banner unless the free-play manager reports it
/// already shown.
/// </summary>
public class RewardSequenceBillboardUI : RewardSequenceBaseObject
{
	public RewardSequenceBillboardUI(TreeNode treeNode, string pName):base(treeNode, pName)
	{
	}

	public override void Begin()
	{
		if(base.mSkip){
			base.Begin();
			return ;
		}
		// When not waiting, the step ends before the banner is shown, and signals completion only
		// if it is last in queue.
		if(!(mWaitToFinish)){End();
			if(mLastInQueue){Finished();}
		}
		if(!FreePlayModeManager.Instance.RewardBillBoardShown){
			BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.LevelUp,"level_limit");
		}
	}
}
