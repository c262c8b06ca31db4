/*
 * Script that claims a gift through the gifting manager when its script starts.
 */
using UnityEngine;

internal class SystemGiftPileItem : LDScript
{
    #region Testing
    private void Start()
    {
    }
    #endregion

    public override void StartScript()
    {
        GiftingSvcManager.Instance.ClaimGift();
    }

    public override void EndScript()
    {
    }
}
