/*
 * Opens and closes a chat log panel and its public chat grid from a button click, swapping the
 * button's image prefix and localized tooltip to match. It tracks the current state and,
 * separately, the state the user last chose by clicking. Other code that changes the panel through
 * SetToClosedState or SetToOpenState can later call RestoreUseSetState to return to the user's
 * choice. Widget names come from OnSerializeFrom, and the widgets are looked up on first use.
 */
using System;
using UnityEngine;

public class USTogglePublicChatLog : UIScript
{
    private enum states
    {
        Opened,
        Closed
    }
    private string mUIRootName;
    private UIWidget _mUIRoot;
    /// <summary>
    /// Changes only on clicks; calls from other code to SetToClosedState or SetToOpenState change
    /// only mState.
    /// </summary>
    private states mUserSetState = states.Closed;
    private states mState = states.Closed;

    private string mMaxBtnPrefix;
    private string mMinBtnPrefix;

    private string mMaxBtnTooltip;
    private string mMinBtnTooltip;

    /// <summary>
    /// Static, so the grid name from the most recently deserialized instance is shared by all
    /// instances and can be read through publicChatGridName without an instance.
    /// </summary>
    private static string mPublicChatGridName;
    private UIWidget _mPublicChatGrid;

    public static string publicChatGridName
    {
        get { return mPublicChatGridName; }
    }

    public bool isChatLogVisible
    {
        get { return mState == states.Opened; }
    }

    private UIWidget mUIRoot
    {
        get
        {
            // Kept once found. While it is still missing, each access searches again, and if no
            // name is set, each access logs the error again.
            if (_mUIRoot == null)
            {
                if (!string.IsNullOrEmpty(mUIRootName))
                {
                    _mUIRoot = UIManager.Instance.root.FindWidget(mUIRootName);
                }
                else
                {
                    Debug.LogError("No UI Root name is specified.");
                }
            }

            return _mUIRoot;
        }
    }

    private UIWidget mPublicChatGrid
    {
        get
        {
            if (_mPublicChatGrid == null)
            {
                if(!string.IsNullOrEmpty(mPublicChatGridName))
                {
                    _mPublicChatGrid = UIManager.Instance.root.FindWidget(mPublicChatGridName);
                }
                else
                {
                    Debug.LogError("No Public Chat grid name is specified.");
                }
            }

            return _mPublicChatGrid;
        }
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		base.OnMouseClick(key, pos);

        switch (mState)
        {
            case states.Closed:
                SetToOpenState();
                mUserSetState = states.Opened;
                break;
            case states.Opened:
                SetToClosedState();
                mUserSetState = states.Closed;
                break;
        }
    }

    public void RestoreUseSetState()
    {
        // Nothing happens when the states already match, so the button's prefix and tooltip are
        // not refreshed in that case.
        if (mUserSetState != mState)
        {
            if (mUserSetState == states.Closed)
            {
                SetToClosedState();
            }
            else
            {
                SetToOpenState();
            }
        }
    }

    public void SetToClosedState()
    {
        if (mUIRoot != null)
        {
            // A closed root takes no events, while an open root passes events to its children
            // only, so the hidden panel cannot catch clicks.
            mUIRoot.eventHandling = (uint)UIWidget.EventHandling.None;
            mUIRoot.visible = false;
        }

        if (mPublicChatGrid != null)
        {
            mPublicChatGrid.visible = false;
        }

        mState = states.Closed;

        // The button's look is updated only when the owner is a UIButton; on any other widget,
        // only visibility changes.
        UIButton button = owner as UIButton;
        if (button != null)
        {
            // The "Max" prefix and tooltip are shown while the panel is closed, and the "Min" ones
            // while it is open.
            button.prefix = mMaxBtnPrefix;
            button.tooltip = Localization.Instance.Get(mMaxBtnTooltip);
        }
    }

    public void SetToOpenState()
    {
        if (mUIRoot != null)
        {
            mUIRoot.eventHandling = (uint)UIWidget.EventHandling.Children;
            mUIRoot.visible = true;
        }

        if (mPublicChatGrid != null)
        {
            mPublicChatGrid.visible = true;
        }

        mState = states.Opened;

        UIButton button = owner as UIButton;
        if (button != null)
        {
            button.prefix = mMinBtnPrefix;
            button.tooltip = Localization.Instance.Get(mMinBtnTooltip);
        }
    }


    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        if (node.TagIs("Root"))
        {
            mUIRootName = node.AsString();
        }
        else if (node.TagIs("Max Btn Prefix"))
        {
            mMaxBtnPrefix = node.AsString();
        }
        else if (node.TagIs("Min Btn Prefix"))
        {
            mMinBtnPrefix = node.AsString();
        }
        else if (node.TagIs("Grid"))
        {
            mPublicChatGridName = node.AsString();
        }
        else if (node.TagIs("Max Btn Tooltip"))
        {
            // Literal backslash-n sequences from the layout data become real line breaks in the
            // tooltip.
            mMaxBtnTooltip = node.AsString().Replace("\\n", "\n");
        }
        else if (node.TagIs("Min Btn Tooltip"))
        {
            mMinBtnTooltip = node.AsString().Replace("\\n", "\n");
        }
    }
}
