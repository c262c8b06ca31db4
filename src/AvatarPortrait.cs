/*
 * Polls each frame for a GameObject named "Portrait Camera". Once found, it moves the camera under
 * this avatar's animation object, or under this object if there is none, and keeps the camera's
 * previous local offset and rotation. It then tells the camera's PlayerAvatarCam whether the
 * player is mounted.
 */
using UnityEngine;

public class AvatarPortrait : MonoBehaviour
{
	private GameObject mPortraitCam;
    private bool wasMounted = false;
	void Update()
	{
		if (mPortraitCam == null)
		{
			mPortraitCam = GameObject.Find("Portrait Camera");
		}
			
		if (mPortraitCam != null)
		{
			ChangeParent();

			// The camera stays under the avatar, and this component removes itself, so all of this
			// runs at most once.
			Destroy(this);
		}
	}
	
	private void ChangeParent()
	{
            GameObject animObject = Tools.GetAnimationObject( gameObject );

            if (animObject == null)
            {
                animObject = gameObject;
                Debugger.LogWarning("Owner has no animation component.");
            }
        
            // Setting parent preserves world placement, so the old local values are saved and
            // reapplied relative to the new parent.
            Vector3 pos = mPortraitCam.transform.localPosition;
            Quaternion rot = mPortraitCam.transform.localRotation;

            mPortraitCam.transform.parent = animObject.transform;
            mPortraitCam.transform.localPosition = pos;
            mPortraitCam.transform.localRotation = rot;

            if (LDScriptManager.Instance.playerMounted)
            {
                PlayerAvatarCam paCam = mPortraitCam.GetComponent<PlayerAvatarCam>();
                if (paCam != null)
                {
                    wasMounted = true;
                    paCam.LDAnimationEventHandler(true);
                }
            }
            else
            {
                PlayerAvatarCam paCam = mPortraitCam.GetComponent<PlayerAvatarCam>();
                if (paCam != null && wasMounted)
                {
                    paCam.LDAnimationEventHandler(false);
                    wasMounted = false;
                }
            }
            Destroy(this);
	}
}
