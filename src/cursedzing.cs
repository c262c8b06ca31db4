using UnityEngine;
using System;

public class CursedZing : MonoBehaviour
{
	public float curseTime = 8;
	public float walkInterval = 2;

	private Timer mTimer;
	private Timer mWalkTimer;
	private bool mForceRestorePlayerControls;

	private void Start()
	{
		if (PlayerController.Instance == null)
		{
			Debugger.LogWarning("Player Controller was null!");
			// Destroy only takes effect at the end of the frame, so return at once to keep the lines
			// below from running with no player.
			Destroy(this);
			return;
		}

		PlayerController.IsUIPaused = true;
		PlayerController.ignoreInput = true;

		this.mTimer = new Timer((int)(this.curseTime * 1000));
		BeginNewWalk();
	}

	private void Update()
	{
		if (this.mTimer == null || mWalkTimer == null)
		{
			return;
		}

		// A restore request from outside ends the curse early through the same path as the timer
		// running out.
		if (this.mTimer.Elapsed || this.mForceRestorePlayerControls)
		{
			PlayerController.IsUIPaused = false;
			PlayerController.ignoreInput = false;
			// Input and UI pause are unlocked before the camera reset and the component removal.
			UncurseAbility.UncurseSelf(true);
			PlayerControllerCamera camera = CameraController.Instance.activeCamera.GetComponent<PlayerControllerCamera>();
			if (camera != null)
			{
				camera.ResetCamera();
			}
			RestorePlayerControls();
			Destroy(this);
		}
		else if (this.mWalkTimer.Elapsed)
		{
			this.BeginNewWalk();
		}
	}

	private void BeginNewWalk()
	{
		if (PlayerController.Instance != null)
		{
			// Each walk turns the player to a random heading and forces forward movement, so the
			// player wanders until the next interval.
			PlayerController.Instance.transform.rotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f);
			PlayerController.Instance.cursedForwardMovement = true;
			this.mWalkTimer = new Timer((int)(this.walkInterval * 1000));
		}
	}

	public void RestorePlayerControls()
	{
		if (PlayerController.Instance != null)
		{
			PlayerController.Instance.cursedForwardMovement = false;
			this.mForceRestorePlayerControls = true;
		}
	}
}
