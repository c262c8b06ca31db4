/*
 * Overrides JumpGameCamera settings while an avatar-layer collider is inside this trigger. On
 * entry, each configured setting replaces the camera's value, and the old value is stashed. On
 * exit, only the stashed values are written back and the stash is cleared. A setting counts as
 * configured when the target is assigned, a vector is non-zero or the rotation speed is positive.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Camera/Change Jump Game Controller Settings")]
public class ChangeJumpGameCameraSettingsTrigger : MonoBehaviour
{
	public Transform newTarget;
	public Vector3 newOffset;
	public Vector3 newTranslationSpeed;
	public float newRotationSpeed;
	
	private Transform	previousTarget;
	private Vector3		previousOffset;
	private Vector3		previousTranslationSpeed;
	private float		previousRotationSpeed;

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == RaycastLayer.Avatar)
		{
			JumpGameCamera jumpGameCamera = JumpGameCamera.Instance;
			if (!jumpGameCamera)
				return;
			
			if (newTarget)
			{
				previousTarget = jumpGameCamera.target;
				jumpGameCamera.target = newTarget;
			}					
			
			// Zero doubles as "leave unchanged", so this trigger can never apply a zero offset.
			if (newOffset != Vector3.zero)
			{
				previousOffset = jumpGameCamera.offset;
				jumpGameCamera.offset = newOffset;
			}
			
			if (newTranslationSpeed != Vector3.zero)
			{
				previousTranslationSpeed = jumpGameCamera.translationSpeed;
				jumpGameCamera.translationSpeed = newTranslationSpeed;
			}
			
			if (newRotationSpeed > 0)
			{
				previousRotationSpeed = jumpGameCamera.rotationSpeed;
				jumpGameCamera.rotationSpeed = newRotationSpeed;
			}
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		if (col.gameObject.layer == RaycastLayer.Avatar)
		{
			JumpGameCamera jumpGameCamera = JumpGameCamera.Instance;
			if (!jumpGameCamera)
				return;
			
			if (previousTarget)
			{
				jumpGameCamera.target = previousTarget;
				// Clearing the stash stops a later exit without a matching entry from writing back
				// old values.
				previousTarget = null;
			}
			
			if (previousOffset != Vector3.zero)
			{
				jumpGameCamera.offset = previousOffset;
				previousOffset = Vector3.zero;
			}
			
			if (previousTranslationSpeed != Vector3.zero)
			{
				jumpGameCamera.translationSpeed = previousTranslationSpeed;
				previousTranslationSpeed = Vector3.zero;
			}
			
			if (previousRotationSpeed > 0)
			{
				jumpGameCamera.rotationSpeed = previousRotationSpeed;
				previousRotationSpeed = 0;
			}
		}
	}
}
