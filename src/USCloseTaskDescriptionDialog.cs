/*
 * On click, runs the base slide-close, then hides the task description HUD, resumes the player and
 * unpauses the minigame.
 */
using UnityEngine;

class USCloseTaskDescriptionDialog : USMessageSlideCloseOnClick
{ 
    public USCloseTaskDescriptionDialog()
	{
		
	}
	
	public override void OnMouseClick(UnityEngine.KeyCode key, UnityEngine.Vector2 pos)
	{
        base.OnMouseClick(key, pos);

        HUDManager.Instance.ToggleTaskDescriptionHUD(false);

        USResumePlayer.ResumePlayer();
        
        MiniGameManager.Instance.UnpauseGame();
    }
}
