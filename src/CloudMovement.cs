using UnityEngine;

/// <summary>
/// Turns the sky's cloud layer slowly around the vertical axis.
/// </summary>
public class CloudMovement : MonoBehaviour
{
	/// <summary>
	/// Degrees per second.
	/// </summary>
	public float speed = 0.5f;

	void Update()
	{
		transform.Rotate(0f, speed * Time.deltaTime, 0f);
	}
}
