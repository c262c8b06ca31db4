/*
 * Handles a click on a dressing-mode button whose mode comes from the Mode setting. Any mode other
 * than SwitchAvatar raises the click mode event and makes sure the avatar's animated object
 * carries MannequinAnimations.
 */
using UnityEngine;

public class USSetDressAvatarMode : USFrameAwareScript {
	private DressAvatarManager.Mode mMode;
	
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		AvatarAssets current = DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets;
		if (current == null)
			return;
		
		//-----------
		//Apply Mannequin Animations
		Animation anim = current.avatarGameObj.GetComponentInChildren<Animation>();
		
		if (mMode != DressAvatarManager.Mode.SwitchAvatar)
		{
			EventReceiver.TriggerEvent("DressAvatarModeEvent: Click");

			// A pet without an Animation in its children gets no mannequin animations.
			if (anim != null && anim.gameObject.GetComponent<MannequinAnimations>() == null)
			{
				anim.gameObject.AddComponent<MannequinAnimations>();
			}	
			
			CompleteModeChange();
		}
		
		// Runs for every mode, SwitchAvatar included, as long as an avatar is current.
		if (TutorialBase.arrow != null)
		{
			HUDManager.Instance.ToggleTutorialArrow(false);
		}
	}
	
	void CompleteModeChange()
	{
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Mode"))
		{
			string m = node.AsString();
			// Strings other than these two leave mMode at its default.
			if (m == "Outfit")
			{
				mMode = DressAvatarManager.Mode.Outfit;
			}
			else if (m == "Switch Avatar")
			{
				mMode = DressAvatarManager.Mode.SwitchAvatar;
			}
		}
	}
}
