using UnityEngine;

/// <summary>
/// Makes its widget follow the mouse while it has the focus.
/// </summary>

public class USDrag : UIScript
{
	public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		owner.region.Adjust(delta.x, delta.y, delta.x, delta.y);
		owner.SetDirty();
	}
}
