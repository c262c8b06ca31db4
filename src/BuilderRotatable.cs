using UnityEngine;

/// <summary>
/// A builder item that turns in place: while the builder is in Rotate mode and the item is the
/// one selected, dragging with the left mouse button turns it around the vertical axis;
/// isRotating is true during the drag.
/// </summary>
public class BuilderRotatable : MonoBehaviour
{
	/// <summary>
	/// Degrees per unit of horizontal mouse movement.
	/// </summary>
	public float rotationSpeed = 5.0f;

	public bool isRotating = false;

	void Update()
	{
		bool selected = RadialMenuManager.Instance != null && RadialMenuManager.Instance.selectedObj == gameObject;
		if (selected && BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Rotate && Input.GetMouseButton(0))
		{
			isRotating = true;
			transform.Rotate(0f, -Input.GetAxis("Mouse X") * rotationSpeed, 0f);
		}
		else
		{
			isRotating = false;
		}
	}
}
