using UnityEngine;

/// <summary>
/// Readies a model for the preview camera: moves it onto the Hidden layer the camera and light
/// cull to, and gives the world-space bounds of its renderers for the framing.
/// </summary>
public partial class USItemPreview
{
	private void ProcessItemForDisplay(GameObject model, out Vector3 min, out Vector3 max)
	{
		// With no renderer the bounds shrink to the model's position.
		Bounds bounds = new Bounds(model.transform.position, Vector3.zero);
		bool first = true;

		foreach (Transform child in model.GetComponentsInChildren<Transform>())
		{
			child.gameObject.layer = RaycastLayer.Hidden;
		}

		foreach (Renderer renderer in model.GetComponentsInChildren<Renderer>())
		{
			if (first)
			{
				bounds = renderer.bounds;
				first = false;
			}
			else
			{
				bounds.Encapsulate(renderer.bounds);
			}
		}

		min = bounds.min;
		max = bounds.max;
	}
}
