/*
 * Colors a wallpaper surface while the mouse hovers over it during a drag: green when the dragged
 * item is wallpaper, red otherwise. When an object is dropped here, it copies the dropped object's
 * material onto the surface.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inventory/WallpaperCategory")]
public class WallpaperCategory : MonoBehaviour
{
	public ItemType category = ItemType.Wallpaper;

	private GameObject previousDraggingObject;

	/// <summary>
	/// Returns the object's own renderer if it has one, else the first renderer among its children,
	/// else null.
	/// </summary>
	private Renderer wallpaperRenderer
	{
		get
		{
			if (base.gameObject.GetComponent<Renderer>() != null)
			{
				return base.gameObject.GetComponent<Renderer>();
			}
			Renderer[] componentsInChildren = base.gameObject.GetComponentsInChildren<Renderer>();
			if (componentsInChildren != null && componentsInChildren.Length > 0)
			{
				return componentsInChildren[0];
			}
			return null;
		}
	}

	private void Update()
	{
		if (Mouse.Instance.gameObjectUnderMouse == base.gameObject)
		{
			// Comparing with the last dragged object applies the tint once per drag, not every
			// frame.
			if (DragDropManager.draggingObject != null && DragDropManager.draggingObject != this.previousDraggingObject)
			{
				this.previousDraggingObject = DragDropManager.draggingObject;
				if (DragDropManager.itemType == ItemType.Wallpaper && this.wallpaperRenderer != null)
				{
					this.wallpaperRenderer.material.color = Color.green;
				}
				else if (this.wallpaperRenderer != null)
				{
					this.wallpaperRenderer.material.color = Color.red;
				}
			}
			else if (DragDropManager.droppedObject != null && this.wallpaperRenderer != null)
			{
				// Consumes the drop by clearing droppedObject, so its material is copied only
				// once.
				this.wallpaperRenderer.material = DragDropManager.droppedObject.GetComponent<Renderer>().material;
				DragDropManager.droppedObject = null;
			}
		}
	}
}
