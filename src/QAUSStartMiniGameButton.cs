using UnityEngine;

/// \class	QAUSStartMiniGameButton
/// \date	01/07/2012
/// \brief	Script for testbed tool button that lets player point to a minigame to start it.
[AddComponentMenu("USXMLUI/Buttons/QA US Start Mini Game Button")]
public class QAUSStartMiniGameButton : UIScript
{
	/// \brief	The owning button for this script.
	private	UIButton	mOwner;
	
	/// <summary>
	/// Without a UIButton owner the script destroys itself.
	/// </summary>
	public override void OnInit()
	{
		// Reference to the owning button
		if (owner is UIButton)
		{
			mOwner = (UIButton)owner;
		}
		// Button doesn't exist or is in the wrong form
		else
			DestroySelf();
	}
	
	/// \brief	Update the state and text of the button.
	/// \param	dimensionsChanged	If the window dimensions have changed.
	public override void OnUpdate(bool dimensionsChanged)
    {
        if (mOwner != null)
        {
			// The button is always disabled here, so its text is always grey.
			mOwner.SetState(UIButton.State.Enabled, false);
			mOwner.text = "Start Mini Game";
			mOwner.textColor = (mOwner.GetState(UIButton.State.Enabled) ? Color.white : Color.grey);
        }
    }
}
