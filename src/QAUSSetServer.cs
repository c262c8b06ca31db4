///
/// \file	QAUSSetServer.cs
/// \date	01/31/2011
/// \brief	Defines the behavior of clicking on an associated button to update the value of the server
/// 		for the game directory.
///
using UnityEngine;


/// \class  QAUSSetServer
/// \date	01/31/2011
/// \brief	Sets the server the game connects to.
[AddComponentMenu("USXMLUI/Buttons/QA US Set Server")]
public class QAUSSetServer : UIScript
{
	/// \brief	The ip address of the server that this button should trigger to connect to.
	private				string				mServerIP;
	
	/// \property	serverIP
	/// \brief		Getter/Setter for the server IP address
	public				string				serverIP
	{
		get {return mServerIP;}
		set {mServerIP = value;}
	}
	
	/// \fn		OnMouseClick(KeyCode key, Vector2 pos)
	/// \brief	Switches to the server associated with this script.
	public	override void					OnMouseClick(KeyCode key, Vector2 pos)
	{
		// Clicking the already selected server, or a button with no address, does nothing.
		if(mServerIP != null && GameSettings.serverIP != mServerIP)
		{			
			// Cached site content belongs to the old server, so it is cleared before the address
			// changes.
			SiteContentFactory.Instance.Clear();

			GameSettings.serverIP = mServerIP;
			
			// update the testbed to show the newly selected server
			EventReceiver.TriggerEvent("SelectedServerText", mServerIP);
			// Persisting the address lets the choice survive a restart.
			PlayerPrefs.SetString("ServerIP", mServerIP);
		}
	}
}
