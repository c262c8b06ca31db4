/*
 * Flashes a flat colour over a UIPicture each time ActivateTinting is notified and leaves the fade
 * to USFadeInAndOut. Colour and duration are read from the layout.
 */
using UnityEngine;

public class USGameNixTint : UIScript
{
    #region Private Fields

    /// <summary>
    /// Without layout values: a one-second delay and a fully transparent colour.
    /// </summary>
    private float mDuration = 1f;

    private Color mColour = Color.clear;

    #endregion Private Fields

    #region Public Override Functions

    public override void OnInit()
    {
        NotificationService<bool>.AddListener("ActivateTinting", TintingHandler);
    }

    public override void OnDestroy()
    {
        NotificationService<bool>.RemoveListener("ActivateTinting", TintingHandler);
    }

    private void TintingHandler(bool param)
    {
        if (owner is UIPicture)
        {
            UIPicture picture = (UIPicture)owner;

            // A 1x1 texture with clamp wrapping and point filtering stretches to a uniform colour;
            // the notification value itself is ignored.
            Texture2D colourize = new Texture2D(1, 1);
            colourize.SetPixel(0, 0, mColour);
            colourize.wrapMode = TextureWrapMode.Clamp;
            colourize.filterMode = FilterMode.Point;
            colourize.Apply();

            picture.texture = colourize;

            USFadeInAndOut fadeScript = picture.AddScript<USFadeInAndOut>();
            fadeScript.delay = mDuration;
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        if (node.TagIs("Colour"))
        {
            mColour = node.AsColor();
        }
        else if (node.TagIs("Duration"))
        {
            mDuration = node.AsFloat();
        }
    }

    #endregion Public Override Functions
}
