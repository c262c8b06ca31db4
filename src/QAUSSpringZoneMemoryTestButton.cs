///
/// \file	QAUSSpringZoneMemoryTestButton.cs
/// \date	04/13/2011
/// \brief	Defines the behavior of a memory walk to spring zone button.
///
using System;
using UnityEngine;

/// \class	QAUSSpringZoneMemoryTestButton
/// \date	04/13/2011
/// \brief	Updates the state and text of the Spring Zone memory walk button.
[AddComponentMenu("USXMLUI/Buttons/QA US Spring Zone Memory Walk Button")]
public class QAUSSpringZoneMemoryTestButton : UIScript
{
	/// \brief	The owning button for this script.
	private	UIButton	mOwner;

	/// \brief	Whether the button is to be pressed (can't be pressed in scene setup).
	private static bool	mPressed = false;
	/// \brief	Whether the button is to be pressed (can't be pressed in scene setup).
	public static bool	pressed
	{
		// Static, so the flag is shared by every instance and survives frame rebuilds.
		get {return mPressed;}
		set {mPressed = value;}
	}

	/// \brief	Cache a reference to the owning button.
	public override void	OnInit()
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

	/// \brief	Update the enabled state and text of the button depening on variables.
	/// \param	dimensionsChanged	If the window dimensions have changed.
	public override void	OnUpdate(bool dimensionsChanged)
	{
		if (mOwner != null)
		{
			QARecorderTool recorder = QARecorderTool.Instance;
			QATravelZones travel = QATravelZones.Instance;
			// Travel takes priority over playback when choosing the disabled label.
			if (travel.isTravelling)
			{
				mOwner.SetState(UIButton.State.Enabled, false);
				mOwner.text = "Travelling between Zones...";
			}
			else if (recorder.isPlayback)
			{
				mOwner.SetState(UIButton.State.Enabled, false);
				mOwner.text = "Memory Walk in Progress...";
			}
			else
			{
				// The walk can start only when logged in and not already in a zone.
				mOwner.SetState(	UIButton.State.Enabled,
									GameSettings.isLoggedIn
									&& ZoneManager.Instance.currentZone == null);
				mOwner.text = "Spring Zone Memory Walk";
			}

			// Text colour follows the enabled state, so it must be set after SetState.
			mOwner.textColor = (mOwner.GetState(UIButton.State.Enabled) ? Color.white : Color.grey);
		}
	}
}
