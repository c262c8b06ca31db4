/*
 * On click, checks the character name the player typed. Locally it must be 1 to 16 ASCII letters,
 * and then the server vets it. While the server check runs, the name button is disabled. A pass
 * stores the name in SelectionsManager, sends an analytics event, selects on IntroAvatarRotator
 * and announces SetPlayerName. A rejection re-enables the button and shows a warning dialog.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class USValidateName : USFrameAwareScript
{
    private const string cBadName = "Your Zing's name must be 16 letters or less. No numbers or spaces.";
    private const string cBadWordsName = "Your Zing name has a word in it that you can't use.  Try a new one or click the random button.";
    
    private UIWidget mRoot = null;
    private UIEditableArea mNameInput = null;

    public override void OnInit()
    {
        // The name widget is looked up under this frame on the first click and cached.
        mRoot = parentFrame;
    }


    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        // Check name field
        if (mNameInput == null)
        {
            mNameInput = mRoot.FindWidget("Name Input") as UIEditableArea;
            if (mNameInput == null)
            {
                Debug.LogError("USValidateName: Name input not found");
            }
        }
        if (mNameInput != null)
        {
            // Only black text counts; text in any other color reads as empty and fails the
            // pattern, which needs at least one letter.
            string name = mNameInput.textColor == Color.black ? mNameInput.text : string.Empty;

            // validate...
            if (System.Text.RegularExpressions.Regex.IsMatch(name, "^[a-zA-Z]{1,16}$"))
            {
                // The button is disabled only when a server call goes out, so the local failure
                // path has nothing to re-enable.
                EventReceiver.TriggerEvent("NameButtonDisabled");
                IntroServiceCallManager.Instance.ValidateName(name, NameHandler, null);
            }
            else
            {
                DisplayError(cBadName);
            }
        }
    }


    /// <summary>
    /// Server callback; callData is the null passed above. A pass stores mNameInput.text as read
    /// now, without the color check.
    /// </summary>
    private void NameHandler(bool valid, object callData)
    {
        if (valid)
        {
            SelectionsManager.Instance.avatarName = mNameInput.text;
            BIManager.Instance.SendGoogleAnalytics("/zing_selected");
            
            // The rotator select runs only when an IntroObjectController instance exists.
            if (IntroObjectController.Instance != null)
            {
                IntroAvatarRotator.Instance.Select(IntroAvatarRotator.MoveType.Name);
            }

            EventReceiver.TriggerEvent("SetPlayerName", SelectionsManager.Instance.avatarName);
        }
        else
        {
            EventReceiver.TriggerEvent("NameButtonEnabled");
            DisplayError(cBadWordsName);
        }
    }


    private void DisplayError(string message)
    {
        // Opens a warning dialog titled Error with the given message.
        MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, "Error", message);
    }
}
