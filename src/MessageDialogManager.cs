using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*****************************
 * MessageDialogManager
 * 
 * Manages the MessageDialog objects displayed in the game.  This class is meant to provide
 * abstraction for the display of MessageDialogs and keep track of their order.  MessageDialogs
 * added to the queue are left in the queue until OnMessageClose() is called.
 * 
 * OnMessageClose() should generally be called ONLY from a message dialog's close delegate,
 * if ever.
 * 
 * MessageDialogManager.Instance.GetCurrentMessage() to get a reference to the message
 * dialog currently being displayed.  Make sure to check for null!
*****************************/

public class MessageDialogManager : MonoBehaviour {

	private static MessageDialogManager mInstance;
	private Queue<MessageDialog> mMessageQueue = new Queue<MessageDialog>();
	private Queue<MessageDialog> mTimedMessageQueue = new Queue<MessageDialog>();
	public bool suppressMessages = false;

	public enum MessageType
	{
		Confirmation,
		Error,
		Info,
		Option,
		Warning,
		TimedWarning
	};

	public static MessageDialogManager Instance
	{
		get
		{
		    return mInstance;
		}
	}

	public int queueSize
	{
		get
		{
			return mMessageQueue.Count;
		}
	}
	
	void Awake ()
	{
		// A second manager logs a warning and destroys the older component, so the newest one
		// always becomes the instance.
		if ( mInstance != null)
		{
			Debug.LogWarning("Another instance of the MessageDialogManager is already present!");
			DestroyImmediate(mInstance);
		}
		
		mInstance = this;
	}
	
	/*
	 * OnDestroy ()
	 * 
	 * Called when the object is destroyed.
	*/
	void OnDestroy()
	{
		// Only clear the static reference if it still points at this object, so a replaced
		// manager's destruction does not null the newer one.
		if (mInstance == this)
		     mInstance = null;
	}
	
	/*
	 * OnDisable ()
	 * 
	 * Called when the object is disabled (maybe not from destroyed).
	*/
	void OnDisable()
	{
	}
	
	/*
	 * OnEnable ()
	 * 
	 * Called when the object is enabled (maybe not from creation).
	*/
	void OnEnable()
	{
		
	}
	
	/*
	 * Create(MessageType type)
	 * 
	 * Creates MessageDialog objects by specifying a type only, and adds them to the queue.
	*/
	public MessageDialog Create(MessageType type)
	{
		MessageDialog message = null;

		// Error has no case here, so Create(MessageType.Error) leaves message null and
		// AddToMessageQueue ignores it.
		switch (type)
		{
			case MessageType.Confirmation:
				message = new ConfirmMessage();
				break;
			case MessageType.Info:
				message = new InfoMessage();
				break;
			case MessageType.Option:
				message = new OptionMessage();
				break;
			case MessageType.Warning:
				message = new WarningMessage();
				break;
			// This overload builds a plain WarningMessage for TimedWarning, so it goes to the
			// normal queue rather than the timed queue.
			case MessageType.TimedWarning:
				message = new WarningMessage();
				break;
		}
		
		AddToMessageQueue(message);
		
		return message;
	}
	
	/*
	 * Create(MessageType type, string title, string message)
	 * 
	 * Creates MessageDialog objects by specifying a type, and adds them to the queue.
	*/
	public MessageDialog Create(MessageType type, string title, string message)
	{
		return Create(type, title, message, false);
	}

	/*
	 * Create(MessageType type, string title, string message, bool checkSame)
	 * 
	 * Creates MessageDialog objects by specifying a type, and adds them to the queue.
	 * Optionally checks for identical messages.
	*/
	public MessageDialog Create(MessageType type, string title, string message, bool checkSame)
	{
		MessageDialog messageDialog = null;

		// Only Confirmation, Warning and TimedWarning are handled; any other type returns null and
		// nothing is queued.
		switch (type)
		{
			case MessageType.Confirmation:
			{
				messageDialog = new ConfirmMessage(title, message);
				break;
			}
			case MessageType.Warning:
			{
				messageDialog = new WarningMessage(title, message);
				break;
			}
			case MessageType.TimedWarning:
			{
				messageDialog = new TimedWarningMessage(message);
				break;
			}
		}

		AddToMessageQueue(messageDialog, checkSame);

		return messageDialog;
	}
	
	/*
	 * OnMessageClose()
	 * 
	 * To be called when a message dialog has closed.  Dequeues the current message,
	 * and displays the next one if available.  If for some reason the MessageDialog is 
	 * open without having been added to the queue first, don't remove anything and simply
	 * display the next message, if there is one.
	*/
	public void OnMessageClose()
	{
		if ( mMessageQueue.Count > 0 )
		{
			// The head of the queue is the dialog being shown, so closing always removes the front
			// entry first.
			MessageDialog currentMessage = mMessageQueue.Dequeue();
			currentMessage.OnDestroy();
		}
			
		// The next message is only displayed after the old one is dequeued, because Display is
		// never called for non-front entries.
		MessageDialog nextMessage = GetCurrentMessage();
		
		if ( nextMessage == null )
			return;
		
		nextMessage.Display();
	}

	public void OnTimedMessageClose()
	{
		if ( mTimedMessageQueue.Count > 0 )
		{
			MessageDialog currentMessage = mTimedMessageQueue.Dequeue();
			currentMessage.OnDestroy();
		}
			
		MessageDialog nextMessage = GetCurrentTimedMessage();
		
		if ( nextMessage == null )
			return;
		
		nextMessage.Display();
	}
	
	/// <summary>
	/// Only the front dialog has a window, so only it is destroyed; the rest were never displayed
	/// and are simply dropped.
	/// </summary>
	public void ClearQueue()
	{
		if (mMessageQueue.Count > 0)
		{
			MessageDialog currentMessage = mMessageQueue.Dequeue();
			currentMessage.OnDestroy();
			currentMessage.DestroyWindow();

			if (mMessageQueue.Count > 0)
			{
				mMessageQueue.Clear();
			}
		}
    }

	public void ClearTimedQueue()
	{
		if (mTimedMessageQueue.Count > 0)
		{
			MessageDialog currentMessage = mTimedMessageQueue.Dequeue();
			currentMessage.OnDestroy();
			currentMessage.DestroyWindow();

			if (mTimedMessageQueue.Count > 0)
			{
				mTimedMessageQueue.Clear();
			}
		}
	}
	
	/*
	 * GetCurrentMessage()
	 * 
	 * Retrieves a reference to the current message being displayed.
	 * If you are sure there is one, just use GetCurrentMessage().GetMessage(), etc.
	 * If not, check if message == null first and then act accordingly.
	*/
	public MessageDialog GetCurrentMessage()
	{
		if ( mMessageQueue.Count == 0 )
			return null;
		
		return mMessageQueue.Peek();
	}

	public MessageDialog GetCurrentTimedMessage()
	{
		if ( mTimedMessageQueue.Count == 0 )
			return null;
		
		return mTimedMessageQueue.Peek();
	}

	/*
	 * AddToMessageQueue(MessageDialog msg)
	 * 
	 * Adds a MessageDialog to the internal queue.  If this is the only thing in the queue,
	 * then it automagically calls msg.Display().  Otherwise it doesn't, it waits for
	 * the message in front to close.
	*/
	private void AddToMessageQueue(MessageDialog msg)
	{
		AddToMessageQueue(msg, false);
	}

	private void AddToMessageQueue(MessageDialog msg, bool checkSame)
	{
		if (msg == null || suppressMessages)
		{
			return;
		}

		// Timed warnings use their own queue, so one can be on screen at the same time as a normal
		// dialog.
		Queue<MessageDialog> q = msg is TimedWarningMessage ? mTimedMessageQueue : mMessageQueue;

		if (checkSame)
		{
			// Messy but no way to insert to middle
			// of queue yet.
			foreach (MessageDialog m in q)
			{
				// Matching compares message text only; title and type are ignored, and only the
				// queue this message would join is searched.
				if (m.GetMessage() == msg.GetMessage())
				{
					Debug.LogWarning("Already displaying the message \"" + m.GetMessage() + "\"");
					return;
				}
			}
		}

		// Display runs before Enqueue, so an empty queue means this message becomes the front one
		// and is shown immediately.
		if (q.Count == 0)
		{
			msg.Display();
		}

		q.Enqueue(msg);
	}
}
