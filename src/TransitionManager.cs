using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the named transition queues (zone travel, home, builder, mini-games, rewards) through
/// LoadQueue, one command after another, and tells whether one of a kind is still running.
/// </summary>
public class TransitionManager
{
	public static readonly TransitionManager Instance	= new TransitionManager();

	private List<LoadQueue> mQueues						= new List<LoadQueue>();

	public TransitionManager()
	{
	}

	/// <summary>
	/// Starts the commands in order as one queue; the queue is dropped when its last command ends
	/// or one fails.
	/// </summary>
	public void ProcessQueue(List<QueueableObject> commands, string queueName)
	{
		if (commands == null || commands.Count == 0)
		{
			return;
		}
		LoadQueue queue = new LoadQueue(queueName);
		queue.mCallback = OnQueueFinished;
		mQueues.Add(queue);
		for (int i = 0; i < commands.Count; ++i)
		{
			queue.AddLoadCommand(commands[i], i == commands.Count - 1);
		}
	}

	/// <summary>
	/// True while a queue whose name contains the given name has commands left.
	/// </summary>
	public bool QueueActive(string queueName)
	{
		foreach (LoadQueue queue in mQueues)
		{
			if (queue.queueName.Contains(queueName) && queue.activeCommands > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Cancels every running queue.
	/// </summary>
	public void CleanUp()
	{
		List<LoadQueue> queues = new List<LoadQueue>(mQueues);
		mQueues.Clear();
		foreach (LoadQueue queue in queues)
		{
			queue.mCallback = null;
			queue.CancelQueue();
		}
	}

	private void OnQueueFinished(LoadQueue queue, bool wasCancelled, object param)
	{
		mQueues.Remove(queue);
	}
}
