using UnityEngine;

/// <summary>
/// Queue step that puts the player at a given position and rotation (after a zone transition).
/// </summary>
public class TeleportToTransform : QueueableObject
{
	private Vector3 mPosition;
	private Quaternion mRotation;

	public TeleportToTransform(Vector3 position, Quaternion rotation)
	{
		mPosition = position;
		mRotation = rotation;
	}

	public override void Begin()
	{
		if (PlayerController.Instance != null)
		{
			PlayerController.Instance.position = mPosition;
			PlayerController.Instance.rotation = mRotation;
		}
		End();
	}
}
