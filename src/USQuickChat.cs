/*
 * Makes one quick-chat row react to the mouse. Hovering swaps in a highlight face and the button
 * cursor; leaving restores the original face, removes the row picture's child widgets and resets
 * the cursor. Clicking plays the click sound and sends the sibling QuickChatText as a public quick
 * chat.
 */
using UnityEngine;

public class USQuickChat : UIScript
{
    private UISubPicture subpic;
    private UISubPicture arrow;
    private string originalFace;

    public override void OnInit()
    {
        subpic = owner as UISubPicture;
        // The face name is captured at init so that leaving hover can restore it.
        originalFace = subpic.face.name;
    }

    public override void OnHover(bool isOverWidget)
    {
        USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();

        if (isOverWidget)
        {
            subpic.SetFace("Panel MenuSelect", true);
            if (cursor != null)
            {
                cursor.SetFaces(CursorManager.buttonOverFace, CursorManager.buttonClickFace);
            }
        }
        else
        {
            subpic.SetFace(originalFace, true);
            subpic.DestroyAllWidgets();
            if (cursor != null)
            {
                cursor.ResetFaces();
            }
        }
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>(); 
        if (cursor != null)
        {
            cursor.ResetFaces();
        }
        SoundManager.Instance.PlayMapped("Default:onMouseClick", SoundManager.VolumeSource.Sounds, null);
        // The phrase is read from the QuickChatText widget under the same grid row.
        ChatManager.Instance.PublicQuickChat((subpic.parent.FindWidget("QuickChatText") as UITextArea).text);
    }
    
}
