/*
 * Shows one of two status buttons, do-not-disturb or available, and hides the other. Both buttons
 * are found among the owner's widgets by names read from serialized nodes. The static Instance
 * points to the most recently initialised icon.
 */
using UnityEngine;

public class USPlayerStatusIcon : UIScript
{
    private static USPlayerStatusIcon mInstance;

    private UIButton mDNDBtn;
    private UIButton mOnlineBtn;

    #region "properties"
    public static USPlayerStatusIcon Instance
    {
        get { return mInstance; }
    }
    #endregion

    public override void OnInit()
    {
        mInstance = this;
    }

    public void SetStatus( bool isDoNotDisturb )
    {
        // Either button may be unresolved; a missing one is skipped and the other is still
        // toggled.
        if ( isDoNotDisturb )
        {
            if ( mDNDBtn != null )
            {
                mDNDBtn.visible = true;
            }
                
            if ( mOnlineBtn != null )
            {
                mOnlineBtn.visible = false;
            }
        }
        else
        {
            if ( mDNDBtn != null )
            {
                mDNDBtn.visible = false;
            }

            if ( mOnlineBtn != null )
            {
                mOnlineBtn.visible = true;
            }
        }
    }

    public override void OnSerializeFrom( TreeNode node )
    {
        base.OnSerializeFrom( node );

        if ( node.TagIs( "Available Icon" ) )
        {
            // The lookup result is cast with as, so a widget that isn't a UIButton leaves the
            // field null.
            mOnlineBtn = owner.FindWidget( node.AsString() ) as UIButton;
        }
        else if ( node.TagIs( "Do Not Disturb Icon" ) )
        {
            mDNDBtn = owner.FindWidget( node.AsString() ) as UIButton;
        }
    }
}
