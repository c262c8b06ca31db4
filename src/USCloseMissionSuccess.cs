/*
 * Closes the mission-success screen on click. It clears the completing flag, checks for new
 * missions, removes the front frame and hides the mission HUD. It then has the player cheer, posts
 * a notification, and starts a multiplayer reward sequence for the completed mission's quest.
 */
using UnityEngine;

public class USCloseMissionSuccess : UIScript
{
	public USCloseMissionSuccess()
	{
	}
	
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
        MissionController.Instance.AlreadyCompletingMission = false;
        // Check new missions again
        MissionController.Instance.CheckForNewMissions();
		// Remove the Mission Success UI
        UIManager.Instance.RemoveFrontFrameAt(0);
		// Remove the Mission HUD
		HUDManager.Instance.ToggleMissionDetailsHUD(false);
		
		// Do Emote:Cheer
        PlayerController.Instance.GetComponent<EmoteController>().DoEmote("cheer", false);
        NotificationService<bool>.Notify("CloseMissionSuccess", true);

        // The sequence must be initialized for this quest's oid before Begin is called.
        RewardSequenceAsyncManager.Instance.InitializeMultiplayerRewardSequence(MissionController.Instance.completedMission.missionPlayerQuest.oid);
        RewardSequenceAsyncManager.Instance.Begin(false);
	}
}
