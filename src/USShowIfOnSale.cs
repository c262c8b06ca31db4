/*
 * At init, shows its widget only if the membership-sale bit is set in the event flags.
 */
using UnityEngine;

public class USShowIfOnSale : UIScript
{
    public override void OnInit()
    {
        owner.visible = (GameSettings.EventMembershipSale & GameSettings.eventsFlag) != 0;
    }
}
