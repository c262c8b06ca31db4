/*
 * Sends a transfer request when this item's trigger touches another synced player's collider while
 * the item is parented to an avatar. mTransfer allows one request per contact and is cleared on
 * any trigger exit. Contacts during the first second after Start are ignored.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Transferable Object")]
class LDTransferableObject : MonoBehaviour
{
    private bool mTransfer;
    private float mStartTime;

    private GSFOID mPlayerItemId;
    public GSFOID playerItemId
    {
        get { return mPlayerItemId; }
        set { mPlayerItemId = value; }
    }

    void Awake()
    {
        gameObject.layer = RaycastLayer.Default; 
    }

    void Start()
    {
        mStartTime = Time.time;
    }
    
    void OnTriggerEnter(Collider collider)
    {
        // Overlaps in the first second after Start only set the flag, so an item that starts
        // inside a player is not sent at spawn.
        if (Time.time - mStartTime < 1f)
        {
            mTransfer = true;
        }
        
        if (!mTransfer
            && collider.gameObject.layer == RaycastLayer.NPCSyncPlayer
            && gameObject.transform.parent.gameObject.layer == RaycastLayer.Avatar)
        {
            Debug.Log("Initiate action for " + collider.gameObject.name);
            SyncMoveController otherSmc = collider.gameObject.GetComponent<SyncMoveController>();
            if (otherSmc != null)
            {
                TransferObject(otherSmc.oid);
                mTransfer = true;
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        // Any exit re-arms the transfer, even one from an unrelated collider.
        mTransfer = false;
    }

    private void TransferObject(GSFOID playerId)
    {
        SyncManager.Instance.SyncActionNotify(null, playerItemId, playerId, 
            "TransferableItemTransferRequest", null, null, null, false, false, 1, null, null);
    }
}
