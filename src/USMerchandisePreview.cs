using UnityEngine;

/// <summary>
/// This class displays an item in 3d in its preview window
/// </summary>
public class USMerchandisePreview : USShopUIScript
{	
	public USMerchandisePreview()
	{
	}

	public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		base.OnMouseButton(key, pos, isDown);
	}
	
	/// <summary>
	/// Drag rotation goes to the shop root and not to this widget.
	/// </summary>
	public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
	{
		base.OnMouseMove(pos, delta, dragging);
		
		if (dragging && rootScript != null)
		{
			rootScript.RotatePreviewObject(delta.x);
		}
	}
}
