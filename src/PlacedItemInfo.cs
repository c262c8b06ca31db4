/*
 * Holds a placed item's ids, position, rotation text, parent id and ordinal, with no behaviour.
 */
using UnityEngine;
public class PlacedItemInfo
{
    public GSFOID inventoryId;
    public GSFOID playerMazePieceId;
    public GSFOID slotId;
    public GSFObjectPosition position;
    public string rotation;
    public GSFOID parendId;
    public int ordinal;
}
