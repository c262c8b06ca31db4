/*
 * Requests the current avatar's outfit. When CurrentOutfitItemEvent answers, it unsubscribes,
 * rebroadcasts the outfit as CurrentOutfitRetrievedEvent for other listeners, and ends.
 */
using UnityEngine;

public class LoadCurrentOutfitCommand : QueueableObject
{
    public LoadCurrentOutfitCommand() { }

    public override void Begin()
    {
        NotificationService<Outfit>.AddListener("CurrentOutfitItemEvent", CurrentOutfitItemsResponse);
        DressAvatarManager.Instance.GetCurrentAvatarOutfitItems();
    }

    private void CurrentOutfitItemsResponse(Outfit currentAttire)
    {
        NotificationService<Outfit>.RemoveListener("CurrentOutfitItemEvent", CurrentOutfitItemsResponse);
        NotificationService<Outfit>.Notify("CurrentOutfitRetrievedEvent", currentAttire);

        End();
    }
}
