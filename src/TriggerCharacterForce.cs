using UnityEngine;

/// <summary>
/// Trigger volume that pushes the player with mForce turned by this object's rotation
/// (mRotatedForce, worked out by SetForce) on every physics step the player stays inside.
/// </summary>
[AddComponentMenu("Scripts/Misc/Trigger Character Force")]
public class TriggerCharacterForce : MonoBehaviour
{
	public Vector3 mForce = Vector3.zero;

	protected Vector3 mRotatedForce = Vector3.zero;

	protected virtual void SetForce()
	{
		mRotatedForce = gameObject.transform.rotation * mForce;
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		if (IsPlayer(other))
		{
			SetForce();
		}
	}

	protected virtual void OnTriggerStay(Collider other)
	{
		if (IsPlayer(other))
		{
			Rigidbody body = other.gameObject.GetComponent<Rigidbody>();
			if (body != null)
			{
				body.AddForce(mRotatedForce);
			}
		}
	}

	private bool IsPlayer(Collider other)
	{
		return PlayerController.Instance != null && other.gameObject == PlayerController.Instance.gameObject;
	}
}
