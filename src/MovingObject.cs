using UnityEngine;

/// <summary>
/// Moves along direction at speed; a ChangeDirection trigger under it turns it back.
/// </summary>
public class MovingObject : MonoBehaviour
{
	public Vector3 direction = Vector3.forward;
	public float speed = 1.0f;

	void Update()
	{
		transform.position += direction.normalized * speed * Time.deltaTime;
	}

	public void ReverseDirection()
	{
		direction = -direction;
	}
}
