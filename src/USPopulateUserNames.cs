/*
 * On click, sends each stored user name to its numbered slot event, starting at "Set User Name 1".
 */
using UnityEngine;

public class USPopulateUserNames : UIScript
{
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        int index = 1;

        foreach (string str in UserNameManager.Instance.userNames)
        {
            EventReceiver.TriggerEvent("Set User Name " + index, str);
            ++index;
        }
    }
}
