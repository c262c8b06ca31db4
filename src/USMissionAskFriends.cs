/*
 * Click handler that passes its mission oid, text and image URL to MissionController.AskFriends.
 */
using UnityEngine;

public class USMissionAskFriends : UIScript
{
    public GSFOID oid;
    public string text;
    public string imageUrl;
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        MissionController.Instance.AskFriends(oid, text, imageUrl);
    }
}
