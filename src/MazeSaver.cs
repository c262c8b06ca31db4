/*
 * Queues a maze save and, when restartEdit is set, a second command that restarts editing. The
 * constructor only stores its arguments, and StartLoadQueue builds the queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class MazeSaver : BaseLoadScript
{
	private const string mQueueName = "MazeSaverQueue";
	
	public MazeSaver (GSFPlayerMaze playerMaze, List<GSFOID> used, List<GSFOID> returned, bool restartEdit)
	{
		mLoadQueue = new LoadQueue(mQueueName);
		mPlayerMaze = playerMaze;
		mUsed = used;
		mReturned = returned;
		mRestartEdit = restartEdit;
	}

	/// <summary>
	/// The true argument always goes to whichever command is added last.
	/// </summary>
	public override void StartLoadQueue ()
	{
		if (mRestartEdit)
		{
			AddCommand(new SaveMazeCommand(mPlayerMaze, mUsed, mReturned));
			AddCommand(new LoadStartEditMazeCommand(), true);
		}
		else
		{
			AddCommand(new SaveMazeCommand(mPlayerMaze, mUsed, mReturned), true);
		}
	}

	GSFPlayerMaze mPlayerMaze;
	List<GSFOID> mUsed;
	List<GSFOID> mReturned;
	bool mRestartEdit = false;
}
