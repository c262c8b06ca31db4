/*
 * Runs the throwing mini-game for the mini-game manager. Its hooks create the UI on entry, pass
 * each Update to it, send restart and win to both the UI and the scene's ThrowingGameScript, and
 * tear the UI down on exit. CallAnyFunc lets other code push step, countdown, points and fade
 * values to the UI.
 */
using UnityEngine;

public class ThrowingGameMiniGame : BaseMiniGame {

	private const string LAYOUT_NAME = "UI/Layouts/microThrowing_layout.txt";
	private const string SKIN_NAME = "UI/Skins/microThrowing_texture.txt";
	private const string ROOT_NAME = "root uiwidget microThrowing_layout";
	private const string PLAYER_NAME = "Player";

	private ThrowingGameUI mThrowingGameUI = null;

	private int mGetPoint = 0;

	private ThrowingGameScript _gameScript;
	private ThrowingGameScript gameScript
	{
		get
		{
			// Found lazily under the mini-game object and cached; while none is found, the ??
			// repeats the search on every access.
			return _gameScript ?? (_gameScript = MiniGameManager.Instance.FindMiniGameObject().transform.GetComponentInChildren<ThrowingGameScript>());
		}
	}

	public override void OnFixedUpdate()
	{
	}

	public override void OnUpdate()
	{
		if (mThrowingGameUI != null)
		{
			mThrowingGameUI.OnUpdate();
		}
	}

	public override void OnLateUpdate()
	{
	}

	public override void OnOnGUI()
	{
	}

	public override void EnterGame(params object[] args)
	{
		mThrowingGameUI = new ThrowingGameUI(LAYOUT_NAME, SKIN_NAME, ROOT_NAME, PLAYER_NAME);
		
		if(gameScript != null)
		{ 
			gameScript.Init();
		}
	}

	public override void StartGame(params object[] args)
	{
		return;
	}

	public override void ReStartGame(params object[] args)
	{
		MiniGameManager.Instance.RespawnCollectiableItem();
		if (gameScript != null)
		{
			mThrowingGameUI.OnRestartGame();
			gameScript.Restart();
		}
		else
		{
			Debug.LogError(System.String.Format("{0} not found!", "ThrowingGameScript"));
		}

	}

	public override void GetPoint(params object[] args)
	{
		mGetPoint += (int)args[0];

	}

	public override void WinGame(params object[] args)
	{
		if(null != gameScript)
		{
			gameScript.Win();
		}

		if (mThrowingGameUI != null)
		{
			mThrowingGameUI.OnWinGame();
		}
	}

	public override void TieGame(params object[] args)
	{
	}

	public override void LoseGame(params object[] args)
	{
	}

	public override void EndGame(params object[] args)
	{
		if (mThrowingGameUI != null)
		{
			mThrowingGameUI.OnEndGame();
		}
	}

	public override void ExitGame(params object[] args)
	{
		if (mThrowingGameUI != null)
		{
			mThrowingGameUI.OnUnload();
			// Nulled so that later updates and CallAnyFunc calls do nothing.
			mThrowingGameUI = null;
		}
	}

	public override void CallAnyFunc(params object[] args)
	{
		if (mThrowingGameUI == null) return;

		// args[0] must box an int or an int-based enum value; unboxing a boxed long or short
		// throws InvalidCastException.
		FUNC_TYPE theType = (FUNC_TYPE)(int)args[0];
		switch (theType)
		{
			case FUNC_TYPE.TYPE_UPDATEUI:
				{
					// Four boxed ints are expected here, in order: step, countdown, time countdown
					// and points.
					int iStep = (int)args[1];
					int iCountDown = (int)args[2];
					int iTimeCountDown = (int)args[3];
					int iPoint = (int)args[4];
					mThrowingGameUI.setUI(iStep, iCountDown, iTimeCountDown, iPoint);
				}
				break;
			case FUNC_TYPE.TYPE_FADE:
				{
					// The alpha must be a boxed float; a boxed double or int throws on unboxing.
					float fAlpha = (float)args[1];
					mThrowingGameUI.SetAlpha_BlackUI(fAlpha);
				}
				break;
		}
		
	}
}
