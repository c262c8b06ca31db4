/*
 * Turns a plain item into a richer item type chosen by its category, wrapping the passed item in a
 * new object for most categories. The emote, yard and maze cases check the item's existing
 * categories and, when the matching tag is already present, add a tag instead of wrapping again.
 * Callers must keep the returned item, since the argument itself is changed only when a tag is
 * added.
 */
using System;
using UnityEngine;
public class Factory
{
    public Factory() { }

    /// <summary>
    /// Returns the new wrapper, or baseItem itself when only a tag was added or the category has no
    /// case here.
    /// </summary>
    public ItemBase BuildItem(ItemBase baseItem, ItemCategory type)
    {
        switch (type)
        {
            case ItemCategory.AcceptsMountable:
                baseItem = new AcceptsMountable(baseItem);
                break;
            case ItemCategory.Aquarium:
                baseItem = new Aquarium(baseItem);
                break;
            case ItemCategory.Clothing:
                baseItem = new Clothing(baseItem);
                break;
            case ItemCategory.Door:
                // Door, Fish, RoofDecoration and Window all share the Mountable wrapper and differ
                // only in the ItemType passed to it.
                baseItem = new Mountable(baseItem, ItemType.Door);
                break;
            case ItemCategory.Dances:
                // When categories already hold EmoteItem, no new wrapper is made and only the
                // Dances tag is added; the tag is added without a duplicate check, so repeating
                // the category repeats the tag.
                if (!baseItem.categories.Contains(ItemType.EmoteItem)) { baseItem = new Emoteable(baseItem, ItemType.EmoteItem); }
                baseItem.categories.Add(ItemType.Dances);
                break;
            case ItemCategory.Feelings:
                if (!baseItem.categories.Contains(ItemType.EmoteItem)) { baseItem = new Emoteable(baseItem, ItemType.EmoteItem); }
                baseItem.categories.Add(ItemType.Feelings);
                break;
            case ItemCategory.Gestures:
                if (!baseItem.categories.Contains(ItemType.EmoteItem)) { baseItem = new Emoteable(baseItem, ItemType.EmoteItem); }
                baseItem.categories.Add(ItemType.Gestures);
                break;
            case ItemCategory.ShowOff:
                if (!baseItem.categories.Contains(ItemType.EmoteItem)) { baseItem = new Emoteable(baseItem, ItemType.EmoteItem); }
                baseItem.categories.Add(ItemType.ShowOff);
                break;
            // Only wraps; unlike the four emote subcategories above, it adds no tag of its own.
            case ItemCategory.EmoteItem:
                if (!baseItem.categories.Contains(ItemType.EmoteItem)) { baseItem = new Emoteable(baseItem, ItemType.EmoteItem); }
                break;
            case ItemCategory.Fish:
                baseItem = new Mountable(baseItem, ItemType.Fish);
                break;
            case ItemCategory.Fishing:
                baseItem = new ActionItem(baseItem, ItemType.Fishing);
                break;
            case ItemCategory.Flooring:
                // The four paper and flooring categories likewise share Wallpapers and are told
                // apart by ItemType.
                baseItem = new Wallpapers(baseItem, ItemType.Flooring);
                break;
            // Decoration maps to MazeItem: an item already tagged Yard keeps its object and gains
            // the MazeItem tag, otherwise it is wrapped as YardItems for MazeItem. The Yard case
            // below is the mirror image.
            case ItemCategory.Decoration:
                if (baseItem.categories.Contains(ItemType.Yard)) { baseItem.categories.Add(ItemType.MazeItem); }
                else { baseItem = new YardItems(baseItem, ItemType.MazeItem); }
                break;
            case ItemCategory.Hallpaper:
                baseItem = new Wallpapers(baseItem, ItemType.Hallpaper);
                break;
            case ItemCategory.Housepaper:
                baseItem = new Wallpapers(baseItem, ItemType.Housepaper);
                break;
            case ItemCategory.MazePiece:
                baseItem = new MazePieces(baseItem);
                break;
            case ItemCategory.Placable:
                baseItem = new Placable(baseItem);
                break;
            case ItemCategory.RoofDecoration:
                 baseItem = new Mountable(baseItem, ItemType.RoofDecoration);
                break;
            case ItemCategory.Rug:
                baseItem = new Rugs(baseItem);
                break;
            case ItemCategory.WallDecoration:
                baseItem = new WallDecoration(baseItem);
                break;
            case ItemCategory.Wallpaper:
                baseItem = new Wallpapers(baseItem, ItemType.Wallpaper);
                break;
            case ItemCategory.Window:
                baseItem = new Mountable(baseItem, ItemType.Window);
                break;
            case ItemCategory.Yard:
                if (baseItem.categories.Contains(ItemType.MazeItem)) { baseItem.categories.Add(ItemType.Yard); }
                else { baseItem = new YardItems(baseItem, ItemType.Yard); }
                break;
            case ItemCategory.House:
                baseItem = new House(baseItem);
                break;
            case ItemCategory.Upgrade:
                baseItem = new Upgrade(baseItem);
                break;
            case ItemCategory.Abilities:
                baseItem = new Abilities(baseItem, ItemType.Abilities);
                break;
            case ItemCategory.ConsumableVanity:
                baseItem = new Consumable(baseItem, ItemType.ConsumableVanity);
                break;
            case ItemCategory.ConsumableAbility:
                baseItem = new Consumable(baseItem, ItemType.ConsumableAbility);
                break;
            default:
                // VotingSigns and Invalid return the item unchanged without a log; any other
                // unhandled category logs an error and also returns it unchanged.
                if (type == ItemCategory.VotingSigns || type == ItemCategory.Invalid) { break; }
                Debug.LogError("Error: Failed to add Item category - " + type);
                break;
        }
        return baseItem;
    }
}
