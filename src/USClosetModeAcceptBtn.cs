using UnityEngine;

/// <summary>
/// Confirm button for the dressing screen: saves the chosen avatar, moves consumables and the
/// action item across, then refreshes clothing and portrait.
/// </summary>
public class USClosetModeAcceptBtn : UIScript {
	
	private AvatarAssets mCurrAvAsset;

	public override void OnMouseClick(KeyCode key, Vector2 pos) {
		// Outside play mode the button only closes the home edit layout and returns to play;
		// nothing is saved.
		if(BuilderOptions.Instance.editMode != BuilderOptions.EditMode.Play) {
			HUDManager.Instance.RestorePortraitAndMiniMap();
			EventReceiver.TriggerEvent("PlayMode: Click", null);
			UIWidget widget = UIManager.Instance.root.FindWidget("root uiwidget HomeEdit_Layout");
			widget.DestroySelf();
			return;
		}
		
		// Input stays blocked from here until the save chain finishes; every branch below ends in
		// OnComplete.
		USHUDInterface.Instance.IgnoreInput(true);
		UIWidget dress = UIManager.Instance.root.FindWidget("root uiwidget DressYourZing_Layout");
		if (dress != null) dress.eventHandling = (uint)UIWidget.EventHandling.None;
		
	    EventReceiver.TriggerEvent("DressAvatarModeEvent: Click", null);
        USDressingArea.RunParticleEffects();
		mCurrAvAsset = DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets;

		// update the avatar if we need to
		if(ClientManager.Instance.player.activePlayerAvatar != AvatarManager.Instance.GSFPlayerAvatars[DressAvatarManager.Instance.originalAvatar]) {
			AvatarManager.Instance.UpdateAvatar(new GSFSession.CallResponseHandler(AvatarUpdated), mCurrAvAsset.gsfPlayerAvatar.oid);
		}
		else {
			// Same avatar: the swap steps are skipped and the flow goes straight to outfit
			// handling.
			RestoreConsumablesCallback(null);
		}
	}

    public void LoadAvatarCallback(GameObject avatar, object param) {
        AvatarAssets avAssets = (AvatarAssets)param;
        DressAvatarManager.Instance.DressAttire(avatar, avAssets.currentlyWorn.Clothes, true);
        AvatarManager.Instance.activeAvatarObject = avatar;
    }
		
	private void ReloadAvatar() {
		if(DressAvatarManager.Instance.AvatarSwitcher.Avatars != null) {
			DressAvatarManager.Instance.AvatarSwitcher.OnClose();
		}
	}
	
	private void OnComplete() {	
		Outfit gsfOutfit = mCurrAvAsset.outfits.GetOutfit(mCurrAvAsset.gsfPlayerAvatar.outfitNo);
		if (gsfOutfit != null) {
			gsfOutfit.Clone(mCurrAvAsset.currentlyWorn);
		}
		ReloadAvatar();
	}
	
	/// <summary>
	/// Server callback after the avatar swap; the client is briefly pointed back at the original
	/// avatar so its consumables and action item are removed from it.
	/// </summary>
	public void AvatarUpdated(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		// reset the active avatar in the client to the current one
		ClientManager.Instance.player.activePlayerAvatar = AvatarManager.Instance.GSFPlayerAvatars[DressAvatarManager.Instance.originalAvatar];
		
		// un-equip the current action item
		GSFPlayerItem actionItem = ActionItemManager.Instance.GetActionPlayerItem();
		if(actionItem != null) NotificationService<bool>.Notify("Equip" + actionItem.oid, false);
		
		// remove all equipped consumables
		ConsumableItemsManager.Instance.RemoveConsumables(new ConsumableItemsManager.ConsumableItemsCallback(RemoveConsumablesCallback), null);
	}

	/// <summary>
	/// Only after removal is the chosen avatar made active, so restored consumables are sent for
	/// the new avatar.
	/// </summary>
	private void RemoveConsumablesCallback(object callData) {
		// change the avatar's info back to what it actually is as we need the new data to be sent to the server
		ClientManager.Instance.player.activePlayerAvatar = mCurrAvAsset.gsfPlayerAvatar;
		
		// re-wear all consumables we wanted to
		ConsumableItemsManager.Instance.RestoreConsumables(new ConsumableItemsManager.ConsumableItemsCallback(RestoreConsumablesCallback), null);
	}
	
	private void RestoreConsumablesCallback(object callData) {
		// re-equip the action item if we need to
		GSFPlayerItem actionItem = ActionItemManager.Instance.GetActionPlayerItem();
		if(actionItem != null) NotificationService<bool>.Notify("Equip" + actionItem.oid, true);

		// Worn clothes already match the saved outfit, so the dress update and portrait refresh
		// are skipped.
		if(mCurrAvAsset.currentlyWorn.IsEqual(mCurrAvAsset.outfits.GetOutfit(mCurrAvAsset.gsfPlayerAvatar.outfitNo))) {
			OnComplete();
			return;
		}
		
		mCurrAvAsset.PortraitUpdateNeeded();
		
		// destoy any lingering animations
		Animation anim = mCurrAvAsset.avatarGameObj.GetComponentInChildren<Animation>();
		// GetComponentInChildren can return null, so a rig without an Animation is skipped here.
		if(anim != null && anim.gameObject.GetComponent<MannequinAnimations>() != null) {
			GameObject.Destroy(anim.gameObject.GetComponent<MannequinAnimations>());
		}

        new DressUpdate(mCurrAvAsset, new DressUpdate.OnComplete(OnComplete));
	}
}
