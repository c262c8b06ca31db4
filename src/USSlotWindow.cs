using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script controls the "AttachIcon"/"DetachIcon" functions and their logic for displaying and registering the correct file to load into the slot window.
/// This event is passed as a paramater in "USPopulateSlots.cs" when loading the "example1_SlotWindow".
/// </summary>
public class USSlotWindow : UIScript
{
    #region Fields
    protected ItemType mKey;

    /// <summary>
    /// Sets the highlighted cloths slot window subpicture
    /// </summary>
    protected string mHighlightedSubpicture;

    protected string mOriginalSubpicture;

    protected string mBackSubpicture;
    #endregion

    #region Properties
    public static Dictionary<ItemType, USSlotWindow> slotWindows = new Dictionary<ItemType, USSlotWindow>();

    /// <summary>
    /// Gets the item type of the slot this window shows
    /// </summary>
    public ItemType key { get { return mKey; } }

    /// <summary>
    /// If the slot type has no entry in SlotOIDs, this returns null.
    /// </summary>
    public GSFOID SlotId
    {
        get
        {
            GSFOID oid;
            DressAvatarManager.Instance.SlotOIDs.TryGetValue(mKey, out oid);
            return oid;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// An entry is removed by key even if another window has since replaced it.
    /// </summary>
    public override void OnDestroy()
    {
        if (slotWindows.ContainsKey(mKey))
        {
            slotWindows.Remove(mKey);
        }
    }

    /// <summary>
    /// A texture that is already loaded is assigned before the helper runs. The GSFAsset overload
    /// below loads its texture asynchronously after the helper runs.
    /// </summary>
    public void AttachIcon(Texture2D icon, ItemBase item, bool maintainInventory)
    {
        // Check if the example1_SlotWindow has a current icon registered, if so remove it.
        UIPicture pic = owner.FindWidget("DressedClothingIcon") as UIPicture;
        if (pic == null)
        {
            pic = owner.AddWidget<UIPicture>("DressedClothingIcon");
        }
        pic.layer = owner.layer + 1;
        pic.texture = icon;

        AttachIconHelper(pic, item, maintainInventory);
    }

    public void AttachIcon(GSFAsset icon, ItemBase item, bool maintainInventory)
    {
        // Check if the example1_SlotWindow has a current icon registered, if so remove it.
        UIPicture pic = owner.FindWidget("DressedClothingIcon") as UIPicture;
        if (pic == null)
        {
            pic = owner.AddWidget<UIPicture>("DressedClothingIcon");
        }
        pic.layer = owner.layer + 1;

        AttachIconHelper(pic, item, maintainInventory);
        pic.LoadTexture(icon, OnIconLoaded, item);
    }

    /// <summary>
    /// The loaded texture is cached on the item so later displays can use item.icon.
    /// </summary>
    void OnIconLoaded(object param, Texture2D texture2d, string path)
    {
        ItemBase item = param as ItemBase;
        if (item == null)
        {
            return;
        }
        item.icon = texture2d;
    }

    /// <summary>
    /// The slot's placeholder graphic, the first child whose name ends in "Icon", is hidden.
    /// Re-attaching the same player item returns early, after the placeholder is hidden but before
    /// any inventory changes.
    /// </summary>
    void AttachIconHelper(UIWidget pic, ItemBase item, bool maintainInventory)
    {
        // physically remove the slot window graphic
        DehighlightWindow();
        // The foreach casts each child to UISubPicture, so a child of another widget type throws
        // an invalid cast.
        foreach (UISubPicture widget in owner.children)
        {
            if (widget == null)
                continue;

            if (widget.name.EndsWith("Icon"))
            {
                widget.visible = false;
                break;
            }
        }

        // check to see if this item already exists in the slot
        var slotOwner = pic.GetScript<USInventoryItem>();
        if (slotOwner == null)
        {
            slotOwner = pic.AddScript<USInventoryItem>();
        }

        slotOwner.visibleInScene = true;
        bool refreshGrids = false;

        // remove the old item (and add it back to the list if we're supposed to)
        var oldItem = slotOwner.item;
        if (oldItem != null)
        {

            // Check to see if the item was already in the slot
            if (oldItem.playerItem != item.playerItem)
            {
                // Only when maintainInventory is set does the replaced item go back into the
                // inventory list, and the new one leave it below.
                if (maintainInventory)
                {
                    InventoryManager.Instance.AddToInventoryList(oldItem);
                }

                oldItem.isWorn = false;
                oldItem.slotWindow = null;
                refreshGrids = true;
            }
            else
            {
                // The same item is already shown, so no inventory or grid update is needed.
                return;
            }
        }

        // add the new item
        if (item != null)
        {
            item.slotWindow = owner;
            slotOwner.item = item;
        }

        // remove the new item
        if (maintainInventory)
        {
            InventoryManager.Instance.RemoveItem(item);
            refreshGrids = true;
        }

        // refresh the grid
        if (refreshGrids)
            USPopulateInventoryGrid.Instance.RepopulateGrid();
    }

    public void DetachIcon()
    {
        UIPicture pic = owner.FindWidget("DressedClothingIcon") as UIPicture;
        if (pic != null)
        {
            pic.DestroySelf();
        }

        // Brings back the slot's placeholder graphic that AttachIconHelper hid.
        foreach (UISubPicture widget in owner.children)
        {
            if (widget == null)
                continue;

            if (widget.name.EndsWith("Icon"))
            {
                widget.visible = true;
                break;
            }
        }
    }

    public void HighlightWindow(bool showSlotPicture = false)
    {
        if (string.IsNullOrEmpty(mHighlightedSubpicture))
            return;

        UISubPicture highlight = owner.FindWidget(mHighlightedSubpicture) as UISubPicture;
        if (highlight != null)
        {
            highlight.visible = true;
        }

        // physically remove the slot window graphic
        if (showSlotPicture)
        {
            foreach (UISubPicture widget in owner.children)
            {
                if (widget == null)
                    continue;

                if (widget.name.EndsWith("Icon"))
                {
                    widget.visible = true;
                    break;
                }
            }
        }
    }

    public void DehighlightWindow()
    {
        if (string.IsNullOrEmpty(mHighlightedSubpicture))
            return;

        UISubPicture highlight = owner.FindWidget(mHighlightedSubpicture) as UISubPicture;
        if (highlight != null)
        {
            highlight.visible = false;
        }
    }
    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        if (node.TagIs("Highlighted SubPicture")) // Sets the highlighted cloths slot window subpicture
        {
            mHighlightedSubpicture = node.AsString();
        }
        else if (node.TagIs("Normal SubPicture"))
        {
            mOriginalSubpicture = node.AsString();
        }
        else if (node.TagIs("Slot")) // Sets the current ItemType in "ItemType.cs" to render a proper icon when called.
        {
            // Enum.Parse throws when the text is not an ItemType name. Windows with the same slot
            // replace earlier ones in slotWindows.
            mKey = (ItemType)System.Enum.Parse(typeof(ItemType), node.AsString());

            // Sets the action for this node in the dictionary so it's accessesable from other classes
            if (slotWindows.ContainsKey(mKey))
                slotWindows[mKey] = this;
            else
                slotWindows.Add(mKey, this);
        }
        else if (node.TagIs("Back SubPicture")) // Sets the highlighted cloths slot window back subpicture
        {
            mBackSubpicture = node.AsString();
        }
    }
    #endregion
}
