/*
 * Runs the egg-drop mini game inside the BaseMiniGame hooks. EnterGame picks a difficulty level
 * and builds the UI, and StartGame shows the starter panel. ReStartGame resets pause, items,
 * player, camera, wind and spawner, and the win, end and exit hooks forward to the UI. CallAnyFunc
 * takes a FUNC_TYPE, boxed as the enum or an int, followed by that case's arguments.
 */
using UnityEngine;

public class EggdropGameMiniGame : BaseMiniGame 
{
	private const string LAYOUT_NAME		= "UI/Layouts/Task/MicroEggdrop_Layout.txt";
	private const string SKIN_NAME			= "UI/Skins/Task/EggDrop/microEggdrop_Texture.txt";

	private const string ROOT_NAME			= "root uiwidget MicroEggdrop_Layout";

	private const string PLAYER_NAME		= "Player";


	private EggdropGameUI		mEggdropGameUI;
	
	
	private int					mGetPoint;

	private int                 mTask_Difficulty=1;
	
	public override void OnFixedUpdate()
	{

	}

	public override void OnUpdate()
	{
		if(mEggdropGameUI != null)
		{
			mEggdropGameUI.OnUpdate();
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

		//Load Difficulty
		EggDropGameSettingsScript tEggDropSettingMB = MiniGameManager.Instance.FindMiniGameObject().GetComponent<EggDropGameSettingsScript>();
		mTask_Difficulty = MiniGameManager.Instance.GetTaskDifficulty ();

		// Without a settings component or any level, the shared settings keep their previous
		// values.
		if (tEggDropSettingMB != null && tEggDropSettingMB.Levels.Length > 0) 
		{
			// Task difficulty is 1-based and clamped to 1..Levels.Length; with 3 levels, 5 selects
			// Levels[2] and 0 selects Levels[0].
			if (mTask_Difficulty > tEggDropSettingMB.Levels.Length) 
			{
				mTask_Difficulty = tEggDropSettingMB.Levels.Length;
			}
			else if (mTask_Difficulty < 1) 
			{
				mTask_Difficulty = 1;
			}
			
			EggDropGameDifficultySettings.Instance.SetDifficulty (tEggDropSettingMB.Levels [mTask_Difficulty - 1]);
		}

		// The UI wrapper must exist before StartGame, CallAnyFunc or ReStartGame, which use it
		// without a null check.
		mEggdropGameUI = new EggdropGameUI(LAYOUT_NAME, SKIN_NAME, ROOT_NAME, PLAYER_NAME);
	}


	public override void StartGame(params object[] args)
	{
		// Shows the starter panel with a star count of 0.
		CallAnyFunc(FUNC_TYPE.TYPE_SHOWSTARTERUI, true, 0);
	}

	public override void ReStartGame(params object[] args)
	{
		if(MiniGameManager.Instance.IsPaused)
		{
			MiniGameManager.Instance.PausedByButton = false;
			MiniGameManager.Instance.UnpauseGame();
		}
		MiniGameManager.Instance.RespawnCollectiableItem();

		mEggdropGameUI.OnRestartGame();

		GameObject tPlayerObj = GameObject.Find(PLAYER_NAME);
		GameObject.Destroy(MiniGameManager.Instance.FindMiniGameCamera().GetComponent<EndGameCamera>());
		tPlayerObj.GetComponentInChildren<PlayerScript>().RestartGame();
		
		
		WindScript.Instance.StartWind();
		GameObject spawnObject = GameObject.Find("SpawnObject");
		// A fresh spawner is added on each restart; a spawner left from the last round is removed first.
		SpawnerScript tOldSpawner = spawnObject.GetComponent<SpawnerScript>();
		if (tOldSpawner != null)
		{
			GameObject.Destroy(tOldSpawner);
		}
		spawnObject.AddComponent<SpawnerScript>();
	}

	public override void GetPoint(params object[] args)
	{
		// args[0] must be a boxed int; any other type throws InvalidCastException.
		mGetPoint += (int)args[0];
	}

	public override void WinGame(params object[] args)
	{

		if(mEggdropGameUI != null)
		{
			mEggdropGameUI.OnWinGame();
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
		if(mEggdropGameUI != null)
		{
			mEggdropGameUI.OnEndGame();
		}
	}

	public override void ExitGame(params object[] args)
	{
		if(mEggdropGameUI != null)
		{
			mEggdropGameUI.OnUnload();
			// Nulling the UI makes the update, win and end hooks skip it after exit.
			mEggdropGameUI = null;
		}
	}

	public override void CallAnyFunc(params object[] args)
	{
		switch((FUNC_TYPE)((int)args[0]))
		{
		case FUNC_TYPE.TYPE_INITUI:

			break;
		case FUNC_TYPE.TYPE_SHOWSTARTERUI:
			// Expects a bool then an int in args[1] and args[2], boxed exactly as those types.
			bool tIsShow = (bool)args[1];
			int tStarNum = (int)args[2];

			mEggdropGameUI.Show_Starter(tIsShow, tStarNum);
			break;

		case FUNC_TYPE.TYPE_SHOWBEFORESTART:
			bool tIsBtnShow = (bool)args[1];

			mEggdropGameUI.Show_BeforeStartGame(tIsBtnShow);
			break;

		case FUNC_TYPE.TYPE_FADE:
			// args[1] must be a boxed float; a boxed double or int throws on this cast.
			float tAlpha = (float)args[1];

			mEggdropGameUI.SetAlpha_BlackUI(tAlpha);
			break;
		}
	}
}
