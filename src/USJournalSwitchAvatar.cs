/*
 * Switches the player's active avatar when the button is released. The script finds switchToAvatar
 * among the loaded avatars by oid and asks AvatarManager to update to it. The response assembles
 * the avatar, notifies other players, then removes consumables, swaps the active avatar and
 * restores consumables. After that it re-equips any busy item, attaches player scripts, dresses
 * the avatar and fires the switched callback. The matched index is kept in a field across these
 * asynchronous calls and checked again against the list in place at that time.
 */
using System.Collections.Generic;

internal class USJournalSwitchAvatar : UIScript
{
    private OnAvatarSwitched mOnAvatarSwitched = null;
    GSFPlayerAvatar mNewAvatar = null;
    /// <summary>
    /// Index into GetAllLoadedAvatars, kept from the click until the service response; -1 means no
    /// match.
    /// </summary>
    int mNewAvatarIdx = -1;
    AvatarAssembler mAssembler;

    public GSFPlayerAvatar switchToAvatar;

    public delegate void OnAvatarSwitched();

    /// <summary>
    /// Carries the assembled avatar and the loader's param together through both consumable
    /// callbacks as one object.
    /// </summary>
    private struct AvatarData
    {
        public UnityEngine.GameObject avatar;
        public System.Object param;
    }

    public void AssignAvatarSwitchedCallback(OnAvatarSwitched callback)
    {
        mOnAvatarSwitched = callback;
    }

    public override void OnMouseButton(UnityEngine.KeyCode key, UnityEngine.Vector2 pos, bool isDown)
    {
        base.OnMouseButton(key, pos, isDown);

        if (key == UnityEngine.KeyCode.Mouse0
            && isDown == false)
        {
            FindAndSwitchAvatar();
        }
    }

    private void FindAndSwitchAvatar()
    {
        List<AvatarAssets> avatars = AvatarManager.Instance.GetAllLoadedAvatars();
        mNewAvatarIdx = -1;

        int count = avatars.Count;

        for (int i = 0; i < count; i++)
        {
            AvatarAssets avi = avatars[i];

            // Compared as long values, so separate oid objects with equal values match.
            if (avi.gsfPlayerAvatar.oid.ToLong() == switchToAvatar.oid.ToLong())
            {
                mNewAvatar = avi.gsfPlayerAvatar;
                mNewAvatarIdx = i;
                break;
            }
        }

        // No request is sent when switchToAvatar is not among the loaded avatars.
        if (mNewAvatarIdx >= 0 && mNewAvatarIdx < count)
        {
            AvatarManager.Instance.UpdateAvatar(SwitchCurrentAvatar, avatars[mNewAvatarIdx].gsfPlayerAvatar.oid);
        }
    }

    private void SwitchCurrentAvatar(GSFSession session, GSFResponseMessage response,
        GSFRequestMessage request, params object[] viewContext)
    {
        List<AvatarAssets> avatars = AvatarManager.Instance.GetAllLoadedAvatars();

        // Checked against the list fetched now; an index out of its range ends the switch without
        // any further step.
        if (mNewAvatarIdx < 0 || mNewAvatarIdx >= avatars.Count)
        {
            return;
        }

        AvatarAssets avatarAssets = avatars[mNewAvatarIdx];
        mAssembler = new AvatarAssembler(avatarAssets.gsfPlayerAvatar, true);
        // The AvatarAssets goes through as param and returns in data.param for dressing.
        mAssembler.LoadAvatar(OnCurrentAvatarSwitched, avatarAssets);

        // Update other players
        SyncManager.Instance.SyncActionNotify(null, null, null, "UpdateAvatar", "Avatar");
    }

    void OnCurrentAvatarSwitched(UnityEngine.GameObject avatar, object param)
    {
        JournalManager.Instance.avatarSwitched = true;

        GSFPlayerItem busyItem = ActionItemManager.Instance.GetActionPlayerItem();

        // A busy action item is announced as unequipped here and as equipped again in
        // RestoreConsumablesCallback.
        if (busyItem != null)
        {
            InventoryManager.Instance.BuildGSFItem(busyItem);
            NotificationService<bool>.Notify("Equip" + busyItem.oid, false);

        }

        AvatarData temp = new AvatarData();
        temp.avatar = avatar;
        temp.param = param;

        ConsumableItemsManager.Instance.RemoveConsumables(RemoveConsumablesCallback, temp);
    }

    void RemoveConsumablesCallback(object callData)
    {
        AvatarData data = (AvatarData)callData;

        // The active avatar changes only after consumables are removed and before they are
        // restored.
        ClientManager.Instance.player.activePlayerAvatar = mNewAvatar;
        AvatarManager.Instance.activeAvatarObject = data.avatar;
        ConsumableItemsManager.Instance.RestoreConsumables(RestoreConsumablesCallback, callData);
    }

    void RestoreConsumablesCallback(object callData)
    {
        GSFPlayerItem busyItem = ActionItemManager.Instance.GetActionPlayerItem();

        if (busyItem != null)
        {
            InventoryManager.Instance.BuildGSFItem(busyItem);
            NotificationService<bool>.Notify("Equip" + busyItem.oid, true);
        }

        mAssembler.AttachPlayerScripts();
        mAssembler = null;

        AvatarData data = (AvatarData)callData;

        UnityEngine.GameObject avatar = data.avatar;
        AvatarAssets avatarAssets = data.param as AvatarAssets;

        if (avatarAssets != null)
        {
            // An empty outfit is made when none is recorded, so DressAttire gets Clothes from an
            // existing outfit.
            if (avatarAssets.currentlyWorn == null)
            {
                avatarAssets.currentlyWorn = new Outfit();
            }

            DressAvatarManager.Instance.DressAttire(avatar, avatarAssets.currentlyWorn.Clothes, true);
        }

        if (avatar.GetComponent<EntityName>() != null)
        {
            avatar.GetComponent<EntityName>().DelayedCalculateOffset();
        }

        avatar.GetComponent<CharacterAnimations>().SwitchSet("3d");

        if (mOnAvatarSwitched != null)
        {
            mOnAvatarSwitched();
        }
    }
}
