/// <summary>
/// The job frame as the screen of the HUD's minigame menu.
/// </summary>

public class USMinigameTaskUI : USMenuScreen
{
	public override void OnInit()
	{
		base.OnInit();
		mMenuId = HUDManager.MenuState.Minigame;
	}
}
