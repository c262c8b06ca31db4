using UnityEngine;

/// <summary>
/// Keeps the world point the player aims at (the mouse ray's hit) for the scripts that turn
/// towards it.
/// </summary>
public class PlayerAim : MonoBehaviour
{
	public static Vector3 aimed_position = Vector3.zero;

	public float maxDistance = 100f;

	void Update()
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return;
		}
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, maxDistance))
		{
			aimed_position = hit.point;
		}
		else
		{
			aimed_position = ray.origin + ray.direction * maxDistance;
		}
	}
}
