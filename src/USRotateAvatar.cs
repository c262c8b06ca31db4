/*
 * Rotates the current avatar about Y from a UI slider. The slider value is kept in a static, so
 * every instance shows the same angle. The avatar's rotation at the first visible update is kept
 * as the base for all later angles.
 */
using UnityEngine;

public class USRotateAvatar : USFrameAwareScript
{
	// share among all the menu instances of USRotateAvatar
	private static float mGlobalSliderValue;

	private static bool initialized = false;
	private static Quaternion mOriginalRotation = Quaternion.identity;

	public override void OnUpdate(bool dimensionsChanged)
	{
		UISlider slider = owner as UISlider;
		if (slider == null)
		{
			Debugger.LogError("USRotateAvatar should be attached to UISlider.");
			return;
		}
		
		AvatarAssets currAvatarAsset = AvatarManager.Instance.GetCurrentAvatarAsset();
		
		if ((parentFrame.visible)
			&& (currAvatarAsset != null) && (currAvatarAsset.avatarGameObj != null)
			)
		{
			GameObject avatarGameObj = currAvatarAsset.avatarGameObj;

			if (!initialized)
			{
				initialized = true;
				mOriginalRotation = avatarGameObj.transform.rotation;
			}
			
			// Applied only when the value changes, so rotations made elsewhere are not overwritten
			// every frame.
			if (mGlobalSliderValue != slider.value)
			{
				mGlobalSliderValue = slider.value;
				
				// Maps 0..1 to +180..-180 degrees. For example, 0.75 gives (0.25 / 0.5) × -180 =
				// -90.
				float delta = (slider.value - 0.5f) / 0.5f * -180f;
				
				avatarGameObj.transform.rotation = mOriginalRotation * Quaternion.Euler(0, delta, 0);
			}
		}
		else
		{
			// just sync it with the stored slider value
			slider.value = mGlobalSliderValue;
		}
	}

}
