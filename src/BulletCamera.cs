using UnityEngine;

/// <summary>
/// Camera that chases a fired projectile: it stays distance behind the target along the target's
/// flight direction, height above it, looking at it.
/// </summary>
public class BulletCamera : MonoBehaviour
{
	public Transform target;
	public float distance = 3.0f;
	public float height = 0.5f;

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Vector3 direction = target.forward;
		Rigidbody body = target.GetComponent<Rigidbody>();
		if (body != null && body.velocity.sqrMagnitude > 0.0001f)
		{
			direction = body.velocity.normalized;
		}
		transform.position = target.position - direction * distance + Vector3.up * height;
		transform.LookAt(target);
	}
}
