using UnityEngine;

/// <summary>
/// Put on the Marbles camera to follow a target from behind and above, easing height and turn.
/// </summary>
public class MarblesSmoothFollowCamera : MarblesScript
{
	public Transform target;
	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	public void LateUpdate()
	{
		if (target == null)
		{
			return;
		}

		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;

		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		Vector3 position = target.position - currentRotation * Vector3.forward * distance;
		position.y = currentHeight;
		transform.position = position;
		transform.LookAt(target);
	}
}
