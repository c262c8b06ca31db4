/*
 * Translates the owner's text and tooltip in place at init, passing each current string to
 * Localization.Instance.Get as its key and writing the result back. Which fields change depends on
 * the owner's widget type, tested in the order below. An owner of none of these types is left
 * unchanged.
 */
using UnityEngine;


public class USLocalizedText : UIScript
{

    public override void OnInit()
    {
        if (owner is UILabel)
        {
            UILabel label = (UILabel)owner;
            label.text = Localization.Instance.Get(label.text);
            label.tooltip = Localization.Instance.Get(label.tooltip);
        }
        else if (owner is UIButton)
        {
            UIButton button = (UIButton)owner;
            button.text = Localization.Instance.Get(button.text);
            button.tooltip = Localization.Instance.Get(button.tooltip);
        }
        else if (owner is UIInput)
        {
            // An input only has its tooltip looked up; its text is left as it is.
            UIInput input = (UIInput)owner;
            input.tooltip = Localization.Instance.Get(input.tooltip);
        }
        else if (owner is UICustomBitmapFont)
        {
            UICustomBitmapFont bitmapFont = (UICustomBitmapFont)owner;
            bitmapFont.text = Localization.Instance.Get(bitmapFont.text);
            // SetChars is given the translated text, so it has to come after the assignment above
            // rather than before it.
            bitmapFont.SetChars(bitmapFont.text);
            bitmapFont.tooltip = Localization.Instance.Get(bitmapFont.tooltip);
        }
        else if (owner is UIBitmapFont)
        {
            UIBitmapFont bitmapFont = (UIBitmapFont)owner;
            bitmapFont.text = Localization.Instance.Get(bitmapFont.text);
            bitmapFont.SetChars(bitmapFont.text);
            bitmapFont.tooltip = Localization.Instance.Get(bitmapFont.tooltip);
        }
        else if (owner is UISubPicture)
        {
            UISubPicture subPicture = (UISubPicture)owner;
            subPicture.tooltip = Localization.Instance.Get(subPicture.tooltip);
        }
    }
}
