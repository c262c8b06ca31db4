/*
 * Routes MiniGameManager's lifecycle calls for the side-scroller jump game to its JumpGameUI and
 * scene objects. EnterGame builds the UI from the layout and skin paths, and StartGame launches
 * the intro script. Win, end and restart are forwarded to the UI, and ExitGame unloads it. Each UI
 * call is guarded by a null check, so none runs outside the Enter-to-Exit span.
 */
using UnityEngine;

public class JumpGameMiniGame : BaseMiniGame
{	
	private const string LAYOUT_NAME = "UI/Layouts/microSideScroller_layout.txt";
	private const string SKIN_NAME = "UI/Skins/microSideScroller_texture.txt";
	private const string ROOT_NAME = "root uiwidget microSideScroller_layout";
	private const string PLAYER_NAME = "Player";
	
	private JumpGameUI mJumpGameUI;
	
	public override void
	OnFixedUpdate()
	{
	}
		
	public override void
	OnUpdate()
	{
		if (mJumpGameUI != null)
		{
			mJumpGameUI.OnUpdate();
		}		
	}
	
	public override void
	OnLateUpdate()
	{
	}
	
	public override void
	OnOnGUI()
	{
	}
	
	public override void
	EnterGame (params object[] args)
	{	
		mJumpGameUI = new JumpGameUI(LAYOUT_NAME,
									 SKIN_NAME,
									 ROOT_NAME,
									 PLAYER_NAME);
		
		// In multiplayer the camera keeps its x and y offsets but is pulled back to a z offset of
		// -30, then switched on.
		if(MiniGameManager.Instance.isMultiPlaying)
		{
			JumpGameCamera jumpGameCamera = MiniGameManager.Instance.FindMiniGameCamera().gameObject.GetComponent<JumpGameCamera>();
			jumpGameCamera.offset = new Vector3(jumpGameCamera.offset.x, jumpGameCamera.offset.y, -30);
			jumpGameCamera.enabled = true;
		}
	}
	
	public override void
	StartGame (params object[] args)
	{	 
		// Searches the mini-game root's children; if no intro script is found, the intro is
		// skipped silently.
		SideScrollIntroScript introScript = MiniGameManager.Instance.FindMiniGameObject().GetComponentInChildren<SideScrollIntroScript>();
		if(null != introScript)
		{
			introScript.InitIntro();
		}
	}

	public override void
	ReStartGame(params object[] args)
	{
		if (mJumpGameUI != null)
		{
			mJumpGameUI.OnRestartGame();
		}
	}
	
	public override void
	GetPoint(params object[] args)
	{
	}
	
	public override void
	WinGame(params object[] args)
	{
		// The controller is told of the win even when no UI exists.
		JumpGameController.Win();
		
		if (mJumpGameUI != null)
		{
			mJumpGameUI.OnWinGame();
		}
	}
	
	public override void
	TieGame(params object[] args)
	{
	}

	public override void
	LoseGame(params object[] args)
	{	 
	}
	
	public override void
	EndGame(params object[] args)
	{
		if (mJumpGameUI != null)
		{
			mJumpGameUI.OnEndGame();
		}
	}
	
	public override void
	ExitGame(params object[] args)
	{
		if (mJumpGameUI != null)
		{
			mJumpGameUI.OnUnload();
			// Nulling the reference turns later forwarded calls into no-ops until EnterGame runs
			// again.
			mJumpGameUI = null;
		}
	}

	// Custom protocol with some Script. 
	public override void
	CallAnyFunc(params object[] args)
	{
	}
}
