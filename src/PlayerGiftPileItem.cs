/*
 * Script for the player gift pile; running it opens the front unopened player gift through
 * GiftingSvcManager.
 */
using UnityEngine;

class PlayerGiftPileItem : LDScript
{
    #region LDSCRIPT OVERRIDES
    void Start()
    {
    }

    public override void StartScript()
    {
        GiftingSvcManager.Instance.OpenGift();
    }

    public override void EndScript()
    {

    }
    #endregion
}
