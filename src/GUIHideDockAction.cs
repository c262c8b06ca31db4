/*
 * A Custom GUI state action that toggles the dock by clicking the given widget. On deactivation it
 * records whether the dock was hidden and clicks if the dock is shown; on activation it clicks
 * only if the dock is now hidden but was not before.
 */
using System;

/// <summary>
/// Implementation of GUIStateManager.Action enum.
/// Will hide the dock.
/// </summary>
public class GUIHideDockAction : GUIStateAction
{
    private bool mIsPreviouslyHidden = true;

    public GUIHideDockAction(): base(GUIStateManager.Action.Custom)
	{
	}
	
	public override void Execute(UIWidget wdgt, bool activate)
	{
        if(!activate){
            this.mIsPreviouslyHidden = WindowManager.Instance.DockHidden;
        }
		if((activate && WindowManager.Instance.DockHidden && this.mIsPreviouslyHidden == false) 
           || (activate == false && WindowManager.Instance.DockHidden == false)){
			wdgt.OnMouseClick(UnityEngine.KeyCode.Mouse0, UnityEngine.Vector2.zero);
		}
	}
}
