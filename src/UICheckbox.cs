/*
 * Two-state box built on the sticky button logic of UIButton. Its State enum puts Checked on the
 * same bit as UIButton.State.Pressed, so the inherited press handling sets and clears Checked.
 * SetState raises OnValueChange whenever that bit changes. OnUpdate splits the area between the
 * box image and the label, and OnFill layers the enabled, highlighted and checked faces.
 */
using UnityEngine;

public class UICheckbox : UIButton
{
    /// <summary>
    /// Bit values must match UIButton.State, because the inherited mouse code tests those bits.
    /// </summary>
    public enum State : int {
        Enabled = 1 << 0,
        Highlighted = 1 << 1,
        Checked = 1 << 2,
    }

    /// <summary>
    /// Hides UIButton.suffix with equal entries; index 3 serves as the checked face.
    /// </summary>
    public static string[] suffix = { ": Disabled", ": Enabled", ": Highlighted", ": Pressed" };

    public UICheckbox() : base()
    {
        prefix = "Checkbox";
        // Sticky makes clicks toggle. The first press checks the box and sets the ignore flag, so
        // its release keeps the check. The next press clears the flag, and its release inside the
        // box unchecks it.
        sticky = true;
        alignment = TextAnchor.MiddleLeft;
        mLabel.horizontalPadding = 2;
    }

    public bool isChecked { get { return GetState(State.Checked); } set { SetState(State.Checked, value); } }

    public bool SetState(State state, bool value) { return SetState((uint)state, value); }

    public override bool SetState(uint state, bool value)
    {
        if (base.SetState(state, value))
        {
            // OnValueChange runs only after an actual change that touched Checked, including mouse
            // presses that pass Pressed|Highlighted.
            if ((state & (uint)State.Checked) != 0) OnValueChange();
            return true;
        }
        return false;
    }

    public bool GetState(State newState) { return GetState((uint)newState); }

    public override bool OnUpdate(bool dimensionsChanged)
    {
        // Edges move only when the dimensions change. The offsets equal the calculated height and
        // sit at the right for MiddleRight and at the left otherwise.
        if (dimensionsChanged)
        {
            float height = region.calculatedHeight;

            if (alignment == TextAnchor.MiddleRight)
            {
                mImage.region.SetLeft(1, -height);
                mLabel.region.SetRight(1, -height);
            }
            else
            {
                mImage.region.SetRight(0, height);
                mLabel.region.SetLeft(0, height);
            }
        }

        mImage.Update(mRegion, dimensionsChanged);

        mLabel.Update(mRegion, dimensionsChanged);
        return false;
    }

    public override void OnFill(int currentLayer, Texture tex, System.Collections.Generic.List<UIQueue.Vertex> verts)
    {
        if (layer == currentLayer && tex == mImage.texture)
        {
            if ((mState & (uint)State.Enabled) != 0)
            {
                mImage.SetFace(prefix + suffix[1]);
                mImage.OnFill(currentLayer, tex, verts);

                // Faces are appended in turn, so the highlight and check faces draw over the
                // enabled face.
                if ((mState & (uint)State.Highlighted) != 0)
                {
                    mImage.SetFace(prefix + suffix[2]);
                    mImage.OnFill(currentLayer, tex, verts);
                }

                if ((mState & (uint)State.Checked) != 0)
                {
                    mImage.SetFace(prefix + suffix[3]);
                    mImage.OnFill(currentLayer, tex, verts);
                }
            }
            else
            {
                mImage.SetFace(prefix + suffix[0]);
                mImage.OnFill(currentLayer, tex, verts);
            }
        }
    }

    /// <summary>
    /// Serialize this node.
    /// </summary>

    public override bool OnSerializeFrom(TreeNode node)
    {
        if (mImage.OnSerializeFrom(node)) return true;

        if (node.TagIs("Prefix")) { prefix = node.AsString(); return true; }

        if (node.TagIs("State"))
        {
            string str = node.AsString();

            if (str == "Disabled")
            {
                SetState(State.Enabled, false);
                SetState(State.Checked, false);
            }
            else if (str == "Checked")
            {
                SetState(State.Enabled, true);
                SetState(State.Checked, true);
            }
            else if (str == "Enabled")
            {
                SetState(State.Enabled, true);
                SetState(State.Checked, false);
            }
            return true;
        }
         // Text Color is applied here, and the node is still passed on to the label.
         if (node.TagIs("Text Color"))
        {
            textColor = node.AsColor();
        }
       return mLabel.OnSerializeFrom(node);
    }

    /// <summary>
    /// Serialize a node.
    /// </summary>

    public override void OnSerializeTo(TreeNode node)
    {
        UISkin skin = mImage.skin;
        if (skin != null) node.AddChild("Skin", skin.name);

        if (prefix != "Checkbox") node.AddChild("Prefix", prefix);

        node.AddChild("Back Color", mImage.backColor);
        mLabel.OnSerializeTo(node);

        // Checked is written in preference to Enabled; Sticky is not written, and the constructor
        // sets it.
        if ((mState & (uint)State.Checked) != 0) node.AddChild("State", "Checked");
        else if ((mState & (uint)State.Enabled) != 0) node.AddChild("State", "Enabled");
        else node.AddChild("State", "Disabled");
    }
}
