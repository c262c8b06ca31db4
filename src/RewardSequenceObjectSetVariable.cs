/*
 * Fills the manager's rewardVariables while the step is being built. Entries are chosen by the
 * last mini-game type or by which of the XP and RP rewards are missing, and the step does nothing
 * of its own when run. RewardSequenceObjectPrefab swaps its Prefab and AnimClip values through
 * rewardVariables in its own constructor, so a variable set here only affects steps constructed
 * after this one.
 */
using UnityEngine;
using System;

public class RewardSequenceObjectSetVariable : RewardSequenceBaseObject
{
	public RewardSequenceObjectSetVariable( TreeNode treeNode, string pName ) : base( treeNode, pName )
	{
		// Set by the first node whose condition holds; the later Case and single-type
		// MissingProgress checks require it to be false, so earlier nodes take precedence.
		bool mSpecialRun = false;
		if ( treeNode.hasChildren )
		{
			foreach ( TreeNode node in treeNode.children )
			{
				if ( node.TagIs( "Case" ) )
				{
					// A Case matches when its value equals lastMiniGameType or is empty, so an
					// empty Case placed last acts as a default.
					if(((RewardSequenceManager.Instance.lastMiniGameType.Equals( node.AsString() ) && !mSpecialRun )|| ( node.AsString().Equals( string.Empty ) && !mSpecialRun )))
					{
						if ( node.hasChildren )
						{
							foreach ( TreeNode n in node.children )
							{
								// Each child becomes one entry, with its tag as the key and its
								// text as the value.
								RewardSequenceManager.Instance.rewardVariables.Add( n.tag, n.AsString() );
							}
						}
						mSpecialRun = true;
					}
				}
				else if ( node.TagIs( "MissingProgress" ) )
				{
					// MissingProgress values are compared in lower case. Naming both xp and rp
					// needs both rewards missing, xp alone needs XP missing with RP present, rp
					// alone needs the reverse, and an empty value needs both present.
					if ( node.AsString().ToLower().Contains( "xp" ) && node.AsString().ToLower().Contains( "rp" ) )
					{
						Task currentTask = TaskController.Instance.currentTask;
						// XP counts as missing when the task awards none, none was given, or the
						// reward state is NoXPPoints or NoXPPointsAndBillboard. RP counts as
						// missing when the task awards none or none was given.
						if(( currentTask.AwardXp == 0 || RewardSequenceManager.Instance.xpRewardGiven <= 0 || RewardSequenceManager.Instance.rewardState == FreePlayModeManager.RewardState.NoXPPoints || RewardSequenceManager.Instance.rewardState == FreePlayModeManager.RewardState.NoXPPointsAndBillboard ) &&
						   ( currentTask.AwardRP == 0 || RewardSequenceManager.Instance.rpRewardGiven <= 0 ) )
						{
							if ( node.hasChildren )
							{
								foreach ( TreeNode n in node.children )
								{
									RewardSequenceManager.Instance.rewardVariables.Add( n.tag, n.AsString() );
								}
							}
							mSpecialRun = true;
						}
					}
					else if ( !mSpecialRun && node.AsString().ToLower().Contains( "xp" ) && !node.AsString().ToLower().Contains( "rp" ) )
					{
						Task currentTask = TaskController.Instance.currentTask;
						if( currentTask.AwardXp == 0 || RewardSequenceManager.Instance.xpRewardGiven <= 0 || RewardSequenceManager.Instance.rewardState == FreePlayModeManager.RewardState.NoXPPoints || RewardSequenceManager.Instance.rewardState == FreePlayModeManager.RewardState.NoXPPointsAndBillboard )
						{
							if( currentTask.AwardRP > 0 || RewardSequenceManager.Instance.rpRewardGiven > 0 )
							{
								if ( node.hasChildren )
								{
									foreach ( TreeNode n in node.children )
									{
										RewardSequenceManager.Instance.rewardVariables.Add( n.tag, n.AsString() );
									}
								}
								mSpecialRun = true;
							}
						}
					}
					else if ( !mSpecialRun && !node.AsString().ToLower().Contains( "xp" ) && node.AsString().ToLower().Contains( "rp" ) )
					{
						Task currentTask = TaskController.Instance.currentTask;
						// XP counts as present when the task awards some or some was given; the
						// reward state is not checked here.
						if( currentTask.AwardXp > 0 || RewardSequenceManager.Instance.xpRewardGiven > 0 )
						{
							if( currentTask.AwardRP == 0 || RewardSequenceManager.Instance.rpRewardGiven <= 0 )
							{
								if ( node.hasChildren )
								{
									foreach ( TreeNode n in node.children )
									{
										RewardSequenceManager.Instance.rewardVariables.Add( n.tag, n.AsString() );
									}
								}
								mSpecialRun = true;
							}
						}
					}
					else if ( !mSpecialRun && node.AsString().Equals( string.Empty ) )
					{
						Task currentTask = TaskController.Instance.currentTask;
						if( currentTask.AwardXp > 0 || RewardSequenceManager.Instance.xpRewardGiven > 0 )
						{
							if( currentTask.AwardRP > 0 || RewardSequenceManager.Instance.rpRewardGiven > 0 )
							{
								if ( node.hasChildren )
								{
									foreach ( TreeNode n in node.children )
									{
										RewardSequenceManager.Instance.rewardVariables.Add( n.tag, n.AsString() );
									}
								}
								mSpecialRun = true;
							}
						}
					}
				}
				
			}
		}
	}

	public override void Begin()
	{
		// All the work happens in the constructor, so the step ends at once and finishes the queue
		// when it is last.
		End();
		
		if ( mLastInQueue )
			Finished();
	}
}
