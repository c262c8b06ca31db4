/*
 * Fetches received gifts when gifts are enabled and shows their count on the gift quantity label,
 * if that label exists. When gifts are disabled it ends at once.
 */
using System.Collections.Generic;

/// <summary>
/// Load received gifts.
/// </summary>
public class LoadReceivedGiftsCommand : QueueableObject
{
    public LoadReceivedGiftsCommand()
    {
    }

    public override void Begin()
    {
        if (GameSettings.useGifts)
        {
            // The listener is added before the gifting service is started, so a response raised by
            // these calls is still caught.
            NotificationService<List<GSFPlayerGift>>.AddListener("GetPlayerReceivedGiftsEvent", GetReceivedGiftsResponse);
            GiftingSvcManager.Instance.Start();
            GiftingSvcManager.Instance.ShowGiftStatus();
        }
        else
        {
            this.End();
        }
    }

    private void GetReceivedGiftsResponse(List<GSFPlayerGift> receivedGifts)
    {
        NotificationService<List<GSFPlayerGift>>.RemoveListener("GetPlayerReceivedGiftsEvent", GetReceivedGiftsResponse);

        // The count is applied only when a label instance exists; otherwise the response just ends
        // the command.
        if (USGiftQuantityLabel.Instance != null)
        {
            USGiftQuantityLabel.Instance.SetQuantity(receivedGifts.Count);
        }

        this.End();
    }
}
