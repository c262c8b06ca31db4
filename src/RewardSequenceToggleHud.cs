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

        // The HUD is toggled before a step that does not wait ends, so the next step and, if this
        // is last, the queue's finish see the HUD as set here.
        RewardSequenceAsyncManager.Instance.mCurrentQueableObject = this;
        if (mEnable)
        {
            HUDManager.Instance.ShowRewardSequenceHUD();
        }
        else
        {
            HUDManager.Instance.HideRewardSequenceHUD();
        }
        if (!mWaitToFinish)
        {
            End();
            if (mLastInQueue)
                Finished();
        }
    }
}
