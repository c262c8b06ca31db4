/*
 * Base class for menu screens. Subclasses set mMenuId, and OnOpen, OnClose and OnTopMenuChange are
 * empty hooks for them to override.
 */
using UnityEngine;

public class USMenuScreen : UIScript
{
    protected HUDManager.MenuState mMenuId;

    public HUDManager.MenuState menuId {
        get {
            return mMenuId;
        }
    }

    public virtual void OnTopMenuChange(HUDManager.MenuState topMenu)
    {
    }

    public virtual void OnOpen()
    {
    }
    
    public virtual void OnClose()
    {
    }
}
