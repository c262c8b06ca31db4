/// <summary>
/// The job frame as the screen of the HUD's microgame menu.
/// </summary>

public class USMicrogameTaskUI : USMenuScreen
{
	public override void OnInit()
	{
		base.OnInit();
		mMenuId = HUDManager.MenuState.Microgame;
	}
}
