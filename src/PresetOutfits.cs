/*
 * Caches an avatar's outfits in four dictionaries, so lookups work from outfit number or server
 * outfit id in either direction, and from either one to the Outfit itself. Each SetOutfit overload
 * upserts all four maps for one number/id pair. The two-argument overload stores a null outfit as
 * a placeholder for contents that are not loaded yet, which DressUpdate detects and then fills.
 * The dirty flag starts set, is raised again by Reset, and is cleared only by the overloads that
 * store an actual Outfit.
 */
using System.Collections.Generic;

public class PresetOutfits
{
    private Dictionary<short, GSFOID> mOutfitNoToOutfitId = new Dictionary<short, GSFOID>();
    private Dictionary<GSFOID, Outfit> mOutfitIdToOutfit = new Dictionary<GSFOID, Outfit>();
    private Dictionary<GSFOID, short> mOutfitIdToOutfitNo = new Dictionary<GSFOID, short>();
    private Dictionary<short, Outfit> mOutfitNoToOutfit = new Dictionary<short, Outfit>();
    private bool mIsDirty = true;

    public PresetOutfits()
    {
    }

    public Dictionary<GSFOID,Outfit> outfitIdToOutfit
    {
        get { return mOutfitIdToOutfit; }
    }

    /// <summary>
    /// Also true for a placeholder whose outfit is still null.
    /// </summary>
    public bool IsExists(short outfitNo)
    {
        return mOutfitNoToOutfitId.ContainsKey(outfitNo);
    }

    public bool IsDirty
    {
        get { return mIsDirty; }
    }

    public int Count
    {
        get { return mOutfitNoToOutfitId.Count; }
    }


    public void Reset()
    {
        mOutfitNoToOutfitId.Clear();
        mOutfitIdToOutfit.Clear();
        mOutfitNoToOutfit.Clear();
        mIsDirty = true;
    }
    
    /// <summary>
    /// Returns the type's default value when the number is unknown.
    /// </summary>
    public GSFOID GetPlayerAvatarOutfitId(short outfitNo)
    {
        GSFOID playerAvatarOutfitId;
        mOutfitNoToOutfitId.TryGetValue(outfitNo, out playerAvatarOutfitId);
        return playerAvatarOutfitId;
    }

    /// <summary>
    /// Returns 0 for an unknown id, which lies below the outfit range, since DressUpdate treats any
    /// number below 1 as no outfit.
    /// </summary>
    public short GetOutfitNo(GSFOID playerAvatarId)
    {
        short outfitNo;
        mOutfitIdToOutfitNo.TryGetValue(playerAvatarId, out outfitNo);
        return outfitNo;
    }

    /// <summary>
    /// Each item goes into its own slotId; slot ids outside SlotKeys are added as extra keys.
    /// </summary>
    public void SetOutfit(short outfitNo, GSFOID playerAvatarOutfitId, List<GSFPlayerItem> clothes)
    {
        Outfit outfit = new Outfit();
        outfit.Init();
        foreach(GSFPlayerItem item in clothes)
        {
            outfit.SetClothing(item.slotId, item);
        }

        SetOutfit(outfitNo, playerAvatarOutfitId, outfit);
    }

    public void SetOutfit(short outfitNo, GSFOID playerAvatarOutfitId, Outfit outfit)
    {
        // With this replacement, numbers stored through this overload always read back a non-null
        // outfit until the two-argument overload overwrites them.
        if(outfit == null)
        {
            outfit = new Outfit();
            outfit.Init();
        }

        if (mOutfitNoToOutfitId.ContainsKey(outfitNo))
        {
            mOutfitNoToOutfitId[outfitNo] = playerAvatarOutfitId;
        }
        else
        {
            mOutfitNoToOutfitId.Add(outfitNo, playerAvatarOutfitId);
        }

        if (mOutfitNoToOutfit.ContainsKey(outfitNo))
        {
            mOutfitNoToOutfit[outfitNo] = outfit;
        }
        else
        {
            mOutfitNoToOutfit.Add(outfitNo, outfit);
        }

        if (mOutfitIdToOutfit.ContainsKey(playerAvatarOutfitId))
        {
            mOutfitIdToOutfit[playerAvatarOutfitId] = outfit;
        }
        else
        {
            mOutfitIdToOutfit.Add(playerAvatarOutfitId, outfit);
        }

        if (mOutfitIdToOutfitNo.ContainsKey(playerAvatarOutfitId))
        {
            mOutfitIdToOutfitNo[playerAvatarOutfitId] = outfitNo;
        }
        else
        {
            mOutfitIdToOutfitNo.Add(playerAvatarOutfitId, outfitNo);
        }
        
        mIsDirty = false;
    }

    /// <summary>
    /// Stores null as the outfit, so GetOutfit returns null until the contents are set; the dirty
    /// flag is left unchanged.
    /// </summary>
    public void SetOutfit(short outfitNo, GSFOID playerAvatarOutfitId)
    {
        if (mOutfitNoToOutfitId.ContainsKey(outfitNo))
        {
            mOutfitNoToOutfitId[outfitNo] = playerAvatarOutfitId;
        }
        else
        {
            mOutfitNoToOutfitId.Add(outfitNo, playerAvatarOutfitId);
        }

        if (mOutfitNoToOutfit.ContainsKey(outfitNo))
        {
            mOutfitNoToOutfit[outfitNo] = null;
        }
        else
        {
            mOutfitNoToOutfit.Add(outfitNo, null);
        }

        if (mOutfitIdToOutfit.ContainsKey(playerAvatarOutfitId))
        {
            mOutfitIdToOutfit[playerAvatarOutfitId] = null;
        }
        else
        {
            mOutfitIdToOutfit.Add(playerAvatarOutfitId, null);
        }


        if (mOutfitIdToOutfitNo.ContainsKey(playerAvatarOutfitId))
        {
            mOutfitIdToOutfitNo[playerAvatarOutfitId] = outfitNo;
        }
        else
        {
            mOutfitIdToOutfitNo.Add(playerAvatarOutfitId, outfitNo);
        }
    }

    /// <summary>
    /// Returns null both for an unknown number and for a placeholder; IsExists tells the two apart.
    /// </summary>
    public Outfit GetOutfit(short outfitNo)
    {
        Outfit outfit = null;
        mOutfitNoToOutfit.TryGetValue(outfitNo, out outfit);
        return outfit;
    }

    public Outfit GetOutfit(GSFOID playerAvatarOutfitId)
    {
        Outfit outfit = null;
        mOutfitIdToOutfit.TryGetValue(playerAvatarOutfitId, out outfit);
        return outfit;
    }
}
