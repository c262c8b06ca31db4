/*
 * Holds one outfit as a map from slot id to worn item, where a null value marks an empty slot.
 * Init and UndressAllSlots work over the slot keys from DressAvatarManager, and the comparison
 * methods match items by oid rather than by reference. PresetOutfits and DressUpdate build,
 * compare and overwrite these maps.
 */
using System.Collections.Generic;

public class Outfit
{
    private Dictionary<GSFOID, GSFPlayerItem> mClothes = new Dictionary<GSFOID, GSFPlayerItem>();

    public Outfit()
    {
    }

    public Dictionary<GSFOID, GSFPlayerItem> Clothes
    {
        get
        {
            return mClothes;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a key that is already present, so call this only once, on a fresh
    /// outfit.
    /// </summary>
    public void Init()
    {
        foreach (GSFOID oKey in DressAvatarManager.Instance.SlotKeys.Keys)
        {
            mClothes.Add(oKey, null);
        }
    }

    /// <summary>
    /// Only filled slots are returned, in dictionary enumeration order.
    /// </summary>
    public List<GSFPlayerItem> GetClothes()
    {
        List<GSFPlayerItem> playerItemList = new List<GSFPlayerItem>();
        foreach (GSFPlayerItem item in mClothes.Values)
        {
            if (item != null)
            {
                playerItemList.Add(item);
            }
        }

        return playerItemList;
    }

    /// <summary>
    /// Returns null both for an empty slot and for a slot id this outfit does not contain.
    /// </summary>
    public GSFPlayerItem GetClothing(GSFOID slotId)
    {
        GSFPlayerItem item = null;
        mClothes.TryGetValue(slotId, out item);
        return item;
    }

    /// <summary>
    /// A null slot id is ignored; null clothing empties the slot but keeps its key.
    /// </summary>
    public void SetClothing(GSFOID slotId, GSFPlayerItem clothing)
    {
        //clothing needs to be null in order to clear it
        if (slotId != null)
        {
            if (mClothes.ContainsKey(slotId))
            {
                mClothes[slotId] = clothing;
            }
            else
            {
                mClothes.Add(slotId, clothing);
            }
        }
    }

    /// <summary>
    /// The indexer adds any missing slot key; slots outside SlotKeys keep their items.
    /// </summary>
    public void UndressAllSlots()
    {
        foreach (GSFOID oKey in DressAvatarManager.Instance.SlotKeys.Keys)
        {
            mClothes[oKey] = null;
        }
    }

    /// <summary>
    /// Only newOutfit's slots are visited. Example: this A=item1, B=item3; new A=item2, B=null
    /// gives {A:item2, B:null}, where null means the slot was emptied.
    /// </summary>
    public Dictionary<GSFOID, GSFPlayerItem> FindDifferences(Outfit newOutfit)
    {
        Dictionary<GSFOID, GSFPlayerItem> differences = new Dictionary<GSFOID, GSFPlayerItem>();
        foreach (KeyValuePair<GSFOID, GSFPlayerItem> oPair in newOutfit.Clothes)
        {
            GSFPlayerItem oldPlayerItem = GetClothing(oPair.Key);
            GSFPlayerItem newPlayerItem = oPair.Value;

            if (newPlayerItem == null)
            {
                if(oldPlayerItem != null)
                {
                    differences.Add(oPair.Key, null);
                }
            }
            else
            {
                if (oldPlayerItem == null)
                {
                    differences.Add(oPair.Key, newPlayerItem);
                }
                else if (newPlayerItem.oid != oldPlayerItem.oid)
                {
                    differences.Add(oPair.Key, newPlayerItem);
                }
            }
        }

        return differences;
    }

    /// <summary>
    /// Copies in the opposite direction from what the name might suggest: target.Clone(source)
    /// replaces this outfit's contents with the source's, and the source is left unchanged.
    /// </summary>
    public void Clone(Outfit original)
    {
        mClothes.Clear();
        foreach (KeyValuePair<GSFOID, GSFPlayerItem> oPair in original.Clothes)
        {
            mClothes.Add(oPair.Key, oPair.Value);
        }
    }
   
    /// <summary>
    /// Only this outfit's slots are checked, so this {A:null} against other {A:null, B:x} returns
    /// true.
    /// </summary>
    public bool IsEqual(Outfit other)
    {
        if(other == null)
        {
            return false;
        }

        foreach (KeyValuePair<GSFOID, GSFPlayerItem> oPair in mClothes)
        {
            GSFPlayerItem newPlayerItem = other.GetClothing(oPair.Key);

            if(oPair.Value == null && newPlayerItem != null)
            {
                return false;
            }
            else if(newPlayerItem == null && oPair.Value != null)
            {
                return false;
            }
            else if(newPlayerItem == null && oPair.Value == null)
            {
                //both null return true to keep checking
            }
            else
            {
                if(oPair.Value.oid != newPlayerItem.oid)
                {
                    return false;
                }
            }

        }

        return true;
    }

    /// <summary>
    /// Also true when the outfit has no slots at all.
    /// </summary>
    public bool IsEmpty()
    {
        foreach (KeyValuePair<GSFOID, GSFPlayerItem> oPair in mClothes)
        {
            if(oPair.Value != null)
            {
                return false;
            }
        }

        return true;
    }
}
