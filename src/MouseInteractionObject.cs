using UnityEngine;

/// <summary>
/// Base of scene objects the player clicks (portals, doors): while enabled it listens to the mouse
/// and, when a click's ray from the main camera hits this object (or a child), hands the click to
/// OnMouseClick. OnMouseClick returns whether it used the click.
/// </summary>
public class MouseInteractionObject : MonoBehaviour
{
	public float maxClickDistance = 1000f;

	protected virtual void OnEnable()
	{
		Mouse.Instance.AddOnClick(Mouse.mouseLisntenerIndex++, HandleClick);
	}

	protected virtual void OnDisable()
	{
		Mouse.Instance.RemoveOnClick(HandleClick);
	}

	public virtual bool OnMouseClick(KeyCode key, Vector2 pos)
	{
		return false;
	}

	private bool HandleClick(KeyCode key, Vector2 pos)
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return false;
		}
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit, maxClickDistance))
		{
			return false;
		}
		Transform hitTransform = hit.collider.transform;
		if (hitTransform != transform && !hitTransform.IsChildOf(transform))
		{
			return false;
		}
		return OnMouseClick(key, pos);
	}
}
