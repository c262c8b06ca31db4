using System;

/// <summary>
/// Implementation of GUIStateManager.Action enum.
/// </summary>
public class GUISetSwitchAvatarVisibilityAction : GUIStateAction
{
	public GUISetSwitchAvatarVisibilityAction() : base(GUIStateManager.Action.Custom){}
	
	/// <summary>
	/// Does nothing, so this state action has no effect.
	/// </summary>
	public override void Execute(UIWidget wdgt, bool activate)
	{
    }
}	
