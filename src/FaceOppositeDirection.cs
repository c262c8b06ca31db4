using UnityEngine;

/// <summary>
/// Turns the avatar model around (to face the camera, e.g. after landing); with destroyOnAnyKey
/// the first key press turns it back and removes this component.
/// </summary>
public class FaceOppositeDirection : MonoBehaviour
{
	public bool destroyOnAnyKey = false;

	private Quaternion mOriginalRotation;

	void Start()
	{
		mOriginalRotation = transform.localRotation;
		transform.localRotation = mOriginalRotation * Quaternion.Euler(0f, 180f, 0f);
	}

	void Update()
	{
		if (destroyOnAnyKey && Input.anyKeyDown)
		{
			Destroy(this);
		}
	}

	void OnDestroy()
	{
		transform.localRotation = mOriginalRotation;
	}
}
