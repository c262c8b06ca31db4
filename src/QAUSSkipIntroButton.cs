///
/// \file	QAUSSkipIntroButton.cs
/// \date	05/19/2011
/// \brief	Defines the behavior of the skip intro button.
///
using UnityEngine;

/// \class	QAUSSkipIntroButton
/// \date	05/19/2011
/// \brief	Updates a button to reflect whether intro is being skipped.
[AddComponentMenu("USXMLUI/Buttons/QA US Skip Intro Button")]
public class QAUSSkipIntroButton : UIScript
{
	/// \brief	The owning button for this script.
	private	UIButton	mOwner;

	/// \brief	Cache a reference to the owning button.
	public override void	OnInit()
	{
		// Reference to the owning button
		if (owner is UIButton)
		{
			// Without a UIButton owner the script destroys itself, so mOwner is null afterwards
			// and OnUpdate skips its work.
			mOwner = (UIButton)owner;
		}
		// Button doesn't exist or is in the wrong form
		else
			DestroySelf();
	}

	/// \brief	Update the text of the button depening on whether intro is being skipped.
	/// \param	dimensionsChanged	If the window dimensions have changed.
	public override void	OnUpdate(bool dimensionsChanged)
	{
		if (mOwner != null)
		{
			// The label names the action a click would take, the opposite of the current skipIntro
			// setting.
			mOwner.text = (Debugger.Instance.skipIntro ? "Enable Intro" : "Disable Intro");
		}
	}
}
