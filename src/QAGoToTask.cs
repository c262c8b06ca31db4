/*
 * Lets a tester send a quest OID to listeners and drive the task list through NotificationService
 * messages. An OID can be built from four inputs (three byte parts and a long) or from one long
 * input. Either form is published as "QACreateQuest". The scroll and NPC toggle buttons each
 * publish their own notification with a true payload.
 */
using System;

public class QAGoToTask : QAToolsUI
{
    public override void PrepareCallBacks()
    {
        AssignCallback("MoveToTask", MoveToTask);
        AssignCallback("MoveToTaskLong", MoveToTaskLong);
        AssignCallback("ScrollUp", ScrollUp);
        AssignCallback("ScrollDown", ScrollDown);
        AssignCallback("ToggleNPCTasks", ToggleNPCTasks);
    }

    private void MoveToTask(System.Object param)
    {
        string text = String.Empty;
        text = GrabInput("InputA");
        // byte.Parse throws on non-numeric text or on values outside 0 to 255. So "256" in InputA
        // stops the method before any OID is built or any notification is sent.
        byte a = byte.Parse(text);
        text = GrabInput("InputB");
        byte b = byte.Parse(text);
        text = GrabInput("InputC");
        byte c = byte.Parse(text);
        text = GrabInput("InputD");
        long d = long.Parse(text);

        // Build the OID...
        GSFOID oid = new GSFOID( a, b, c, d );
        // Create Quest...
        NotificationService<GSFOID>.Notify("QACreateQuest", oid);
    }

    private void MoveToTaskLong(System.Object param)
    {
        string text = GrabInput("InputLong");
        // long.Parse throws on empty or non-numeric text, stopping before the notification.
        long a = long.Parse(text);
        GSFOID oid = new GSFOID(a);
        // Create Quest...
        NotificationService<GSFOID>.Notify("QACreateQuest", oid);
    }

    private void ScrollUp(System.Object param)
    {
        // Lean on it!!!
        NotificationService<bool>.Notify("ScrollUpTaskList", true);
    }


    private void ScrollDown(System.Object param)
    {
        // Lean on it again!!!!
        NotificationService<bool>.Notify("ScrollDownTaskList", true);
    }

    private void ToggleNPCTasks(System.Object param)
    {
        UIButton togglebutton = owner.FindWidget("ToggleNPCTasks") as UIButton;
        if(togglebutton != null)
        {
            // The label names the mode the next click will select. On "Nearest NPC" the click
            // shows nearest-NPC tasks and relabels the button "All NPCs". Any other label text
            // falls to the all-NPC branch.
            if(togglebutton.text == "Nearest NPC")
            {
                togglebutton.text = "All NPCs";
                NotificationService<bool>.Notify("DisplayNearestNPCTasks", true);
            }
            else
            {
                togglebutton.text = "Nearest NPC";
                NotificationService<bool>.Notify("DisplayAllNPCTasks", true);
            }
        }
    }
}
