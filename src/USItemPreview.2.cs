using UnityEngine;

/// <summary>
/// The preparation step OnItemLoaded runs on the item and on the avatar before framing them.
/// </summary>
public partial class USItemPreview
{
	/// <summary>
	/// Moves the object and all its children, inactive ones too, onto the Hidden layer that the
	/// preview camera and light cull for, and returns the world bounds of its renderers. The
	/// bounds start at the object's own position, so an object without renderers gives a point.
	/// </summary>
	private void ProcessItemForDisplay(GameObject item, out Vector3 min, out Vector3 max)
	{
		foreach (Transform child in item.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = RaycastLayer.Hidden;
		}

		Bounds bounds = new Bounds(item.transform.position, Vector3.zero);
		foreach (Renderer r in item.GetComponentsInChildren<Renderer>(true))
		{
			bounds.Encapsulate(r.bounds);
		}

		min = bounds.min;
		max = bounds.max;
	}
}
