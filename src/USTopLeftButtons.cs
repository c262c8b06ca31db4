/*
 * Animates three widgets under the owner's parent (Journal, FriendList and NPC Relationships).
 * Each has a persistent helper GameObject tweened by USTweenBehaviour, and the update callbacks
 * copy the helper's position onto the widget. A flag state tracks hover and expanded: a change in
 * hover retargets all three tweens, while a click toggles Expanded and retargets the journal
 * between positionChart columns and the other two between fixed positions. OnInit must run before
 * any hover or click, because it creates the tweens those handlers use.
 */
using System;
using System.Collections;
using UnityEngine;


class USTopLeftButtons :
    UIScript
{
    /// <summary>
    /// Flags, so Expanded and Hover can both be set at once (value 3); each is tested with a bit
    /// mask.
    /// </summary>
    [Flags]
    private enum states : uint
    {
        Default     = 0,
        Expanded    = 1,
        Hover       = 2,
    }

    /// <summary>
    /// The values are positionChart row indices; Num_Buttons equals the row count of three.
    /// </summary>
    private enum buttons : int
    {
        Journal         = 0,
        Friend          = 1,
        RelationPoints  = 2,
        Num_Buttons,
    }

    /// <summary>
    /// The values are positionChart column indices.
    /// </summary>
    private enum expandedState : int
    {
        isNotExpanded   = 0,
        isExpanded      = 1,
        Num_ExpandedStates
    }

    private enum hoverState : int
    {
        isNotHovered    = 0,
        isHovered       = 1,
        Num_HoverStates
    }

    private states mState = states.Default;
    /// <summary>
    /// Recomputed from Expanded on every click, before it picks the order of the friend and
    /// relationship positions.
    /// </summary>
    bool           isPos1 = true;

    /// <summary>
    /// Fixed positions that only OnMouseClick uses; hover uses positionChart, whose friend row ends
    /// at (20,120) rather than friendPos2's (0,120).
    /// </summary>
    Vector3 friendPos1 = new Vector3 (0, 20, 0);
    Vector3 friendPos2 = new Vector3 (0, 120, 0);
    Vector3 relationPos1 = new Vector3 (40, 20, 0);
    Vector3 relationPos2 = new Vector3 (120, 120, 0);
    Vector3 hiddenPos = new Vector3 (0, 0, 0);  // hold all in same place while not visible

    /// <summary>
    /// Rows are Journal, Friend and RelationPoints; columns are not expanded and expanded. Example:
    /// positionChart[0,1] is (220,120), the Journal's expanded position.
    /// </summary>
    Vector3[ , ] positionChart = 
    {
        { new Vector3 (20, 20, 0), new Vector3 (220, 120, 0) },
        { new Vector3 (0, 20, 0), new Vector3 (20, 120, 0) },
        { new Vector3 (40, 20, 0), new Vector3 (120, 120, 0) },
    };

    private GameObject journalTweenGameObject;
    private GameObject friendTweenGameObject;
    private GameObject relationPointsTweenGameObject;

    /// <summary>
    /// Holds the hash from the most recent InitItween call; each call replaces it.
    /// </summary>
    protected Hashtable arg;

    private USTweenBehaviour mJournalTween;
    private USTweenBehaviour mFriendTween;
    private USTweenBehaviour mRelationPointsTween;

    private bool isInExpandedState ()
    {
        return ( mState & states.Expanded ) != 0;
    }

    private bool isInHoveredState ()
    {
        return ( mState & states.Hover ) != 0;
    }

    /// <summary>
    /// Finds or creates the shared parent, which survives scene loads, then creates a named child
    /// helper that also survives and launches a 1.2 s elastic tween from zero. The callbacks are
    /// attached after launch, and the helper is returned through the out parameter so the update
    /// callbacks can read its position.
    /// </summary>
    private USTweenBehaviour InitItween (string name, out GameObject tweenObject, iTween.OnCallback tweenUpdate, iTween.OnCallback tweenComplete)
    {
        GameObject itweenParent = GameObject.Find("_Tween_Button_Parent");
        if (itweenParent == null)
        {
            itweenParent = new GameObject ("_Tween_Button_Parent");
            GameObject.DontDestroyOnLoad (itweenParent);
        }

        tweenObject = new GameObject (name);
        tweenObject.transform.parent = itweenParent.transform;
        GameObject.DontDestroyOnLoad (tweenObject);

        arg = iTween.Hash ("move", Vector3.zero, "position", Vector3.zero, "time", 1.2f, "easetype", iTween.EaseType.easeOutElastic);
        USTweenBehaviour tween = USTweenBehaviour.LaunchTween(tweenObject, arg);
        tween.mCompleteCallback = tweenComplete;
        tween.mCallback = tweenUpdate;

        return tween;
    }

    public override void OnInit()
    {
        base.OnInit ();
        GameObject itweenParent = GameObject.Find("_Tween_Button_Parent");
        if (itweenParent == null)
        {
            itweenParent = new GameObject ("_Tween_Button_Parent");
            GameObject.DontDestroyOnLoad (itweenParent);
        }

        // Each helper gets its own update and complete callbacks, and each callback maps to
        // exactly one widget by name.
        mJournalTween = InitItween ("journalBtnTween", out journalTweenGameObject, OnTweenUpdate, OnJournalTweenComplete);
        mFriendTween = InitItween ("friendBtnTween", out friendTweenGameObject, OnFriendTweenUpdate, OnFriendTweenComplete);
        mRelationPointsTween = InitItween ("rpBtnTween", out relationPointsTweenGameObject, OnRPTweenUpdate, OnRPTweenComplete);
    }

    public override void OnHover(bool isOverWidget)
    {
        base.OnHover (isOverWidget);

        // The Hover check makes repeated hover-in calls do nothing until a hover-out clears the
        // flag.
        if ( isOverWidget && !isInHoveredState () )
        {
            mState |= states.Hover;
            // stop tooltips from appearing on display
            UIWidget widget = owner.parent.FindWidget ("Journal");
            if (widget != null) { widget.eventHandling = (uint)UIWidget.EventHandling.None; }
            widget = owner.parent.FindWidget ("FriendList");
            if (widget != null) { widget.eventHandling = (uint)UIWidget.EventHandling.None; }
            widget = owner.parent.FindWidget ("NPC Relationships");
            if (widget != null) { widget.eventHandling = (uint)UIWidget.EventHandling.None; }

            // When not expanded, each tween gets its row's expanded-column position and the
            // helper's current position; when expanded, it gets both chart columns of its row.
            if ( !isInExpandedState () )
            {
                mJournalTween.ReTween (positionChart [(int)buttons.Journal, (int)expandedState.isExpanded], journalTweenGameObject.transform.position, 1.2f);
                mFriendTween.ReTween (positionChart [(int)buttons.Friend, (int)expandedState.isExpanded], friendTweenGameObject.transform.position, 1.2f);
                mRelationPointsTween.ReTween (positionChart [(int)buttons.RelationPoints, (int)expandedState.isExpanded], relationPointsTweenGameObject.transform.position, 1.2f);
            }
            else
            {

                mJournalTween.ReTween (positionChart [(int)buttons.Journal, (int)expandedState.isNotExpanded], positionChart [(int)buttons.Journal, (int)expandedState.isExpanded], 1.2f);
                mFriendTween.ReTween (positionChart [(int)buttons.Friend, (int)expandedState.isNotExpanded], positionChart [(int)buttons.Friend, (int)expandedState.isExpanded], 1.2f);
                mRelationPointsTween.ReTween (positionChart [(int)buttons.RelationPoints, (int)expandedState.isNotExpanded], positionChart [(int)buttons.RelationPoints, (int)expandedState.isExpanded], 1.2f);
            }            
        }
        else if ( !isOverWidget && ( mState & states.Hover ) != 0 )
        {
            mState &= ~states.Hover;
            UIWidget widget = owner.parent.FindWidget ("Journal");
            if (widget != null) { widget.eventHandling = (uint)UIWidget.EventHandling.None; }
            widget = owner.parent.FindWidget ("FriendList");
            if (widget != null) { widget.eventHandling = (uint)UIWidget.EventHandling.None; }
            widget = owner.parent.FindWidget ("NPC Relationships");
            if (widget != null) { widget.eventHandling = (uint)UIWidget.EventHandling.None; }

            mJournalTween.ReTween (hiddenPos, journalTweenGameObject.transform.position, 1.2f);
            mFriendTween.ReTween (hiddenPos, friendTweenGameObject.transform.position, 1.2f);
            mRelationPointsTween.ReTween (hiddenPos, relationPointsTweenGameObject.transform.position, 1.2f);
        }
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);

        // Toggles Expanded. The journal's ReTween gets the two chart columns of its row, in
        // opposite order for each new state.
        if ( ( mState & states.Expanded ) == 0 )
        {
            mState |= states.Expanded;
            mJournalTween.ReTween (positionChart [(int)buttons.Journal, (int)expandedState.isNotExpanded], positionChart [(int)buttons.Journal, (int)expandedState.isExpanded], 1.2f);
        }
        else
        {
            mState &= ~states.Expanded;
            mJournalTween.ReTween (positionChart [(int)buttons.Journal, (int)expandedState.isExpanded], positionChart [(int)buttons.Journal, (int)expandedState.isNotExpanded], 1.2f);
        }

        // isPos1 follows Expanded, so the friend and relationship buttons move with the journal:
        // to their first spots when Expanded is set, back to the second when it is cleared.
        isPos1 = isInExpandedState ();

        // Example: the first click sets Expanded, so the friend tween gets (friendPos1,
        // friendPos2) and the relationship tween gets (relationPos1, relationPos2); the next click
        // passes each pair reversed.
        if ( isPos1 )
        {
            mFriendTween.ReTween (friendPos1, friendPos2, 1.2f);
        }
        else
        {
            mFriendTween.ReTween (friendPos2, friendPos1, 1.2f);
        }

        if ( isPos1 )
        {
            mRelationPointsTween.ReTween (relationPos1, relationPos2, 1.2f);
        }
        else
        {
            mRelationPointsTween.ReTween (relationPos2, relationPos1, 1.2f);
        }
    }

    public virtual void OnJournalTweenComplete ()
    {
        if ( ( mState & states.Hover ) != 0 )
        {
            UIWidget widget = owner.parent.FindWidget ("Journal");
            if (widget != null)
            {
            }
        }
    }

    public virtual void OnFriendTweenComplete ()
    {
        if ( ( mState & states.Hover ) != 0 )
        {
            UIWidget widget = owner.parent.FindWidget ("FriendList");
            if (widget != null)
            {
            }
        }
    }

    public virtual void OnRPTweenComplete ()
    {
        if ( ( mState & states.Hover ) != 0 )
        {
            UIWidget widget = owner.parent.FindWidget ("NPC Relationships");
            if (widget != null)
            {

            }
        }
    }

    public virtual void OnSwitchTweenComplete ()
    {
    }

    public virtual void OnDressTweenComplete ()
    {
    }

    /// <summary>
    /// Runs on each journal tween step and puts the widget at its helper's world position; if the
    /// widget is not found, nothing moves.
    /// </summary>
    public void OnTweenUpdate ()
    {
        UIWidget widget = owner.parent.FindWidget ("Journal");
        if (widget != null)
        {
            widget.position = journalTweenGameObject.transform.position;
        }
    }

    public void OnFriendTweenUpdate ()
    {
        UIWidget widget = owner.parent.FindWidget ("FriendList");
        if (widget != null)
        {
            widget.position = friendTweenGameObject.transform.position;
        }
    }

    public void OnRPTweenUpdate ()
    {
        UIWidget widget = owner.parent.FindWidget ("NPC Relationships");
        if (widget != null)
        {
            widget.position = relationPointsTweenGameObject.transform.position;
        }
    }

    public void OnSwtichTweenUpdate ()
    {
    }

    public void OnDressTweenUpdate ()
    {
    }

    /// <summary>
    /// Overrides without calling base, so no serialized tags reach this script or UIScript's own
    /// handling.
    /// </summary>
    public override void OnSerializeFrom(TreeNode node)
    {
    }
}
