/*
 * Base class for chat handlers that holds a chat log capped at 500 entries, dropping the oldest
 * entry whenever the cap is exceeded.
 */
using System.Collections;
using UnityEngine;

public abstract class ChatBase
{
	private const int maxChatEntries = 500;
	
	public bool usingChat = false;
	protected ArrayList mChatLog = new ArrayList();

	public ArrayList chatLog { get {return mChatLog;} }

	public virtual void HandleInput(KeyCode key)
	{	
	}

	public void AddChatEntry(ChatEntry entry)
	{
		mChatLog.Add(entry);
		
		// The 501st Add removes index 0, so Count settles at 500.
		if (mChatLog.Count > maxChatEntries)
		{
			mChatLog.RemoveAt(0);
		}
	}
}
