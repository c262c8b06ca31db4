/*
 * A button on the zone map that reacts to the mouse only over opaque pixels of its image. Clone
 * replaces an existing button with one of this type under the same parent. MouseOnButton samples
 * the face's region of the texture under the mouse. OnHover() passes hover to the base button only
 * when that pixel has any alpha.
 */
using UnityEngine;

public class ZoneMapNavigationButton : UIButton
{
    private enum NavigationButtonState
    {
        NotCaptured = 0,
        Transparent,
        Opaque
    }

    UIFace face
    {
        get
        {
            return mImage.face;
        }
    }

    Texture2D texture
    {
        get
        {
            return mImage.texture;
        }
    }

    /// <summary>
    /// Takes over the original's skin, prefix, rect, tooltip and its script instances, adds
    /// USBringToFrontOfSiblings, then destroys the original. The new widget's name is the old name
    /// plus Clone.
    /// </summary>
    public static ZoneMapNavigationButton Clone(UIButton button)
    {
        // cache button values
        UISkin skin = button.skin;
        Rect pos = button.relativeRect;
        string prefix = button.prefix;
        string tooltip = button.tooltip;
        string name = button.name;

        ZoneMapNavigationButton newWidget = button.parent.AddWidget<ZoneMapNavigationButton>(name + "Clone");

        //scripts
        if (button.scripts != null)
        {
            foreach (UIScript script in button.scripts)
            {
                // Adding and then removing a throwaway script leaves a scripts list to which the
                // originals can be added.
                if (newWidget.scripts == null)
                {
                    UIScript temp = newWidget.AddScript(script.GetType());
                    newWidget.RemoveScript(temp);
                }
                newWidget.scripts.Add(script);
            }

        }

        // set cached values
        newWidget.skin = skin;
        newWidget.prefix = prefix;
        newWidget.relativeRect = pos;
        newWidget.tooltip = tooltip;
        newWidget.AddScript<USBringToFrontOfSiblings>();
        // destroy button
        button.DestroySelf();



        return newWidget;
    }

    private ZoneMapNavigationButton.NavigationButtonState IsTransparent(Vector2 pos)
    {
        if (!region.rect.Contains(pos))
        {
            return NavigationButtonState.NotCaptured;
        }

        // Finds the texture pixel: x runs right from the face's corner inside its border, and y is
        // flipped because texture rows count from the bottom. E.g. a face at (10,20) with border
        // 2, texture height 256 and offset (5,7) samples (17,227).
        int xOnButton = (int)(pos.x - region.rect.xMin);
        int yOnButton = (int)(pos.y - region.rect.yMin);
        int xStartOnTexutre = (int)face.position.x + face.border;
        int yStartOnTexutre = texture.height - (int)face.position.y - face.border;

        if (xStartOnTexutre + xOnButton < 0)
        {
            Debug.LogError("IsTexturePointTransparent ERROR! xStartOnTexutre + xOnButton < 0");
            return NavigationButtonState.NotCaptured;
        }
        else
        {
            // Get the texture's pixel at the mouse position
            Color color = texture.GetPixel(xStartOnTexutre + xOnButton, yStartOnTexutre - yOnButton);

            // Only fully transparent pixels, with alpha exactly 0, let the mouse pass through.
            if (color.a == 0)
            {
                return NavigationButtonState.Transparent;
            }

            return NavigationButtonState.Opaque;
        }
    }

    public bool MouseOnButton()
    {
        return IsTransparent(Mouse.Instance.position / UIManager.Instance.resolutionScale) == NavigationButtonState.Opaque;
    }

    /// <summary>
    /// Ignores hover reports from the UI system; hover is driven only by the parameterless OnHover.
    /// </summary>
    public override bool OnHover(bool isOverWidget)
    {		
        return true;
    }

    public void OnHover()
    {
        // Calls the UIButton implementation directly, which skips the override above.
        base.OnHover(MouseOnButton());
    }
}
