using UnityEngine;

public class USSwitchLeft : UIScript {
	public override void OnMouseClick(KeyCode key, Vector2 pos) {			
		// Both buttons raise the same two events after stepping, so listeners refresh for the
		// newly shown pet.
		DressAvatarManager.Instance.AvatarSwitcher.StepLeft();
		EventReceiver.TriggerEvent("AvatarSwitched Event");
		// adjust the icons after changing avatars
		EventReceiver.TriggerEvent("RefreshOutfitIcons");
	}
}

public class USSwitchRight : UIScript {
	public override void OnMouseClick(KeyCode key, Vector2 pos) {
		DressAvatarManager.Instance.AvatarSwitcher.StepRight();
		EventReceiver.TriggerEvent("AvatarSwitched Event");
		// adjust the icons after changing avatars
		EventReceiver.TriggerEvent("RefreshOutfitIcons");
	}
}
