/*
 * Journal tab button: on left-button release it plays the tab sound and switches the journal to
 * switchTo, unless that tab is already current. The target tab comes from the serialized "Switch
 * To" node.
 */
using UnityEngine;

class USJournalSwitch : UIScript
{
    public Journal.Tabs switchTo = Journal.Tabs.Profile;

    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        base.OnMouseButton(key, pos, isDown);

		if (key == KeyCode.Mouse0 && !isDown && JournalManager.Instance.currentTab != switchTo)
        {
		    SoundManager.Instance.PlayMapped("JournalTabSwitch:onMouseClick", SoundManager.VolumeSource.Sounds, null);
		    JournalManager.Instance.currentTab = switchTo;
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        if (node.TagIs("Switch To"))
        {
            // Names must match exactly, with case; an unknown name, such as "friends", falls to
            // default and keeps the earlier value, which starts as Profile.
            switch(node.AsString())
            {
                case "Registration":
                    switchTo = Journal.Tabs.Registration;
                    break;

                case "Achievements":
                    switchTo = Journal.Tabs.Achievements;
                    break;

                case "Collections":
                    switchTo = Journal.Tabs.Collections;
                    break;

                case "Friends":
                    switchTo = Journal.Tabs.Friends;
                    break;
                    
                case "Profile":
                    switchTo = Journal.Tabs.Profile;
                    break;
                case "AccountLinking":
                    switchTo = Journal.Tabs.AccountLinking;
                    break;

                default:
                    break;
            }
        }
    }
}
