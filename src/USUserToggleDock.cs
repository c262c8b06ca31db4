/*
 * Dock hide button. Firing "HideDock: Click" toggles the dock, so the static helpers fire it only
 * when WindowManager.DockHidden differs from the state they want. A static flag keeps the player's
 * preferred visibility across instances, and RestoreDock returns the dock to it. Each instance
 * registers OnToggle for that event in OnInit and unregisters it in OnDestroy, so the button's
 * prefix and tooltip switch on every toggle.
 */
using UnityEngine;

public class USUserToggleDock : UIScript
{
    EventDelegate mOnToggleEvent;
    string mMaxBtnPrefix;
    string mMinBtnPrefix;
    string mMaxBtnTooltip;
    string mMinBtnTooltip;

    public USUserToggleDock()
        : base()
    {
    }

    /// <summary>
    /// Static and shared by all instances; CleanUp resets it to true, and SetDefaultUserPreference
    /// stores the inverse of its argument.
    /// </summary>
    private static bool _isUserSetVisible = true;
    public static bool isUserSetVisible { get { return _isUserSetVisible; } }

    public static void SetDefaultUserPreference (bool isDockMinimized)
    {
        _isUserSetVisible = !isDockMinimized;
    }

    public static void CleanUp()
    {
        _isUserSetVisible = true;
    }

    public static void MaximizeDock()
    {
        // Skipped while the player is interacting; MinimizeDock has no such check.
        if ( LDScriptManager.Instance.playerInteracting )
        {
            return;
        }

        if ( WindowManager.Instance.DockHidden )
        {
            EventReceiver.TriggerEvent("HideDock: Click", null);
        }
    }

    public static void MinimizeDock()
    {
        if ( !WindowManager.Instance.DockHidden )
        {
            EventReceiver.TriggerEvent("HideDock: Click", null);
        }
    }

    public static void RestoreDock()
    {
        // Skipped while the player is mounted or interacting.
        if ( LDScriptManager.Instance.playerMounted || LDScriptManager.Instance.playerInteracting )
        {
            return;
        }

        bool currentHidden = WindowManager.Instance.DockHidden;
        
        // Fires when the state disagrees with the preference. Example: a visible preference (true)
        // with the dock hidden (true) toggles it back to shown.
        if ( currentHidden == isUserSetVisible )
        {
            EventReceiver.TriggerEvent ("HideDock: Click", null);
        }
    }

    /// <summary>
    /// A prefix that matches neither configured value is left unchanged.
    /// </summary>
    public void OnToggle (object param)
    {
        UIButton button = owner as UIButton;

        if (button != null)
        {
            if ( button.prefix == mMaxBtnPrefix )
            {
                button.prefix = mMinBtnPrefix;
                button.tooltip = Localization.Instance.Get (mMinBtnTooltip);
            }
            else if ( button.prefix == mMinBtnPrefix )
            {
                button.prefix = mMaxBtnPrefix;
                button.tooltip = Localization.Instance.Get(mMaxBtnTooltip);
            }
        }
    }

    public override void OnInit()
    {
        base.OnInit();

        mOnToggleEvent = new EventDelegate ();
        mOnToggleEvent.eventName = "HideDock: Click";
        mOnToggleEvent.callback = OnToggle;

        EventReceiver.RegisterEvent (mOnToggleEvent);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        EventReceiver.UnregisterEvent (mOnToggleEvent);
        mOnToggleEvent = null;
    }

    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        // EmotesBtn and BackPack ignore presses while the dock is shown.
        if (owner.name.Equals("EmotesBtn") || owner.name.Equals("BackPack"))
        {
            if (!WindowManager.Instance.DockHidden)
            {
                return;
            }
        }

        base.OnMouseButton(key, pos, isDown);

        if ( !isDown )
        {
            // Together, the conditional flip and the flip after the event always leave the
            // preference equal to DockHidden's value before the release. Example: with the dock
            // hidden and the preference true, it flips to false and back to true.
            if ( WindowManager.Instance.DockHidden == isUserSetVisible )
            {
                _isUserSetVisible = !_isUserSetVisible;
            }

            EventReceiver.TriggerEvent ("HideDock: Click", null);
            _isUserSetVisible = !_isUserSetVisible;
        }
    }

    public override void OnSerializeFrom (TreeNode node)
    {
        base.OnSerializeFrom (node);
    
        if (node.TagIs("Max Btn Prefix"))
        {
            mMaxBtnPrefix = node.AsString();
        }
        else if (node.TagIs("Min Btn Prefix"))
        {
            mMinBtnPrefix = node.AsString();
        }
        else if (node.TagIs("Min Btn Tooltip"))
        {
            // Turns a literal backslash-n in the data into a real newline.
            mMinBtnTooltip = node.AsString().Replace("\\n", "\n");
        }
        else if (node.TagIs("Max Btn Tooltip"))
        {
            mMaxBtnTooltip = node.AsString().Replace("\\n", "\n");
        }
    }
}
