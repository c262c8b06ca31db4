using UnityEngine;

/// \class	QAUSStartMiniGame
/// \date	01/07/2012
/// \brief	Script for testbed tool that lets player point to a minigame to start it.
[AddComponentMenu("USXMLUI/Buttons/QA US Start Mini Game")]
public class QAUSStartMiniGame : USFrameAwareScript
{
	/// \brief	The name of the mini game to start.
	private string	mGameName;
	
	public string	gameName
	{
		get {return mGameName;}
		set {mGameName = value;}
	}
	
	/// \brief	Start the associated mini game when owning button is clicked.
	/// \param	key		Which mouse button was clicked.
	/// \param	pos 	The position where the mouse was clicked.
	public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
		// Without a game name the click is ignored and the frame stays open.
		if (mGameName != null)
		{		
			// Load the minigame
			MiniGameManager.Instance.Load(true, mGameName, false);
			
			// Prepare for minigame start
			NotificationService<string>.Notify("MiniGameLogicTransition", "mgPreMiniGameStart");
			
			// Tell QA controls to go bye-bye
			parentFrame.DestroySelf();
		}
    }
}
