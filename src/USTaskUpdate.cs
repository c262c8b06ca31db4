/*
 * On init, posts its owner widget under USTaskUpdate:Initialized, where USTaskVariables picks it
 * up as its counter text area.
 */
using UnityEngine;

public class USTaskUpdate : UIScript
{
    public USTaskUpdate()
    {
    }

    public override void OnInit()
    {
        base.OnInit();

        NotificationService<UIWidget>.Notify("USTaskUpdate:Initialized", this.owner);
    }
}
