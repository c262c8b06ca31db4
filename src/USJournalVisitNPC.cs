/*
 * Teleports the player to an NPC from the journal with a staged effect. A click stores its
 * position and starts a timeline. At 0 s it closes the journal, stops input, culls the Avatar
 * layer from the main camera, hides the name tag and shows smoke at the player. At 1 s the
 * inherited teleport runs, and at 2 s smoke shows at the target. At 2.5 s the camera, input and
 * name tag are restored and the NPC-teleport flag is cleared.
 */
using UnityEngine;

public class USJournalVisitNPC : USTeleport
{
    private Vector2 widgetPos;

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        widgetPos = pos;

        USNpcTeleport.Active = true;
        HandleTeleportSpawn();
    }

	void HandleTeleportSpawn()
    {
        TimeLine line = new TimeLine( "TeleportPosition" );
		line.Add(0, new TimeLineAction(StartTeleportation));
		line.Add(1, new TimeLineAction(TeleportPlayer));
		line.Add(2, new TimeLineAction(ShowTeleportationSmoke));
		line.Add(2.5f, new TimeLineAction(ShowPlayer));
		line.Start();
    }

	void StartTeleportation(TimeLineAction action)
    {
        if (HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.Journal)
        {
            JournalManager.Instance.Close();
        }

        PlayerController.ignoreInput = true;
        // Clears the Avatar layer's bit; & 31 keeps the shift within a 32-bit mask. ShowPlayer
        // sets the same bit again.
        CameraController.Instance.GetComponent<Camera>().cullingMask &= ~(1 << (RaycastLayer.Avatar & 31));

        EntityName yourName = PlayerController.Instance.gameObject.GetComponent<EntityName>();

        if (yourName != null)
        {
            yourName.visible = false;
        }

        TeleportationSmoke.Instance.Display(PlayerController.Instance.transform.position);
    }

    void TeleportPlayer(TimeLineAction action)
    {
        // Runs the inherited click with the position saved earlier, because a timeline action
        // carries no position.
        base.OnMouseClick(KeyCode.None, widgetPos);
    }

    void ShowTeleportationSmoke(TimeLineAction action)
    {
        GameObject target = PlayerController.target;
        TeleportationSmoke.Instance.Display(target.transform.position);
    }

    void ShowPlayer(TimeLineAction action)
    {
        CameraController.Instance.GetComponent<Camera>().cullingMask |= 1 << (RaycastLayer.Avatar & 31);
        PlayerController.ignoreInput = false;
        USNpcTeleport.Active = false;

        EntityName yourName = PlayerController.Instance.gameObject.GetComponent<EntityName>();

        if (yourName != null)
        {
            yourName.visible = true;
        }
    }

}
