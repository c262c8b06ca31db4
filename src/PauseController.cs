/*
 * Freezes and releases the player by setting the pause flags on PlayerController and
 * MiniGameManager and making the player's Rigidbody kinematic. The player is cached in a static
 * field shared by every instance, taken from PlayerController.Instance or else
 * IntroAngleCamera.playerController; unpausing restores physics only for that cached player.
 */
using UnityEngine;

public class PauseController : MonoBehaviour
{
	private static PlayerController mPC = null;
	public void PausePlayer()
	{
		if(mPC == null)
		{
			mPC = PlayerController.Instance;
		}
		if(mPC == null)
		{
			mPC = IntroAngleCamera.playerController;
		}

		Rigidbody body = mPC != null ? mPC.gameObject.GetComponent<Rigidbody>() : null;
		PlayerController.isPaused = true;
		PlayerController.IsUIPaused = true;
		MiniGameManager.Instance.IsPaused = true;
		
		if (body != null)
		{
			if(mPC != null)
			{
				mPC.enabled = false;
			}
			// Velocities are zeroed before the body goes kinematic and sleeps, so it resumes from
			// rest.
			body.velocity = new Vector3(0,0,0);
			body.angularVelocity = new Vector3(0,0,0);
			body.useGravity = false;
			body.isKinematic = true;
			body.Sleep();
		}
	}

	public void UnpausePlayer()
	{
		if(mPC != null)
		{
			mPC.enabled = true;
			// Unpausing takes the body from the cached player.
			Rigidbody body = mPC.gameObject.GetComponent<Rigidbody>();
			if (body != null)
			{
				body.isKinematic = false;
				body.useGravity = true;
				body.WakeUp();
			}
		}
		PlayerController.isPaused = false;
		PlayerController.IsUIPaused = false;
		MiniGameManager.Instance.IsPaused = false;
	}
}
