/// <summary>
/// Sequence step that shows or hides the reward HUD, as set by the Enable child of its definition
/// node.
/// </summary>
public class RewardSequenceToggleHud : RewardSequenceBaseObject
{
    private bool mEnable;

    public RewardSequenceToggleHud(TreeNode treeNode, string pName)
        : base(treeNode, pName)
    {
        if (treeNode.hasChildren)
        {
            foreach (TreeNode node in treeNode.children)
            {
                if (node.TagIs("Enable"))
                {
                    // Without an Enable child the HUD is hidden.
                    mEnable = node.AsBool();
                }
            }
        }
    }

    public override void Begin()
    {
        if (RewardSequenceAsyncManager.Instance.mStopped)
            return;

        base.Begin();
        if (mSkip) return;

        // A step that does not wait ends, and finishes the queue if it is last, before the HUD
        // change below, so Finished runs before the toggle.
        RewardSequenceAsyncManager.Instance.mCurrentQueableObject = this;
        if (!mWaitToFinish)
        {
            End();
            if (mLastInQueue)
                Finished();
        }
        if (mEnable)
        {
            HUDManager.Instance.ShowRewardSequenceHUD();
        }
        else
        {
            HUDManager.Instance.HideRewardSequenceHUD();
        }
    }
}
