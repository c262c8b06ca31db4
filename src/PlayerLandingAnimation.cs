using UnityEngine;

using System.Collections;

/// <summary>
/// Plays the landing animation on entry, then gives input back to the player after a fixed delay.
/// </summary>
public class PlayerLandingAnimation : MonoBehaviour
{
	public string landingAnimation = "cheer";
	void Start()
    {
        // Notified before anything else, so listeners learn of the load even when the animation
        // setup below is skipped.
        NotificationService<string>.Notify("loginAnimationIsLoaded", "PlayerLandingAnimation");

        // The facing helper is only added when no announcements layout is up, no zone is current
        // and a local player exists.
        if(UIManager.Instance.root.FindWidget("root uiwidget Announcements_Layout") == null)
        {
            if(ZoneManager.Instance.currentZone == null && PlayerController.Instance != null)
            {
                Animation animation = PlayerController.Instance.gameObject.GetComponentInChildren <Animation>();
                if (animation != null)
                {
                    GameObject player = animation.gameObject;
                    // Guard against stacking a second FaceOppositeDirection on the animated model.
                    if (player.GetComponent<FaceOppositeDirection>() == null)
                    {
                        FaceOppositeDirection fop = player.AddComponent<FaceOppositeDirection>();
                        fop.destroyOnAnyKey = true;
                    }
                }
            }
        }

        // DontRequireReceiver keeps this from logging an error when no component on this object
        // handles OnAnimation.
        SendMessage("OnAnimation", landingAnimation, SendMessageOptions.DontRequireReceiver);
		USDressingArea.loading = false;
        StartCoroutine(PostLanding(2.0f));	//extend the time to player can see HellGate and/or teleport beam animation

        // The coroutine still runs once the component is disabled, so PostLanding will complete.
        enabled = false;

        // when teleport in (not via login), override landing animation and input
        PlayerController.ignoreInput = true;
	}
	
	IEnumerator PostLanding(float waitTime)
	{
		// for rift login we play a landing animation (e.g. Opera Dressup "CHEER"),
		// upon animation complete, we must reenable player controller input.
		
		yield return new WaitForSeconds(waitTime);

        // Input must be restored even when PlayerController.Instance is gone, because ignoreInput
        // is static.
        PlayerController.ignoreInput = false;
		if(PlayerController.Instance != null)
		{
			// when teleport from login, player wouldn't move with the platform, below line fixes it.
			PlayerController.Instance.ignoreVelocity = false;
		}
		
		if(!USTutorialInterface.autoDisplay)
		{
        	TaskGUI.Instance.ToggleNewTaskAlertVisibility(true);
		}
        // to clean up the scripts after the opening rift animation
        NotificationService<object>.Notify("TransitionComplete", gameObject);
        
        // Runs last, after listeners of TransitionComplete have cleaned up.
        ConsumableItemsManager.Instance.UpdatePlayer( ClientManager.Instance.player.oid, true, true );
	}
}
