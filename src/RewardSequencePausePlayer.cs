/* RewardSequencePausePlayer class, called from RewardSequenceAsyncManager upon reaching the right node
 * This class pauses the player (similar to UIPauseManager) without showing anything on screen
 * 
 * Tags:
 * Enable - enables or disables the player pause
 */

public class RewardSequencePausePlayer : RewardSequenceBaseObject
{
    private bool mEnable;

    // Constructor
    public RewardSequencePausePlayer(TreeNode treeNode, string pName)
        : base(treeNode, pName)
    {
        if (treeNode.hasChildren)
        {
            foreach (TreeNode tn in treeNode.children)
            {
                if (tn.TagIs("Enable"))
                {
                    mEnable = tn.AsBool();
                }
            }
        }
    }

    // Run function
    public override void Begin()
    {
        // A stopped async manager skips this node entirely, so the pause flags keep their current
        // state.
        if (RewardSequenceAsyncManager.Instance.mStopped)
        {
            return;
        }
        base.Begin();

        if (mSkip)
        {
            return;
        }

        // Registered as the current object only when the node is not skipped, so a skipped node
        // never holds the queue.
        RewardSequenceAsyncManager.Instance.mCurrentQueableObject = this;

        // Something to wait?
        if (!mWaitToFinish)
        {
            this.End();
            if (this.mLastInQueue)
            {
                this.Finished();
            }
        }

        // tag-based work
        // Pause / unpause the player

        // All three flags are used here during the play - there's three different flags in different scripts. 
        PlayerController.ignoreInput = mEnable;
        // The same value goes to all three flags, so Enable false also clears them, whatever other
        // code set them to.
        PlayerController.isPaused = mEnable;
        PlayerController.IsUIPaused = mEnable;
    }
}
