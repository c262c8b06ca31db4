/*
 * Base for steps of a reward sequence that are configured from a layout tree node. The constructor
 * reads flags from the node's child tags, and Begin uses RewardSequenceManager's reward counters
 * and level-up flags to decide whether the step is skipped. A skipped step ends at once and, if it
 * is last in its queue, notifies its parent by name through NotificationService. A step that is
 * not skipped may minimize the dock, bring a frame to the front now, or register Close to run when
 * RewardSequenceAsyncManager closes. Finished clears that close callback before it notifies.
 */
using UnityEngine;

public class RewardSequenceBaseObject : QueueableObject
{
	/// <summary>
	/// When false, subclasses such as RewardSequenceEnableWidget end the step as soon as it begins,
	/// and call Finished too when it is last in the queue.
	/// </summary>
	public bool mWaitToFinish = false;
	public string name;
	public string parentName;
	protected bool mLastInQueue = false;
	/// <summary>
	/// Set only by Begin; subclasses read it right after calling base.Begin() so that they stop
	/// there.
	/// </summary>
	protected bool mSkip = false;
	protected string mSound = string.Empty;
	protected bool mMakeInvisible = false;
	protected bool mFadeIn = false;
	protected bool mFadeOut = false;
	protected float mEndDelay = 0.0f;
	protected bool mClear = false;
	protected bool mResetRect = true;
	/// <summary>
	/// Holds the Skip tag's value, which Begin compares against fixed keys; any other value,
	/// including the default empty string, never causes a skip.
	/// </summary>
	protected string mTypeSkip = string.Empty;
	protected string mPauseButton = string.Empty;
	protected bool mWaitPause = false;
	protected string mRootName = string.Empty;
	private bool mFinished = false;
	private bool mOnTop = false;
	private bool mHideDock = false;

	/// <summary>
	/// name comes from the node's own value and parentName is the key Finished notifies. Unknown
	/// child tags are ignored, and a repeated tag overwrites the earlier value because the children
	/// are read in order.
	/// </summary>
	public RewardSequenceBaseObject(TreeNode treeNode, string pName)
	{
		name = treeNode.AsString();
		parentName = pName;

		if(treeNode.hasChildren)
		{
			foreach(TreeNode child in treeNode.children)
			{
				if (child.TagIs("WaitToFinish"))
				{
					mWaitToFinish = child.AsBool();
				}
				else if (child.TagIs("Skip"))
				{
					mTypeSkip = child.AsString();
				}
				else if (child.TagIs("LastInQueue"))
				{
					mLastInQueue = child.AsBool();
				}
				else if (child.TagIs("Sound"))
				{
					mSound = child.AsString();
				}
				else if (child.TagIs("MakeInvisible"))
				{
					mMakeInvisible = child.AsBool();
				}
				else if (child.TagIs("FadeIn"))
				{
					mFadeIn = child.AsBool();
				}
				else if (child.TagIs("FadeOut"))
				{
					mFadeOut = child.AsBool();
				}
				else if (child.TagIs("EndDelay"))
				{
					mEndDelay = child.AsFloat();
				}
				else if (child.TagIs("Clear"))
				{
					mClear = child.AsBool();
				}
				else if (child.TagIs("ResetRect"))
				{
					mResetRect = child.AsBool();
				}
				else if (child.TagIs("Finsihed"))
				{
					mFinished = child.AsBool();
				}
				else if (child.TagIs("PauseButton"))
				{
					mPauseButton = child.AsString();
				}
				else if (child.TagIs("WaitPause"))
				{
					mWaitPause = child.AsBool();
				}
				else if (child.TagIs("OnTop"))
				{
					mOnTop = child.AsBool();
				}
				else if (child.TagIs("HideDock"))
				{
					mHideDock = child.AsBool();
				}
			}
		}
	}

	public virtual void Stop()
	{
	}

	public override void Begin()
	{		
		// Example: with "xp", a step is skipped when xpRewardGiven is 0 or below. While
		// skipNextQueueableBaseXP is false, exactly one of "xpLevelUp&NoAssets" and
		// "xpLevelUp&Assets" runs, depending on hasLevelUpAssets. When that flag is true, both are
		// skipped.
		if (mTypeSkip.Equals("xp") && RewardSequenceManager.Instance.xpRewardGiven <= 0)
			mSkip = true;
		else if (mTypeSkip.Equals("rp") && RewardSequenceManager.Instance.rpRewardGiven <= 0)
			mSkip = true;
		else if (mTypeSkip.Equals("xpLevelUp") && RewardSequenceManager.Instance.skipNextQueueableBaseXP)
			mSkip = true;
		else if (mTypeSkip.Equals("xpLevelUp&NoAssets") && (RewardSequenceManager.Instance.skipNextQueueableBaseXP || RewardSequenceManager.Instance.hasLevelUpAssets))
			mSkip = true;
		else if (mTypeSkip.Equals("rpLevelUp") && RewardSequenceManager.Instance.skipNextQueueableBaseRP)
			mSkip = true;
		else if (mTypeSkip.Equals("xpLevelUp&Assets") && (RewardSequenceManager.Instance.skipNextQueueableBaseXP || !RewardSequenceManager.Instance.hasLevelUpAssets))
			mSkip = true;

		if (!mSkip && mHideDock)
		{
			USUserToggleDock.MinimizeDock();
		}

		if (!mSkip && mOnTop)
		{
			// Walks up from the widget named mRootName, the widget itself included, to the first
			// one whose name contains "root". If none is found, nameParent stays empty and the
			// lookup below is for "new".
			UIWidget pauseWidget = UIManager.Instance.root.FindWidget(mRootName);

			string nameParent = string.Empty;

			UIWidget parent = pauseWidget;
			while (parent != null && !parent.name.Contains("root")) parent = parent.parent;

			if (parent != null)
				nameParent = parent.name;

			// Whenever "new" appears anywhere in the name, the last three characters are cut
			// before "new" is appended. So "rootXnew" and "rootX" both lead to "rootXnew".
			if (nameParent.Contains("new"))
				nameParent = nameParent.Substring(0, nameParent.Length - 3);
				
			// The as cast gives null when the widget found is not a UIFrame. The frame is inserted
			// at index 0 of the front frames.
			UIManager.Instance.InsertFrontFrameAt(UIManager.Instance.root.FindWidget(nameParent + "new") as UIFrame, 0);
		}

		if (!mSkip && mWaitPause)
		{
			// Uses += so the handler is added alongside any others. Finished later sets the whole
			// delegate to null, which drops every registered handler at once.
			RewardSequenceAsyncManager.Instance.mCloseCallback += Close;
		}

		if (mSkip)
		{
			// A skipped step still calls End so the queue moves on. It calls Finished only if it
			// is last, so the parent is still notified.
			End();
			if (mLastInQueue)
				Finished();			
		}
	}

	/// <summary>
	/// Repeats Begin's front-frame lookup and insertion, but runs when the async manager invokes
	/// its close callback.
	/// </summary>
	private void Close()
	{	
		UIWidget pauseWidget = UIManager.Instance.root.FindWidget(mRootName);

		string nameParent = string.Empty;

		UIWidget parent = pauseWidget;
		while (parent != null && !parent.name.Contains("root")) parent = parent.parent;

		if (parent != null)
			nameParent = parent.name;

		if (nameParent.Contains("new"))
			nameParent = nameParent.Substring(0, nameParent.Length - 3);
			
		UIManager.Instance.InsertFrontFrameAt(UIManager.Instance.root.FindWidget(nameParent + "new") as UIFrame, 0);
	}

	protected void Finished()
	{
		RewardSequenceAsyncManager.Instance.mCloseCallback = null;
		// mFinished comes from the layout and stays false unless that tag sets it.
		NotificationService<bool>.Notify(parentName, mFinished);
	}
}
