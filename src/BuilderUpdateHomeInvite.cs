/*
 * Overrides the base Update without calling it. While editing is inactive it disables the decorate
 * and builder buttons and switches the builder to play mode if it is not there already; otherwise
 * it does nothing.
 */
using UnityEngine;

public class BuilderUpdateHomeInvite : BuilderUpdateUI 
{
	public BuilderUpdateHomeInvite()
	{

	}

	public override void Update()
	{
		// If the editing state is not active then disable the edit button.
		if( !BuilderOptions.Instance.editingIsActive)
		{
			if(USHUDInterface.Instance.DecorateButton.GetState(UIButton.State.Enabled))
			{
				USHUDInterface.Instance.DecorateButton.SetState(UIButton.State.Enabled,false);
			}
			if(USHUDInterface.Instance.BuilderButton.GetState(UIButton.State.Enabled))
			{
				USHUDInterface.Instance.BuilderButton.SetState(UIButton.State.Enabled,false);
			}
			
            if (BuilderOptions.Instance.editMode != BuilderOptions.EditMode.Play)
            {
                BuilderOptions.Instance.OnModeChanged(BuilderOptions.EditMode.Play);
            }
			
		}
	}


}
