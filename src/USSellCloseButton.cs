/*
 * Extends the base close button. Cancelling a sell dialog while the DressZing menu is open also
 * undoes the visual changes made to that clothing's slot window: the dressed-clothing icon is
 * shown again and the window's highlight is cleared. The base close behaviour runs first on every
 * click.
 */
using System;
using System.Linq;
using UnityEngine;

public class USSellCloseButton : USCloseButton
{
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);
        // Only the CancelBTN of a frame whose name contains "Sell" triggers the restore; any other
        // button acts as a plain close button.
        if (parentFrame.name.Contains("Sell") && owner.name.Equals("CancelBTN"))
        {
            ItemBase itemBase = USInventoryDrag.GetCurrentRecycleItem();
            if (itemBase != null && itemBase.placeableObject != null && itemBase.categories.Contains(ItemType.Clothing) && HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.DressZing))
            {
                // Get the avatar slot for the selected item (should only be one)
                AvatarSlot avatarSlot = null;
                AvatarSlot[] avatarSlots = itemBase.placeableObject.GetComponentsInChildren<AvatarSlot>(true);
                // Destroyed slots and INVALID categories are skipped; if more than one slot
                // passes, the last one found is used.
                foreach (AvatarSlot slot in avatarSlots)
                {
                    if (slot.IsDestroyed || slot.category == AvatarSlotCategory.INVALID)
                    {
                        continue;
                    }
                    avatarSlot = slot;
                }
                if (avatarSlot != null)
                {
                    // Get the slot window for the selected clothing
                    USSlotWindow slotWindow = USSlotWindow.slotWindows[avatarSlot.category];
                    // The icon is searched for under the slot window's own widget. If it is
                    // missing, only the dehighlight step runs.
                    UIPicture picture = slotWindow.owner.FindWidget("DressedClothingIcon") as UIPicture;
                    if (picture != null)
                    {
                        // Re-enable the dress sprite
                        picture.visible = true;
                    }
                    // Reset the yellow highlight on the Zing button
                    slotWindow.DehighlightWindow();
                }
            }
        }
    }
}
