///
/// \file	QAUSSteamButton.cs
/// \date	06/03/2011
/// \brief	This file contains a scripts necessary to control the Steam button
///

using UnityEngine;


/// \class	QAUSSteamButton
/// \date	06/03/2011
/// \brief	This class handles the behavior of the Steam button.
[AddComponentMenu("USXMLUI/Buttons/QA US Steam Button")]
public class QAUSSteamButton : UIScript
{
    public override void OnInit()
    {
        // Reference to the owning button
        if (owner is UIButton)
        {
            // Without a UIButton owner the script destroys itself.
            mOwner = (UIButton)owner;
        }
        // Button doesn't exist or is in the wrong form
        else
            DestroySelf();
    }

    /// \brief	Update the text of the button depening on variables.
    /// \param	dimensionsChanged	If the window dimensions have changed.
    public override void OnUpdate(bool dimensionsChanged)
    {
        if (mOwner != null)
        {
            // The label names the action: while the host is Steam it offers to enable, otherwise
            // to disable.
            mOwner.text = (GameSettings.host != Host.steam ? "Disable Steam" : "Enable Steam");
        }
    }

    private UIButton mOwner;
}
