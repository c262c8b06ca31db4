/*
 * Layout step that shows or hides one named UI widget. The constructor adds the WidgetName and
 * Enable tags to the base fields, and Begin applies the base skip checks before setting the
 * widget's visibility.
 */
using UnityEngine;

public class RewardSequenceEnableWidget : RewardSequenceBaseObject
{
	string mWidgetName;
	bool mEnable = false;

	public RewardSequenceEnableWidget(TreeNode treeNode, string pName) : base(treeNode, pName)
	{
		if(treeNode.hasChildren)
		{
			foreach(TreeNode child in treeNode.children)
			{
				if (child.TagIs("WidgetName"))
				{
					mWidgetName = child.AsString();
				}

				if (child.TagIs("Enable"))
				{
					mEnable = child.AsBool();
				}
			}
		}
	}

	public override void Begin()
	{
		// Once the async manager is stopped, nothing runs, not even the base skip handling.
		if(RewardSequenceAsyncManager.Instance.mStopped)
			return;

		base.Begin();

		if (mSkip)
			return;
		
		RewardSequenceAsyncManager.Instance.mCurrentQueableObject = this;
		
		if (!mWaitToFinish)
		{
			End();
			if (mLastInQueue)
				Finished();			
		}

		EnableWidget();
	}

	private void EnableWidget()
	{
		UIWidget pauseWidget = UIManager.Instance.root.FindWidget(mWidgetName);

		pauseWidget.visible = mEnable;
	}
}
