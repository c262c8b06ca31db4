/*
 * Clickable pile script that, when run, asks GiftingSvcManager to open the front unopened player
 * gift.
 */
using UnityEngine;

class GiftPileItem : LDScript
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
