/*
 * Subscribes to AvatarSlotsEvent and asks DressAvatarManager to load slot ids with the dirty flag,
 * which is false from the parameterless constructor. It ends on the first event and ignores its
 * value.
 */
using UnityEngine;

public class LoadAvatarSlotsCommand : QueueableObject
{
    private bool isDirty;

    public LoadAvatarSlotsCommand()
    {
    }

    public LoadAvatarSlotsCommand(bool dirty)
    {
        isDirty = dirty;
    }

    public override void Begin()
    {
        NotificationService<bool>.AddListener("AvatarSlotsEvent", LoadSlotsIdComplete);

        DressAvatarManager.Instance.LoadSlotIds(isDirty);
    }

    void LoadSlotsIdComplete(bool dummy)
    {
        NotificationService<bool>.RemoveListener("AvatarSlotsEvent", LoadSlotsIdComplete);
        End();
    }
}
