using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// Runs queued commands one at a time; the head stays in the queue while it runs and is removed
/// only when its completion event arrives.
/// </summary>
public class LoadQueue
{
	/// <summary>
	/// wasCancelled is true from CancelQueue and false when the command flagged lastInQueue
	/// completes.
	/// </summary>
	public delegate void OnQueueFinished(LoadQueue queue, bool wasCancelled, System.Object param);

	/// <summary>
	/// Per-queue event names are these strings with the queue name appended, so two queues with the
	/// same name share completions.
	/// </summary>
	public static string CommandEvent = "CommandEvent";
	public static string CommandFailedEvent = "CommandFailedEvent";

	// Our queue of load commands
	Queue<QueueableObject> mCommandQueue = new Queue<QueueableObject>();

	/// <summary>
	/// Zero or less means no command has started yet, so the first timing sample reports zero
	/// elapsed time.
	/// </summary>
	private float mPrevTime;
	
	public string queueName
	{
		get
		{
			return mQueueName;
		}
	}
	
	public int activeCommands
	{
		get 
		{
			return mCommandQueue.Count;	
		}
	}
	
	public QueueableObject currentItem
	{
		get
		{
			if(mCommandQueue.Count > 0)
				return mCommandQueue.Peek();
			
			return null;
		}	
	}

	/// <summary>
	/// Frames counted since InvokeNext subscribed to FrameUpdate; reset to zero once the command
	/// begins.
	/// </summary>
	private int frames = 0;

	// Queue member data
	public OnQueueFinished mCallback;
	public object mCallbackParam;
	private QueueableObject mPrevCommand = null;
	private QueueableObject mCommand = null;
	private string mQueueName = "";
	private bool mQueuePaused = false;
	
	/// <summary>
	/// Static, so the total is shared by all queues; loaders reset it at the start of each load.
	/// </summary>
	public static float timeTotal;

	// Initialize the queue, but don't dispatch
	public LoadQueue(string queueName)
	{
		mQueueName = queueName;
		mQueuePaused = false;
		
		// Raised while a queue is alive and dropped back to BelowNormal when the queue finishes or
		// is cancelled.
		Application.backgroundLoadingPriority = ThreadPriority.Normal;
		
		// Add callback for command completions
		NotificationService<QueueableObject>.AddListener(CommandEvent + mQueueName, HandleLoadEvent);
		NotificationService<QueueableObject>.AddListener(CommandFailedEvent + mQueueName, HandleFailedEvent);	
	}

	// Add a new command. It won't be invoked until the previous finishes
	// unless it's the first one in the queue.
	// The lastInQueue flag will be inspected by the loader on completion of this
	// load command to see if the queue should be considered finished, and call
	// the mCallback passed as the second parameter
	public void AddLoadCommand(QueueableObject command, bool lastInQueue)
	{
		// Set before enqueueing, because the enqueue may begin the command immediately.
		command.lastInQueue = lastInQueue;
		AddLoadCommand(command);
	}
	
	// Add a new command. It won't be invoked until the previous finishes
	// unless it's the first one in the queue.
	public void AddLoadCommand(QueueableObject command)
	{
		mCommandQueue.Enqueue(command);
		command.queueName = mQueueName;
		command.parent = this;

		// If this one is the next one, begin invoking
		if (mCommandQueue.Count == 1 && !mQueuePaused)
		{
			// Only the first item starts the chain; later items are started by HandleLoadEvent
			// after the previous one completes.
			InvokeNext();
		}
	}

	/// <summary>
	/// Removes listeners before clearing, so late completion events from the running command are
	/// ignored; the callback then receives wasCancelled true.
	/// </summary>
	public void CancelQueue()
	{
		// Remove all queue callbacks
		NotificationService<QueueableObject>.RemoveListener(CommandEvent + mQueueName, HandleLoadEvent);
		NotificationService<QueueableObject>.RemoveListener(CommandFailedEvent + mQueueName, HandleFailedEvent);
		
		// Drop any pending delayed begin
		NotificationService<float>.RemoveListener("FrameUpdate",TempUpdate);
		frames = 0;
		
		// Clear the queue
		mCommandQueue.Clear();

		Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
		
		// Invoke the callback if we have one
		if (mCallback != null)
			mCallback(this, true, mCallbackParam);
	}

	/// <summary>
	/// Adds listeners under the new name without removing the old ones, so call this only once the
	/// old listeners are gone, for example after cancellation.
	/// </summary>
	public void RenameQueue(string queueName)
	{
		mQueueName = queueName;
		
		// Add callback for command completions
		NotificationService<QueueableObject>.AddListener(CommandEvent + mQueueName, HandleLoadEvent);
		NotificationService<QueueableObject>.AddListener(CommandFailedEvent + mQueueName, HandleFailedEvent);	
	}
	
	/// <summary>
	/// Unpausing restarts the current head, which may begin it again if it had already started.
	/// </summary>
	public void PauseQueue(bool paused)
	{
		mQueuePaused = paused;

		if(!paused)
			InvokeNext();
	}
	
	// Invoke the next command in the queue
	private void InvokeNext()
	{
		// The head is only peeked here; dequeuing happens on completion, which keeps
		// activeCommands and currentItem pointing at the running command.
		if (mCommandQueue.Count != 0 && !mQueuePaused)
		{
			// Get the first command in the queue
			mPrevCommand = mCommand;
			mCommand = mCommandQueue.Peek();
			
			// Timing logs only for queues whose name contains "Loader"; each sample measures the
			// previous command.
			if(mQueueName.Contains("Loader"))
			{
				float elapseTime;
				
				if(mPrevTime <= 0 )
					elapseTime = 0;
				else
					elapseTime = Time.time - mPrevTime;
				
				mPrevTime = Time.time;
				
				timeTotal += elapseTime;
				
				if(mPrevCommand != null)
                {
					Debugger.LogComment("-->Time: "+ elapseTime + "   Total : " + timeTotal + "  " + mQueueName + "+" + mPrevCommand.GetType(), Color.green);
                }
			}
			
			// Begin is delayed by two frame updates, giving Unity time to process work from the
			// previous step.
			NotificationService<float>.AddListener("FrameUpdate",TempUpdate);
		}
		else if(mQueueName.Contains("Loader") && mCommand != null)
		{
			float elapseTime = Time.time - mPrevTime;
			
			timeTotal += elapseTime;
			
			Debugger.LogComment("-->Time: "+ elapseTime + "   Total : " + timeTotal + "  " + mQueueName + "+" + mCommand.GetType(), Color.green);
		}
	}

	private void TempUpdate(float time)
	{
		frames++;

		if(frames >= 2)
		{
			NotificationService<float>.RemoveListener("FrameUpdate",TempUpdate);

			Debugger.LogComment("\t\t" +  mQueueName + "+" + mCommand.GetType()  + " start",Color.green);

			mCommand.Begin();

			frames = 0;
		}
	}
	
	#region CookBook event handlers
	/// <summary>
	/// The command argument is ignored; completion always applies to mCommand, the current head.
	/// </summary>
	private void HandleLoadEvent(QueueableObject command)
	{
		// The finished callback fires before the dequeue below, so the last command is still
		// counted in activeCommands inside the callback.
		if (mCommand != null && mCommand.lastInQueue)
		{
			Debugger.LogComment("--> Found the last one in " + mQueueName);
		
			// We're all done. Remove the callbacks
			NotificationService<QueueableObject>.RemoveListener(CommandEvent + mQueueName, HandleLoadEvent);
			NotificationService<QueueableObject>.RemoveListener(CommandFailedEvent + mQueueName, HandleFailedEvent);
		
			Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
			
			// Invoke callback if we have one
			if (mCallback != null)
				mCallback(this, false, mCallbackParam);
		}
		else if (mCommand == null)
		{
			Debugger.LogError("LoadQueue - HandleLoadEvent - mCommand is null!");
			// Remove the callbacks
			NotificationService<QueueableObject>.RemoveListener(CommandEvent + mQueueName, HandleLoadEvent);
			NotificationService<QueueableObject>.RemoveListener(CommandFailedEvent + mQueueName, HandleFailedEvent);
		}
		
		// For the last command this still dequeues it, and InvokeNext then finds the queue empty
		// and logs the final timing.
		if(mCommandQueue.Count > 0)
		{
			// Remove the previous event
			mCommandQueue.Dequeue();
			if(!mQueuePaused)
				InvokeNext();
		}
	}
	
	/// <summary>
	/// Any failure cancels the whole queue, so the callback receives wasCancelled true.
	/// </summary>
	private void HandleFailedEvent(QueueableObject command)
	{
		CancelQueue();
	}
	#endregion
}
