using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Button whose look and events are driven by a bit-field of Enabled, Highlighted and Pressed.
/// </summary>
public class UIButton : UIWidget
{
    public enum State : int
    {
        Enabled = 1 << 0,
        Highlighted = 1 << 1,
        Pressed = 1 << 2,
    }

    /// <summary>
    /// Delegate that will be called when the button gets pressed.
    /// </summary>

    public delegate void ButtonPressedEventHandler(UIButton button);

    /// <summary>
    /// Delegate that will be called when the button is released. Will only be called if
    /// the button is set to 'sticky' mode.
    /// </summary>

    public delegate void ButtonReleasedEventHandler(UIButton button);

    public event ButtonPressedEventHandler ButtonPressed;
    public event ButtonReleasedEventHandler ButtonReleased;

    /// <summary>
    /// List of suffixes that match the states.
    /// </summary>

    public static readonly string[] suffix = { ": Disabled", ": Enabled", ": Highlighted", ": Pressed" };

    protected UISubPicture mImage = new UISubPicture();
    protected UILabel mLabel = new UILabel();
    /// <summary>
    /// Holds State flags as bits; several can be set at once.
    /// </summary>
    protected uint mState = (uint)State.Enabled;
    protected bool mSticky = false;
    protected bool mLimitClicks = true;
    protected bool mIgnoreMouseKey = false;
    protected string mPrefix = "Button";

    /// <summary>
    /// Seconds that must pass between accepted clicks while limitClicks is on.
    /// </summary>
    private float mClickDelay = 0.5f;
    private float mLastClickTime = 0.0f;

    public UIButton()
        : base()
    {
        mImage.parent = this;
        mLabel.parent = this;

        // Be sure to disable the event handling on the labels
        mImage.eventHandling = (uint)EventHandling.None;
        mLabel.eventHandling = (uint)EventHandling.None;

        mImage.SetLayer(0, false);
        mLabel.SetLayer(1, false);
        mLabel.alignment = TextAnchor.MiddleCenter;
        // Sets the initial state through SetState; the default skin is assigned directly since no bit changes.
        SetState(State.Enabled, true);
        if (mImage.skin == null) mImage.skin = UIManager.Instance.defaultSkin;
    }

    /// <summary>
    /// Skin used for rendering the button. Contains collection of sub-pictures
    /// that match different states in the style defined above.
    /// </summary>

    public UISkin skin
    { 
        get { return mImage.skin; }
        set { mImage.skin = value; }
    }

    /// <summary>
    /// Color used by the button's background. Applies to the whole button.
    /// </summary>

    public Color backColor
    {
        get { return mImage.backColor; }
        set { mImage.backColor = value; }
    }

    /// <summary>
    /// Color used by the button's text.
    /// </summary>

    public Color textColor
    {
        get { return mLabel.textColor; }
        set { mLabel.textColor = value; }
    }

    /// <summary>
    /// Whether the shadow will be used for the text label.
    /// </summary>

    public bool shadow
    {
        get { return mLabel.shadow; }
        set { mLabel.shadow = value; }
    }

    /// <summary>
    /// Text to be shown by the button.
    /// </summary>

    public string text
    {
        get { return mLabel.text; }
        set { mLabel.text = value; }
    }

    /// <summary>
    /// Font to use.
    /// </summary>

    public UIFont font
    {
        get { return mLabel.font; }
        set { mLabel.font = value; }
    }

    /// <summary>
    /// Alignment of the text label.
    /// </summary>

    public TextAnchor alignment
    {
        get { return mLabel.alignment; }
        set { mLabel.alignment = value; }
    }

    /// <summary>
    /// State bit-field.
    /// </summary>

    public uint state { get { return mState; } }

    /// <summary>
    /// Delay between subsequent clicks.
    /// </summary>

    public float clickDelay
    {
        get { return mClickDelay; }
        set { mClickDelay = value; }
    }

    /// <summary>
    /// Whether the button will behave like an on-off switch.
    /// </summary>

    public bool sticky
    {
        get { return mSticky; }
        set
        {
            mSticky = value;
            // Leaving sticky mode drops any held press, which fires ButtonReleased.
            if (!mSticky) SetState(State.Pressed, false);
        }
    }

    /// <summary>
    /// Whether subsequent clicks are limited by the click delay or not.
    /// </summary>

    public bool limitClicks
    {
        get { return mLimitClicks; }
        set { mLimitClicks = value; }
    }

    /// <summary>
    /// Prefix used for the skin. Button's state will be added onto this.
    /// For example "Button: Enabled", where "Button" is the prefix.
    /// </summary>

    public string prefix
    {
        get { return mPrefix; }
        set
        {
            mPrefix = value;
            if (skin == null) skin = UIManager.Instance.defaultSkin;
            SetDirty();
        }
    }

    /// <summary>
    /// Set the state of the button.
    /// </summary>

    public virtual bool SetState(uint state, bool value)
    {
        // Sets or clears every bit in the mask at once; returns false and fires nothing when no
        // bit actually changes.
        uint temp = value ? mState | state : mState & ~state;

        if (mState != temp)
        {
            // Reset the mouse key ignore flag so that the button
            // doesn't appear 'stuck'
            if ((state & (uint)State.Pressed) != 0)
            {
                // Any release clears the ignore flag, so a sticky button cannot stay locked after
                // its state is reset in code.
                if (!value) mIgnoreMouseKey = false;
            }

            mState = temp;

            if (mImage.skin == null) mImage.skin = UIManager.Instance.defaultSkin;
            if (mImage.skin != null) mImage.SetDirty();
            OnStateChange(state, value);
            return true;
        }
        return false;
    }

    public bool SetState(State state, bool value) { return SetState((uint)state, value); }

    /// <summary>
    /// Get a specific state.
    /// </summary>

    public bool GetState(uint newState) { return ((mState & newState) != 0); }

    public bool GetState(State newState) { return GetState((uint)newState); }

    /// <summary>
    /// Dimensions have changed, so the widget should update itself.
    /// </summary>

    public override void SetDirty()
    {
        Texture2D tex = mImage.texture;
        if (tex != null) OnDirty(tex);
        mLabel.SetDirty();
    }

    /// <summary>
    /// Migrate to a new layer.
    /// </summary>

    public override void OnLayerChanged()
    {
        mImage.SetLayer(layer, false);
        mLabel.SetLayer(layer + 1, false);
    }

    /// <summary>
    /// Check to see if our texture was affected by the change, and if so, make us dirty.
    /// </summary>

    public override void OnTextureChanged(Texture tex)
    {
        if (skin != null && (tex == skin.texture)) SetDirty();
        base.OnTextureChanged(tex);
    }

    /// <summary>
    /// Update the widget.
    /// </summary>

    public override bool OnUpdate(bool dimensionsChanged)
    {
        // Falls back to the enabled face until a fill sets one.
        if(mImage.face == null)
            mImage.SetFace(mPrefix + suffix[1]);

        // The label is laid out inside the image's sub-region, so it must update after the image.
        dimensionsChanged |= mImage.Update(region, dimensionsChanged);
        mLabel.Update(mImage.subRegion, dimensionsChanged);
        return false;
    }

    /// <summary>
    /// Text gets handled by the label itself.
    /// </summary>

    public override void OnFill(int currentLayer, UIFont font, List<UITextQueue.Entry> entries)
    {
        mLabel.OnFill(currentLayer, font, entries);
    }

    /// <summary>
    /// Fill the draw buffers with the list of vertices.
    /// </summary>

    public override void OnFill(int currentLayer, Texture tex, List<UIQueue.Vertex> verts)
    {
        if (layer == currentLayer && tex == mImage.texture)
        {
            if ((mState & (uint)State.Enabled) != 0)
            {
                if ((mState & (uint)State.Pressed) != 0)
                {
                    // Pressed wins over Highlighted; a disabled button always shows the disabled
                    // face whatever other bits are set.
                    mImage.SetFace(prefix + suffix[3]);
                    mImage.OnFill(currentLayer, tex, verts);
                }
                else if ((mState & (uint)State.Highlighted) != 0)
                {
                    mImage.SetFace(prefix + suffix[2]);
                    mImage.OnFill(currentLayer, tex, verts);
                }
                else
                {
                    mImage.SetFace(prefix + suffix[1]);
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
    /// Handle mouse events.
    /// </summary>

    public override bool OnHover(bool isOverWidget)
    {
        if ((mState & (uint)State.Enabled) == (uint)State.Enabled)
        {
            SetState(State.Highlighted, isOverWidget);
            base.OnHover(isOverWidget);
        }
        return true;
    }

    /// <summary>
    /// Handle mouse events.
    /// </summary>

    public override bool OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {
        if ((mState & (uint)State.Enabled) == (uint)State.Enabled)
        {
            base.OnMouseMove(pos, delta, dragging);
        }
        return true;
    }

    /// <summary>
    /// Handle mouse events.
    /// </summary>

    public override bool OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        bool retVal = false;

        if ((mState & (uint)State.Enabled) == (uint)State.Enabled)
        {
            if (key == KeyCode.Mouse0)
            {
                retVal = true;

                if (isDown)
                {
                    // In sticky mode the second press of a pressed button is swallowed here, and
                    // the release that follows then unpresses it.
                    if (mIgnoreMouseKey)
                    {
                        mIgnoreMouseKey = false;
                        return true;
                    }
                    // A sticky button that was not pressed ignores the next release, so it stays
                    // down until clicked again.
                    mIgnoreMouseKey = (mSticky && ((mState & (uint)State.Pressed) == 0));
                    SetState(State.Pressed | State.Highlighted, true);
                }
                else if (region.Contains(pos))
                {
                    if (mIgnoreMouseKey)
                    {
                        return true;
                    }
                    SetState(State.Pressed, false);
                }
                else
                {
                    mIgnoreMouseKey = false; // mouse release outside the button. Reset this to unlock the button
                    SetState(State.Pressed | State.Highlighted, false);
                }
            }

            base.OnMouseButton(key, pos, isDown);
        }
        return retVal;
    }

    /// <summary>
    /// Handle mouse events.
    /// </summary>

    public override bool OnMouseClick(KeyCode key, Vector2 pos)
    {
        if (key == KeyCode.Mouse0 && ((mState & (uint)State.Enabled) == (uint)State.Enabled))
        {
            if (mLimitClicks)
            {
                // Clicks within clickDelay of the last accepted one are dropped; with the default
                // 0.5 a click at 1.2s after one at 1.0s is ignored.
                if (Time.time - mLastClickTime > mClickDelay)
                {
                    mLastClickTime = Time.time;
                    return base.OnMouseClick(key, pos);
                }
            }
            else
            {
                return base.OnMouseClick(key, pos);
            }
        }
        return false;
    }


    /// <summary>
    /// Call the respective delegates on state changes.
    /// </summary>

    protected override void OnStateChange(uint state, bool set)
    {
        base.OnStateChange(state, set);

        // Pressed fires only when the Pressed bit was in the changed mask and is now set; Released
        // only when it is now clear.
        if (ButtonPressed != null && (state & (uint)State.Pressed) == (uint)State.Pressed && (mState & (uint)State.Pressed) == (uint)State.Pressed && set)
        {
            ButtonPressed(this);
        }

        if (ButtonReleased != null && (state & (uint)State.Pressed) == (uint)State.Pressed && (mState & (uint)State.Pressed) == 0 && !set)
        {
            ButtonReleased(this);
        }
    }

    /// <summary>
    /// Serialize this node.
    /// </summary>

    public override bool OnSerializeFrom(TreeNode node)
    {
        // The image gets first chance at each node; anything it and the tags below do not claim
        // goes to the label.
        if (mImage.OnSerializeFrom(node)) return true;

        if (node.TagIs("Prefix")) { prefix = node.AsString(); return true; }

        if (node.TagIs("State"))
        {
            if (node.ValueIs("Disabled"))
            {
                SetState(State.Enabled, false);
                SetState(State.Pressed, false);
            }
            else if (node.ValueIs("Pressed"))
            {
                SetState(State.Enabled, true);
                SetState(State.Pressed, true);
                // A saved Pressed state implies sticky, since only sticky buttons save as pressed.
                sticky = true;
            }
            else if (node.ValueIs("Enabled"))
            {
                SetState(State.Enabled, true);
                SetState(State.Pressed, false);
            }
            return true;
        }

        if (node.TagIs("Sticky")) { sticky = node.AsBool(); return true; }

        if (node.TagIs("Limit Clicks"))
        {
            // Does not return, so this tag is also passed on to the label.
            limitClicks = node.AsBool();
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

        if (prefix != "Button") node.AddChild("Prefix", prefix);

        node.AddChild("Back Color", mImage.backColor);
        mLabel.OnSerializeTo(node);

        // A non-sticky button never saves as pressed, because its press does not persist.
        if ((mState & (uint)State.Pressed) != 0 && mSticky) node.AddChild("State", "Pressed");
        else if ((mState & (uint)State.Enabled) != 0) node.AddChild("State", "Enabled");
        else node.AddChild("State", "Disabled");

        node.AddChild("Sticky", mSticky);
        node.AddChild("Limit Clicks", mLimitClicks);
    }

    /// <summary>
    /// Called after serialization is complete, in case the script wants to do something about it.
    /// </summary>

    public override void OnPostSerialize()
    {
        // Every button ends up with a USPlayOnEvent script after loading.
        if (this.GetScript<USPlayOnEvent>() == null)
        {
            this.AddScript<USPlayOnEvent>();
        }
    }
    /// <summary>
    /// Draw the widget in the editor. USE ONLY DURING DEBUG!
    /// </summary>

    public override void DebugDraw()
    {
        Rect r = new Rect(mRegion.calculatedLeft, mRegion.calculatedTop, mRegion.calculatedWidth, mRegion.calculatedHeight);

        UILayer.DrawDebugLine(new Vector3(r.xMin, r.yMin, 0f), new Vector3(r.xMin, r.yMax, 0f), new Color(1f, 0f, 1f, 1f), 1f);
        UILayer.DrawDebugLine(new Vector3(r.xMin, r.yMax, 0f), new Vector3(r.xMax, r.yMax, 0f), new Color(1f, 0f, 1f, 1f), 1f);
        UILayer.DrawDebugLine(new Vector3(r.xMax, r.yMin, 0f), new Vector3(r.xMax, r.yMax, 0f), new Color(1f, 0f, 1f, 1f), 1f);
        UILayer.DrawDebugLine(new Vector3(r.xMin, r.yMin, 0f), new Vector3(r.xMax, r.yMin, 0f), new Color(1f, 0f, 1f, 1f), 1f);
    }
}
