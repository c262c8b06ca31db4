using UnityEngine;

public class USDressAvatarRootFrame : USMenuScreen {
	public override void OnInit()
	{
		base.OnInit();
		mMenuId = HUDManager.MenuState.DressZing;
	}
	
	/// <summary>
	/// Another menu on top hides this frame and hands the shared inventory grid back to the HUD.
	/// </summary>
	public override void OnTopMenuChange( HUDManager.MenuState topMenu )
	{
		base.OnTopMenuChange(topMenu);
		owner.visible = false;
		RestoreInventoryGrid();
		
		// show the avatar selection HUD
		USHUDInterface.IsVisible = true;
	}

	public override void OnOpen()
	{
		base.OnOpen();
		BorrowInventoryGrid();
		
		if (USHUDInterface.Instance != null)
		{
			USHUDInterface.Instance.SelectFilter(ItemFilterType.Clothing, true);
		}
		owner.visible = true;
	}
	
	public override void OnClose()
	{
		base.OnClose();
		RestoreInventoryGrid();
	}
	
	/**
	 * This is just a trick to put the inventory grid at a different frame.
	 **/
	void BorrowInventoryGrid()
	{
		// get "DressYourZing_Layout" then find the InventoryFrame under it.
		// swap the InventoryFrame's parent to this frame.
		UIWidget dressYourZingLayout = UIManager.Instance.root.FindWidget("root uiwidget DressYourZing_Layout");
		if (dressYourZingLayout != null)
		{
			UIWidget inventoryFrame = dressYourZingLayout.FindWidget("InventoryFrame");
			if (inventoryFrame != null)
			{
				USPopulateInventoryGrid.Instance.owner.ChangeParent(inventoryFrame);
			}
		}
	}
	
	void RestoreInventoryGrid()
	{
		// USHUDInterface.Instance is used without a null check here, unlike in OnOpen.
		UIWidget hudFrame = USHUDInterface.Instance.owner;
		if (hudFrame != null)
		{
			UIWidget inventoryFrame = hudFrame.FindWidget("InventoryFrame");
			if (inventoryFrame != null)
			{
				// just swap back, since this need be the same object
				USPopulateInventoryGrid.Instance.owner.ChangeParent(inventoryFrame);
			}
		}		
	}
	
	
	public void CloseDressAvatarMenu()
	{		
		 owner.AddScript<USFadeOutAndDestroy>(); 
	}	
}
