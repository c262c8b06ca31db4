/*
 * Holds one chat message: its sender, privacy, creation time and a component list that starts as
 * the raw message. It also carries a read flag, which can only become true through SetAsRead.
 */
using System; 
using System.Collections; 
using UnityEngine;

public class ChatEntry
{	
	GSFOID mSenderID;
	public string rawMessage = String.Empty;
	ChatPrivacy mPrivacy = ChatPrivacy.NONE;
	DateTime mTimeStamp;
	ArrayList mComponents;
	bool mRead = false;

	
	public ChatEntry( GSFOID senderID, string message, ChatPrivacy privacy )
	{
		mSenderID = senderID;
		rawMessage = message;
		mPrivacy = privacy;
		mComponents = new ArrayList();
		// DateTime.Now records local time, not UTC.
		mTimeStamp = DateTime.Now;
		mRead = false;

		// The component list starts with the whole raw message as its single entry.
		mComponents.Add(rawMessage);
	
	}

	public bool read
	{
		get	{ return mRead; }
		private set	{ mRead = value; }
	}

	public GSFOID SenderID
	{
		get	{ return mSenderID;	}
	}
	
	public DateTime TimeStamp
	{
		get	{ return mTimeStamp; }
	}
	
	public ArrayList Components
	{
		get	{ return mComponents; }
	}
	
	public ChatPrivacy Privacy
	{
		get	{ return mPrivacy; }
	}

	public void SetAsRead()
	{
		mRead = true;
	}
}
