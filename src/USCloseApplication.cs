using UnityEngine;

/// <summary>
/// Define the behaviour of the close application button/menu
/// </summary>
class USCloseApplication : UIScript
{
    // EVENT METHODS
    // ------------------------------------------------------------------------
    
    /// <summary>
    /// When the close application button is pressed, close the app, or log out when hosted on Facebook
    /// </summary>
    public override void OnMouseButton( KeyCode key, Vector2 pos, bool isDown)
    {
        if( isDown)
        {
            // On Facebook the app cannot quit, so it leaves fullscreen and logs out instead.
            if (GameSettings.host != Host.facebook)
            {
                AWSUpdater.CloseApplication();
            }
            else
            {
                if(ResolutionManager.Instance.isFullScreen)
                {
                    ResolutionManager.Instance.ToggleFullScreen();
                }
                // Logs out of the client first, then syncs the logout.
                ClientManager.Instance.Logout();
                SyncManager.Instance.SyncLogout();
            }

        }
    }

    // SERIALIZATION IMPLEMENTATION
    // ------------------------------------------------------------------------

    /// <summary>
    /// No serialization for close application button
    /// </summary>
    public override void OnSerializeFrom( TreeNode node )
    {
    }
}
