/*
 * When an editable area gains focus and its text colour is not black, clears the text and sets the
 * colour to black; after that, later focus events leave the text alone.
 */
using UnityEngine;

public class USClearOnFocus : UIScript
{
    public override void OnFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            return;
        }
        if (base.owner is UIEditableArea)
        {
            UIEditableArea editableArea = (UIEditableArea)base.owner;
            if (editableArea.textColor != Color.black)
            {
                editableArea.text = string.Empty;
                editableArea.textColor = Color.black;
            }
        }
    }
}
