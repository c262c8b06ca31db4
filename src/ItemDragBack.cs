/*
 * InitDrag builds a floating UI frame under the mouse that shows the item's icon, or a blue
 * highlight when the item has none. It attaches an inventory drag script marked as outside and
 * bound to this item, then gives the frame focus and raises it to the front. ToggleRenderers
 * separately shows or hides every renderer under this object, plus its FootPrint if one is
 * present.
 */
using UnityEngine;

public class ItemDragBack : MonoBehaviour {

	/// <summary>
	/// Side length in UI units of the square drag frame. Half of it is subtracted from each mouse
	/// coordinate so the frame is centred on the cursor.
	/// </summary>
	const int widgetSize = 30;

    public ItemBase item;
    private UIFrame mItemContainer;
    private UIHighlight mHighLight;
    public bool RenderersToggled = true;
    public void InitDrag()
    {
        RenderersToggled = true;
        mItemContainer = UIManager.Instance.root.AddWidget<UIFrame>("ItemDragged");
        mItemContainer.eventHandling = (uint)UIWidget.EventHandling.None;

        mHighLight = mItemContainer.AddWidget<UIHighlight>("Item Highlight");
        mHighLight.alpha = 0.01f;
        if (item.playerItem.icon == null)
            mHighLight.color = Color.blue;
        else
        {
            UIPicture pic = mHighLight.AddWidget<UIPicture>("ItemDragged Pic");
            pic.LoadTexture(item.playerItem.icon);
        }
        USInventoryDrag drag = mItemContainer.AddScript<USInventoryDrag>();
        drag.isOutside = true;
        drag.item = item;

        // Mouse pixels are divided by resolutionScale to get UI units before centring. For
        // example, x = 300 with scale 1.5 gives 200, so the left edge is at 200 − 15 = 185.
        mItemContainer.region.SetRect( new Rect(Mouse.Instance.position.x / UIManager.Instance.resolutionScale - (widgetSize / 2f), Mouse.Instance.position.y / UIManager.Instance.resolutionScale - (widgetSize / 2f), widgetSize, widgetSize));
        UIManager.Instance.GiveFocusTo(mItemContainer);
        mItemContainer.BringToFront();
    }
    public  void ToggleRenderers(bool enabled)
    {

        // Records the last state requested, so other code can read whether renderers are currently
        // meant to be shown.
        RenderersToggled = enabled;
        Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {

            r.enabled = enabled;

        }

        FootPrint foot = GetComponent<FootPrint>();

        if (foot != null)
            foot.Show(enabled);
        
    }
}
