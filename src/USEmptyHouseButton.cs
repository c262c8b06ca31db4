/*
 * Enables a cleanup control only while the yard parent object found in the maze has children. On
 * click it asks for confirmation before emptying all items of the loading player maze.
 */
using UnityEngine;

public class USEmptyHouseButton : UIScript
{
	private GameObject mParent;

    public override void OnUpdate(bool dimensionsChanged)
    {
    	if (BuilderOptions.Instance.isInMaze)
    	{
    		if (mParent == null)
    		{
    			mParent = GameObject.Find("_Yard_Parent");
    		}
    		
    		bool enabled = mParent != null && mParent.transform.childCount > 0;
    		if (owner is UIButton)
    		{
    			((UIButton)owner).SetState(UIButton.State.Enabled, enabled);
    		}
    		else if (owner is UISubPicture)
    		{
    			if (enabled)
    			{
    				((UISubPicture)owner).SetFace("Button CleanUp: Highlighted", true);
    			}
    			else
    			{
    				((UISubPicture)owner).SetFace("Button CleanUp: Disabled", true);
    			}
    		}
    	}
    }
    
    /// <summary>
    /// mParent is found by OnUpdate, so clicks before that update, or outside the maze, do nothing.
    /// </summary>
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
    	if (mParent != null && mParent.transform.childCount > 0)
    	{    
    		ConfirmMessage msg = (ConfirmMessage)MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Empty", Localization.Instance.Get("LOC_Empty_House_Confirmation"));
            msg.SetOnConfirmCallback(EmptyHouse);
   
    	}
    }
	
	private void EmptyHouse()
	{
		// Emptying needs a loading player maze; without one, only an error is logged.
		if (MazeManager.Instance.loadingPlayerMaze != null)
    	{
    		MazeManager.Instance.EmptyAllMazeItems(MazeManager.Instance.loadingPlayerMaze.oid, MazeManager.Instance.loadingPlayerMaze.playerId);
    	}
    	else
    	{
    		Debug.LogError("Current loaded house is null");
    	}
	}
}
