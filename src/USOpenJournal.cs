/*
 * Journal button: on left-button release it toggles the journal open at the Profile tab, unless
 * the dressing area is loading.
 */
using UnityEngine;

public class USOpenJournal : UIScript
{
    public override void OnInit()
    {
        return;
    }

    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        if (key == KeyCode.Mouse0
            && isDown == false)
        {
            if (USDressingArea.loading == false)
            {
                JournalManager.Instance.Toggle(true, Journal.Tabs.Profile);
            }
        }
    }
}
