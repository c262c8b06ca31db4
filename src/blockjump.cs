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
			// Exit restores even when no block happened, writing back whatever was saved last,
			// which starts as zero.
			PlayerController.Instance.jumpForceConstant = this.mSavedJumpConstant;
			this.mBlocked = false;
		}
	}
}
