using UnityEngine;
using System;

/// <summary>
/// An attempt to attach a prop to the player
/// </summary>
public class AttachQuestProp : QueueableObject
{	
	TreeNode assetName = null;
	private QuestBase mQuest;
	
	public AttachQuestProp(QuestBase quest)
	{
		mQuest = quest;
	}
	
	public override void Begin()
	{
		// Every failure path still calls End so the queue moves on, as these steps never report
		// failure.
		if (mQuest.jsonData == null)
        {
			Debugger.LogError("AttachQuestProp: JSON was null!");
			End();
			return;
		}
		
		// The actual file.
		assetName = mQuest.jsonData.FindChild("Attach_Asset");

		if (assetName == null)
        {
			Debugger.LogWarning("No asset to attach...");
			End();
			return;
		}
		
		GSFAsset ass = CMSAssetHelper.GetAssetFromAssetMap(mQuest.template.assetMap, assetName.AsString());
		
		if(ass == null)
		{
			Debugger.LogError("AttachQuestProp: Asset was null!");
			End();
			return;	
		}
		
		// End is deferred to AttachedObjectLoaded, which the queue waits on.
		DownloadManager.LoadAsset(ass, AttachedObjectLoaded, typeof(GameObject), null, false);
	}
	
	private void AttachedObjectLoaded(string path, System.Object gameObj, System.Object param)
	{
		if (gameObj == null)
        {
			Debugger.LogError("AttachQuestProp: Asset was null!");
			End();
			return;
		}

		// Save this for performance and easy destroying.
		mQuest.questProp = gameObj as GameObject;
		
		// Add avatar slot in case
		AvatarSlot slot = mQuest.questProp.GetComponent<AvatarSlot>();
		// A prop without an AvatarSlot defaults to the right hand mount.
		if(slot == null)
        {
			Debugger.LogError("Missing avatar slot in attached item. Attaching to right hand");
			slot = mQuest.questProp.AddComponent<AvatarSlot>();
			slot.category = ItemType.RightHand;
			slot.mountPoint = MountPointType.BONRhand; 
		}
		
		// Make sure the player isn't holding anything else right now.
		// This doesn't take care of the avatar wielding though.
		GSFPlayerItem itemOnAim = ActionItemManager.Instance.GetActionPlayerItem();
		if (itemOnAim != null)
        {
			NotificationService<bool>.Notify("Equip" + itemOnAim.oid, false);
			ActionItemManager.Instance.EnableActionStates(false);
		}

        // Put the prop in the players hand
        GameObject tempProp = GameObject.Instantiate(mQuest.questProp);
        AvatarSlot[] avatarSlots = tempProp.GetComponentsInChildren<AvatarSlot>(true);
        if (avatarSlots != null && avatarSlots.Length > 0)
        {
            // Find what the player is currently holding in that slot.
            GameObject curPP = DressAvatarManager.Instance.GetDressItem(avatarSlots[0].category, PlayerController.Instance.gameObject);

            // Save this so we can put it back later
            if (curPP != null)
            {
                // A copy of the current item is kept, named like the original, so it can be put
                // back later.
                mQuest.origDressItem = GameObject.Instantiate(curPP);
                mQuest.origDressItem.name = curPP.name;
            }
        }

        DressAvatarManager.Instance.DressUpItem(tempProp, PlayerController.Instance.gameObject);

		GameObject.Destroy(tempProp);
		
		// Tells other clients which asset the player now holds.
		SyncManager.Instance.SyncActionNotify(null, null, mQuest.template.oid, "ItemPlace", assetName.AsString());
		
		// Force the player to go into an idle state. This doesn't effect NPCs or other user idle states.
		// If you choose TapToGo and you return to your screen, your idle time is skipped ahead because you've been idle.
		CharacterAnimations anims = PlayerController.Instance.gameObject.GetComponent<CharacterAnimations>();
		if(anims != null)
		{
			if(anims.currentAnimationSet != null)
				mQuest.revertAnimationSetName = anims.currentAnimationSet.name;
			anims.ResetIdleTime();
		}
		
		End();
	}
}
