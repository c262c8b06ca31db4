using UnityEngine;

// this script is used on a frame to send the players registration data
public class USRegister : UIScript
{
	/// <summary>
	/// Registration is sent as soon as the frame holding this script initialises.
	/// </summary>
	public override void OnInit()
	{
		RegistrationManager.Instance.RegisterPlayer();
	}
}
