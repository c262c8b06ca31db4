using UnityEngine;

public class BlockJump : MonoBehaviour
{
	private float mSavedJumpConstant;
	private bool mBlocked;

	private void OnTriggerStay(Collider other)
	{
		if (PlayerController.Instance == null)
		{
			return;
		}

		// The flag stops a second stay event from saving the already zeroed jump force over the
		// real one.
		if (!mBlocked && other == PlayerController.Instance.GetComponent<Collider>())
		{
			BlockPlayerJump(true);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (PlayerController.Instance == null)
		{
			return;
		}
	
		if (other == PlayerController.Instance.GetComponent<Collider>())	
		{
			BlockPlayerJump(false);
		}
	}

	private void BlockPlayerJump(bool block)
	{
		if (block)
		{
			this.mSavedJumpConstant = PlayerController.Instance.jumpForceConstant;
			PlayerController.Instance.jumpForceConstant = 0;
			this.mBlocked = true;
		}
		else
		{
			// Exit restores only when a block happened, so the value written back is the one
			// saved by that block.
			if (this.mBlocked)
			{
				PlayerController.Instance.jumpForceConstant = this.mSavedJumpConstant;
			}
			this.mBlocked = false;
		}
	}
}
