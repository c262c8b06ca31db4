/*
 * Unless the player is paused, shows message in a dialog of messageType titled LD Message, then
 * sets how long the current timed message stays.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Message Dialog")]
public class LDMessageDialog : LDScript
{
    public MessageDialogManager.MessageType messageType = MessageDialogManager.MessageType.TimedWarning;

    public string message = string.Empty;

    public float messageDuration = 0f;

    public override void StartScript()
    {
        if (PlayerController.isPaused)
        {
            return;
        }
        
        MessageDialogManager.Instance.Create(messageType, "LD Message", message, true);

        TimedWarningMessage twm = (TimedWarningMessage) MessageDialogManager.Instance.GetCurrentTimedMessage();

        if(twm != null)
        {
             // A duration of 0 or less falls back to 6, so the default field value gives 6
             // seconds.
             if(messageDuration > 0)
             {
                twm.delay = messageDuration;
             } 
             else
             {
                twm.delay = 6;
             }
        }
    }

    public override void EndScript()
    {
        goToNextScript();
    }
}
