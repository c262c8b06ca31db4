/*
 * Adapts the car driving game to the BaseMiniGame lifecycle. EnterGame creates the CarMiniGameUI
 * from fixed layout, skin, root and player names and records whether the game runs standalone;
 * later calls forward to CarTimerGameController and the UI. In standalone mode it keeps the star
 * count, adds up the points passed to EndGame, and reports the total to MiniGameServiceManager on
 * ExitGame. CallAnyFunc unpacks positional argument arrays by FUNC_TYPE and passes them to the
 * matching UI method, so EnterGame must run first.
 */
using UnityEngine;

public class CarGameMiniGame : BaseMiniGame 
{
	private const string LAYOUT_NAME = "UI/Layouts/Driving_Layout.txt";
	private const string SKIN_NAME = "UI/Skins/Driving_Texture.txt";
	private const string ROOT_NAME = "root uiwidget Driving_Layout";
	private const string PLAYER_NAME = "Playerrotater";
	
	// Mini game UI
	private CarMiniGameUI mCarMiniGameUI = null;
	
	// Medals
	private int mSummary_star_cnt;

	private int mPlay_star_cnt;
	/// <summary>
	/// Starts at 0 in standalone EnterGame and grows in EndGame; it is set to -1 after reporting,
	/// so a later ExitGame skips the report.
	/// </summary>
	private int mTotalPoint;

	/// <summary>
	/// These fixed labels are shared by the summary and token screens.
	/// </summary>
	private string mSummary_text = "Congratulations! Good Driving!";
	private string mSummary_left_text1 = "Time Played";
	private string mSummary_left_text2 = "Score";
	private string mSummary_left_text3 = "Coins Collected";
	private string mSummary_right_text = "Plays Left Today";

	public bool isStandAloneMode = true;

	public override void OnFixedUpdate()
	{}

	public override void OnUpdate()
	{
		if (mCarMiniGameUI != null)
		{
			mCarMiniGameUI.OnUpdate();
		}
	}

	public override void OnLateUpdate()
	{}

	public override void OnOnGUI()
	{}
	
	/// <summary>
	/// args[0] must be a boxed bool, and in standalone mode args[1] must be a boxed int; any other
	/// type throws when unboxed.
	/// </summary>
	public override void EnterGame(params object[] args)
	{
		isStandAloneMode = (bool)args[0];

		CarTimerGameController.Instance.isStandAloneMode = isStandAloneMode;
		mCarMiniGameUI = new CarMiniGameUI(LAYOUT_NAME, SKIN_NAME, ROOT_NAME, PLAYER_NAME);

		if (isStandAloneMode)
		{
			// One value serves as both the starter star count and the summary medal count.
			mPlay_star_cnt = mSummary_star_cnt = (int)args[1];
			mTotalPoint = 0;
		}
	}
	
	public override void StartGame(params object[] args)
	{
		if (isStandAloneMode)
			CallAnyFunc(new object[]{FUNC_TYPE.TYPE_INITUI, true, mPlay_star_cnt});
	}

	/// <summary>
	/// Outside standalone mode this does nothing.
	/// </summary>
	public override void ReStartGame(params object[] args)
	{
		if (isStandAloneMode)
		{
			CarTimerGameController.Instance.StartCountDown();
			mCarMiniGameUI.OnRestartGame();
		}
	}

	public override void GetPoint(params object[] args)
	{

	}

	public override void WinGame(params object[] args)
	{
		CarTimerGameController.Instance.Win();
		
		if (mCarMiniGameUI != null)
		{
			mCarMiniGameUI.OnWinGame();
		}
	}

	public override void TieGame(params object[] args)
	{

	}

	public override void LoseGame(params object[] args)
	{

	}
	
	/// <summary>
	/// args[0] must be a boxed int. For example, rounds scoring 120 and 80 leave mTotalPoint at 200
	/// when ExitGame reports it.
	/// </summary>
	public override void EndGame(params object[] args)
	{
		if (isStandAloneMode)
		{
			mTotalPoint += (int)args[0];
		}

		if (mCarMiniGameUI != null)
		{
			mCarMiniGameUI.OnEndGame();
		}
	}
	
	public override void ExitGame(params object[] args) 
	{
		if (mCarMiniGameUI != null)
		{
			mCarMiniGameUI.OnUnload();
			mCarMiniGameUI = null;
		}

		
		if (isStandAloneMode)
		{
			// The total is narrowed to short when reported.
			if (mTotalPoint >= 0)
			{
				MiniGameServiceManager.Instance.EndGame(true, (short)mTotalPoint, null);
			}

			mTotalPoint = -1;
		}
	}
	
	//--------------------Special Function-----------------------------

	public override void CallAnyFunc(params object[] args)
	{
		// Every case needs the UI, so calls made before EnterGame or after ExitGame only log.
		// args[0] must be a boxed FUNC_TYPE.
		if (mCarMiniGameUI == null)
		{
			Debug.LogError("CarGameMiniGame::mCarMiniGameUI is null!");
			return;
		}
		// Types with no case here, such as TYPE_INITUI, TYPE_UPDATEUI and TYPE_FADE, pass through
		// without effect.
		FUNC_TYPE funcType = (FUNC_TYPE)args[0];
		switch (funcType)
		{
		case FUNC_TYPE.TYPE_SHOWSTARTERUI:		// show starter UI
		{
			bool star				= (bool)args[1];
			int medalCount			= (int)args[2];
			
			mCarMiniGameUI.Show_Starter(star, medalCount);
		}	break;
		case FUNC_TYPE.TYPE_SHOWTOPUI:			// show top UI
		{
			bool star				= (bool)args[1];
			int medalCount			= (int)args[2];
			int leftPoints			= (int)args[3];
			int gettedPoints		= (int)args[4];
			
			mCarMiniGameUI.Show_Top(star, medalCount, leftPoints, gettedPoints);
		}	break;
		// Expects a visible flag followed by three strings shown beside the Time Played, Score and
		// Coins Collected labels. The medal count comes from EnterGame, not from args.
		case FUNC_TYPE.TYPE_SUMMARYUI:			// 显示游戏结束界面
		{
			bool visible;		
			visible					= (bool)args[1];		
			int medalCount			= mSummary_star_cnt;
			
			//  Other Info
			string summary_litText1 = (string)args[2];
			string summary_litText2 = (string)args[3];
			string summary_litText3 = (string)args[4];
			mCarMiniGameUI.Show_NewSummery(visible, medalCount,
				mSummary_text,
				mSummary_left_text1, summary_litText1,
				mSummary_left_text2, summary_litText2,
				mSummary_left_text3, summary_litText3,
				mSummary_right_text);
		}	break;
		// The three callbacks are taken in the order retry, done, stop.
		case FUNC_TYPE.TYPE_SETCALLBACK:		// 设置游戏按钮回调
		{
			CarMiniGameUI.OnClickButton retryButtonCallback = (CarMiniGameUI.OnClickButton)args[1];
			CarMiniGameUI.OnClickButton doneButtonCallback = (CarMiniGameUI.OnClickButton)args[2];
			CarMiniGameUI.OnClickButton stopButtonCallback = (CarMiniGameUI.OnClickButton)args[3];
			mCarMiniGameUI.SetCallBack(retryButtonCallback, doneButtonCallback, stopButtonCallback);
		}	break;
		case FUNC_TYPE.TYPE_SHOWBEFORESTART:		// Show Before Start Game
		{
			bool visible = (bool)args[1];
			mCarMiniGameUI.Show_BeforeStartGame(visible);
		}	break;
		// Uses the same argument layout as TYPE_SUMMARYUI but shows the screen through Show_End.
		case FUNC_TYPE.TYPE_SHOWTOKENUI:		// 显示游戏结束界面
		{
			bool visible;
			visible					= (bool)args[1];
			int medalCount			= mSummary_star_cnt;
			
			//  Other Info
			string summary_litText1 = (string)args[2];
			string summary_litText2 = (string)args[3];
			string summary_litText3 = (string)args[4];
			mCarMiniGameUI.Show_End(visible, medalCount,
									mSummary_text,
									mSummary_left_text1, summary_litText1,
									mSummary_left_text2, summary_litText2,
									mSummary_left_text3, summary_litText3,
									mSummary_right_text);
			
		}	break;
		case FUNC_TYPE.TYPE_SHOWMEDALS:			// 显示游戏奖章
		{
			bool star				= (bool)args[1];
			mCarMiniGameUI.Show_StartMedals(star);
		}	break;
		}
	}
}
