/*
 * Controller for the options menu window. On init it marks the options menu as open in the HUD and
 * wires the close button to ApplyChanges. It then shows exactly one membership banner, based on
 * free-play mode and the player's expiry date. On destroy it closes the options menu only when
 * none of the related sub-menus is still showing.
 */
using System;
using UnityEngine;


class USNewOptions : UIScript
{
    public override void OnInit()
    {
        base.OnInit();
        HUDManager.Instance.ToggleOptions(true);
        mOptionWindow = owner;

        UIButton save = mOptionWindow.FindWidget(cSaveAndClose, true) as UIButton;
        if (save != null)
        {
            save.AddScript<USEventListener>().onMouseClick = ApplyChanges;
        }
        else
        {
            UnityEngine.Debug.LogError("USOptionsWindow: OnInit: Save button not found. Changes will not be saved.");
        }

        DisableMiniMapNPCMarkers();
        mOptionWindow.visible = true;

		// Free play always shows the join banner, whatever the expiry date is.
		if(GameSettings.isFreePlayMode)
		{
			mOptionWindow.FindWidget(cMemberJoin, true).visible = true;
		}
		else
		{
			// Less than one day remaining, including dates already past, counts as expired. The
			// expiring branch below therefore only sees between one and seven days.
			if( ClientManager.Instance.player.PlayerExpiryDate.HasValue 
			   && (ClientManager.Instance.player.PlayerExpiryDate.Value - DateTime.Now) < TimeSpan.FromDays(1)
			   )
	        {
	            mOptionWindow.FindWidget(cMemberExpired, true).visible = true;
	        }
	        else if( ClientManager.Instance.player.PlayerExpiryDate.HasValue 
	       		 && (ClientManager.Instance.player.PlayerExpiryDate.Value - DateTime.Now) <= TimeSpan.FromDays(7)
				)
	        {
	            UIWidget expiringMessage = mOptionWindow.FindWidget(cMemberExpiring, true);
				
	            (expiringMessage.FindWidget(cDaysLeft) as UITextArea).text = "In " + Mathf.Floor((float)(ClientManager.Instance.player.PlayerExpiryDate.Value - DateTime.Now).TotalDays) + " Days";
	            expiringMessage.visible = true;
	        }
	        else
	        {
	            // This branch is also taken when there is no expiry date at all.
	            mOptionWindow.FindWidget(cMember, true).visible = true;
	        }
        }
    }
    public override void OnDestroy()
    {
        base.OnDestroy();

        // The flags are OR-combined. Options stay flagged open while any of these menus, reached
        // from this one, is visible.
        if (!HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.HelpGuide | HUDManager.MenuState.GameSettings | HUDManager.MenuState.Logout | HUDManager.MenuState.OutsideLink | HUDManager.MenuState.ExitMessage))
        {
            HUDManager.Instance.ToggleOptions(false);
        }
    }
    private void DisableMiniMapNPCMarkers()
    {
    }
    public override void OnVisibilityChanged(bool pState)
    {
        if (!pState)
        {
            return;
        }
        // With options not yet loaded the window is hidden again. BringToFront still runs either
        // way.
        if (OptionsLoader.Instance.options==null)
        {
            UnityEngine.Debug.LogWarning("Options services not loaded yet, postponing visibility change");
            owner.visible = false;
        }
        owner.BringToFront();
    }

    void OnLoadCallback(string path, TreeNode treenode, object param)
    {
        UIManager.Instance.SerializeFrom(treenode);
    }
    void Quit()
    {
    }
    void ApplyChanges()
    {
    }
    void ApplyChanges (UIWidget widget, KeyCode key, Vector2 pos)
    {
        ApplyChanges();
    }
    const string cSaveAndClose = "Close Menu";

    // main message container
    const string cMemberJoin = "Member Join";
    const string cMember = "Member";
    const string cMemberExpiring = "Membership Expiring";
    const string cMemberExpired = "Member Expired";

    const string cDaysLeft = "DaysLeft";

    UIWidget mOptionWindow = null;
}
