 /*
  * Hit-tests a sub-picture by the alpha of its own texture rather than by its rectangle. Each fill
  * that draws the face records the last four vertices it appended. FindWidget then asks
  * IsInsideWidget, which maps the cursor through the first and third recorded corners into texture
  * coordinates and samples alpha there. Until a fill has recorded corners, no point counts as
  * inside.
  */
 using UnityEngine;
using System.Collections.Generic;

internal class UIBoundaryCheckHelpSubPicture : UISubPicture
{
    /// <summary>
    /// Corner vertices from the latest fill, oldest first; IsInsideWidget reads entries 0 and 2 as
    /// opposite corners.
    /// </summary>
    private List<UIQueue.Vertex> mapCoord = new List<UIQueue.Vertex>();

    public UIBoundaryCheckHelpSubPicture()
        : base()
    {
    }

    public override UIWidget FindWidget(Vector2 pos, bool onlyEventReceivers)
    {
        if (!onlyEventReceivers || eventHandling != (uint)EventHandling.None)
        {
            if (visible && IsInsideWidget(pos))
            {
                if (mChildren != null)
                {
                    // Children are tried from last to first, so a later child wins where children
                    // overlap.
                    for (int i = mChildren.Count; i > 0; )
                    {
                        UIWidget retVal = mChildren[--i].FindWidget(pos, onlyEventReceivers);

                        if (retVal != null)
                        {
                            return retVal;
                        }
                    }
                }

                if (!onlyEventReceivers || eventHandling == (uint)EventHandling.All)
                {
                    return this;
                }
            }
        }
        return null;
    }

    public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
    {
        if (mSkin != null && mFace != null && tex != null && tex == mSkin.texture && currentLayer == layer)
        {
            base.OnFill(currentLayer, tex, verts);
            // The corner vertices are captured again on every fill that draws this face, so they
            // follow moves, resizes and scrolls.
            mapCoord.Clear();
            UIQueue.Vertex tempV4 = new UIQueue.Vertex();
            if (verts.Count >= 4)
            {
                // Takes the four vertices that base.OnFill appended last, from Count-4 up to
                // Count-1.
                for (int i = 4; i >= 1; --i)
                {
                    UIQueue.Vertex v = verts[verts.Count - i];
                    tempV4.tc = new Vector2(v.tc.x, v.tc.y);
                    tempV4.pos = new Vector3(v.pos.x, v.pos.y, v.pos.z);
                    mapCoord.Add(tempV4);
                }
            }
        }
    }

    private bool IsInsideWidget(Vector2 pos)
    {
        if (!mRegion.Contains(pos)) return false;
        if (mapCoord.Count < 3) return false;
        if (texture == null) return false;

        float posX = pos.x;
        // Example: corners at x 0 and 100 with u 0.25 and 0.5; a cursor at x 50 gives ratioX 0.5
        // and ptX 0.375.
        float ratioX = Mathf.Abs(posX - mapCoord[0].pos.x) / Mathf.Abs(mapCoord[0].pos.x - mapCoord[2].pos.x);
        float posY = pos.y;
        float ratioY = Mathf.Abs(posY - mapCoord[0].pos.y) / Mathf.Abs(mapCoord[0].pos.y - mapCoord[2].pos.y);
        float ptX = ratioX * Mathf.Abs(mapCoord[0].tc.x - mapCoord[2].tc.x) + mapCoord[0].tc.x;
        // ptY comes out negative and is negated when sampling, so v runs downward from the first
        // corner's v.
        float ptY = ratioY * Mathf.Abs(mapCoord[0].tc.y - mapCoord[2].tc.y) - mapCoord[0].tc.y;

        Color col = texture.GetPixelBilinear(ptX, -ptY);
        return (col.a > 0);
    }
}
