/*
 * Click handler that asks MissionController for help with its mission oid.
 */
using UnityEngine;

public class USMissionInvite : UIScript
{
    public GSFOID oid;
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        MissionController.Instance.AskForHelp(oid);
    }
}
